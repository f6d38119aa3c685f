/*
 * Extends the simple effect with a visual spawned at the target fighter's spot on every tick the
 * effect model raises. The tick handler is detached before the base cleanup destroys the object.
 */
using UnityEngine;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;

namespace Assets.Core.Game.Battle.Effects
{
    public class TickEffectController : SimpleEffectController
    {
        #region Properties
        
        [Space]
        public GameObject TickEffectPrefab;
        
        #endregion

        #region Methods

        public override void Init(GameManager manager, EffectModelBase effectModel, BattleController battleController)
        {
            base.Init(manager, effectModel, battleController);
            // Subscribed after the base Init, so TargetController is already resolved when the
            // first tick arrives.
            EffectModel.OnTick += OnTick;
        }
        
        private void OnTick()
        {
            if (TickEffectPrefab == null)
            {
                return;
            }

            // Each tick creates a new object. Its lifetime is not tracked here.
            var go = Instantiate(TickEffectPrefab, TargetController.CachedTransform.parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.rotation = TargetController.CachedTransform.rotation;
        }

        public override void OnDestroyEffect()
        {
            // Unsubscribes first, so a tick can no longer spawn a visual once cleanup has begun.
            EffectModel.OnTick -= OnTick;
            base.OnDestroyEffect();
        }

        #endregion
    }
}
