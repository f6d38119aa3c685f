/*
 * Plays a simple effect on the target fighter. At Init it can switch on a named animator bool.
 * After the delay it can spawn a visual prefab at the fighter's spot. When the effect model is
 * destroyed, it clears the bool unless another instance of the same effect is still on the
 * fighter, and it stops the spawned visual unless that visual ends by itself. TickEffectController
 * builds on this class.
 */
using UnityEngine;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;

namespace Assets.Core.Game.Battle.Effects
{
    public class SimpleEffectController : EffectController
    {
        #region Properties

        public GameObject EffectPrefab;
        [Space]
        public string EffectAnimatinBool;
        [Space]
        public bool AutoDestruct;

        #endregion

        #region Fields

        protected PlayerController TargetController;

        /// <summary>
        /// Null when no visual was spawned, or when the prefab has no AutoDestruct component.
        /// </summary>
        private AutoDestruct _autoDestruct;
        
        #endregion

        #region Methods

        public override void Init(GameManager manager, EffectModelBase effectModel, BattleController battleController)
        {
            base.Init(manager, effectModel, battleController);
            TargetController = BattleController.Players[EffectModel.TargetModel];
            if (!string.IsNullOrEmpty(EffectAnimatinBool))
            {
                // Set at Init, not after Delay, so the animation starts as soon as the effect is
                // created.
                TargetController.AnimatorSetBool(EffectAnimatinBool, true);
            }
        }

        protected override void OnPlay()
        {
            if (EffectPrefab == null)
            {
                return;
            }

            var go = Instantiate(EffectPrefab, TargetController.CachedTransform.parent);
            _autoDestruct = go.GetComponent<AutoDestruct>();
            go.transform.localPosition = Vector3.zero;
            go.transform.rotation = TargetController.CachedTransform.rotation;
        }

        public override void OnDestroyEffect()
        {
            if (!string.IsNullOrEmpty(EffectAnimatinBool))
            {
                // Stacked effects share one bool. For example, with two instances of this effect
                // on the fighter the count is 2 and the bool stays on; removing the last one gives
                // a count of 1 and clears it.
                var counter = TargetController.PlayerModel.CountEffect(EffectModel.Id);
                if (counter < 2)
                {
                    TargetController.AnimatorSetBool(EffectAnimatinBool, false);
                }
            }

            if (!AutoDestruct && _autoDestruct != null)
            {
                _autoDestruct.Stop();
            }

            base.OnDestroyEffect();
        }

        #endregion
    }
}
