/*
 * Shoots its targets repeatedly while it runs, raising OnRapidShot as a cue about 0.4 before each
 * shot.
 */
using System;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class RapidShotSkillAction : DamageSkillActionBase
    {
        public Action OnRapidShot;

        private float _interval;
        private bool _shot;

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);
            // The first cycle is 0.4 long, so the cue fires on the first update and the first shot
            // follows when the timer reaches 0.
            _interval = 0.4f;
        }

        protected override void OnCastSkill()
        {
            //do nothing
        }

        protected override void OnUpdate(float delta)
        {
            _interval -= delta;

            // Example: with Interval 1 and steps of 0.1, the cue fires once the timer has fallen
            // to 0.4 or below, and the shot follows at 0. If Interval is 0.4 or less, the cue
            // comes on the first update after each shot.
            if(!_shot && _interval <= 0.4f)
            {
                _shot = true;
                if(OnRapidShot != null)
                {
                    OnRapidShot();
                }
            }

            if (_interval <= 0f)
            {
                OnShot();
                _interval = SkillView.Interval;
                _shot = false;
            }
        }

        protected virtual void OnShot()
        {
            DamageTargets();
        }

        /// <summary>
        /// Does not call the base OnDestroy, so no extra volley is fired. It also drops OnRapidShot
        /// subscribers.
        /// </summary>
        protected override void OnDestroy()
        {
            PlayerModel.SetBusy(false);
            OnRapidShot = null;
        }
    }
}
