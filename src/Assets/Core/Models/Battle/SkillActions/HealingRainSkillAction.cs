/*
 * Repeating heal over the allies alive when targets were gathered. Each tick heals every target
 * still alive and reports those players through OnTick.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class HealingRainSkillAction : SkillActionBase
    {
        public Action<List<PlayerModel>> OnTick;

        private float _interval;
        public int Heal { get; protected set; }

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            Heal = SkillView.GetHeal(PlayerModel.Character.CurrentLevel);

            // Starting at 0 makes the first OnUpdate heal immediately.
            _interval = 0f;
        }

        protected override List<PlayerModel> GetTargets()
        {
            CacheTargets.Clear();
            List<PlayerModel> result = new List<PlayerModel>();
            foreach (PlayerModel playerModel in PlayerModel.SelfTeam)
            {
                if (!playerModel.IsDead)
                {
                    CacheTargets.Add(playerModel);
                    result.Add(playerModel);
                }
            }
            return result;
        }

        /// <summary>
        /// At most one tick happens per call, and the timer resets to Interval instead of carrying
        /// over the overshoot. With Interval 1 and steps of 0.3, ticks happen on the first call and
        /// then on every fourth call.
        /// </summary>
        protected override void OnUpdate(float delta)
        {
            _interval -= delta;
            if(_interval <= 0f)
            {
                HealingTargets();
                _interval = SkillView.Interval;
            }
        }

        protected void HealingTargets()
        {
            // A new list for each tick, so OnTick listeners receive only this tick's healed
            // players.
            List<PlayerModel> healed = new List<PlayerModel>();
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                if (playerModel.IsDead)
                {
                    continue;
                }
                playerModel.Heal(Heal, PlayerModel);

                CacheTargets.Add(playerModel);
                healed.Add(playerModel);
            }

            if(OnTick != null)
            {
                OnTick(healed);
            }
        }
    }
}
