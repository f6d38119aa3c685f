/*
 * Chooses living allies when targets are gathered. On destroy, it gives EffectId to whichever of
 * those targets has the lowest health ratio at that moment. CacheTargets ends up holding only that
 * player, or nothing if every target has died.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class BlessSkillAction : SkillActionBase
    {
        public string EffectId { get; protected set; }

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            EffectId = skillView.EffectId;
        }

        protected override List<PlayerModel> GetTargets()
        {
            List<PlayerModel> result = new List<PlayerModel>();
            CacheTargets.Clear();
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
        /// The strict &lt; comparison keeps the first of several tied players, and dead targets are
        /// skipped. Example: 50/100 (0.5) and 30/120 (0.25) picks the second player.
        /// </summary>
        protected override void OnDestroy()
        {
            int index = -1;
            float minHealth = float.MaxValue;
            for (int i = 0; i < Targets.Count; i++)
            {
                float healthRatio;
                PlayerModel playerModel = Targets[i];

                if (playerModel.IsDead)
                {
                    continue;
                }

                healthRatio = (float)playerModel.Health / playerModel.MaxHealth;

                if (healthRatio < minHealth)
                {
                    minHealth = healthRatio;
                    index = i;
                }
            }

            CacheTargets.Clear();

            if (index != -1)
            {
                // SetEffect can return null when the player blocks this effect type, but the
                // player is still recorded in CacheTargets.
                Targets[index].SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
                CacheTargets.Add(Targets[index]);
            }

            base.OnDestroy();
        }
    }
}
