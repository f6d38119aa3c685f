/*
 * Makes the target fighter look invisible by swapping its character and weapon materials once the
 * delay has passed. The original materials are restored when the effect model is destroyed.
 */
using UnityEngine;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;

namespace Assets.Core.Game.Battle.Effects
{
    public class InvisibilityEffectController : EffectController
    {
        #region Properties

        [Space]
        public Material NewMaterial;
        public Material NewWeaponMaterial;

        #endregion
        #region Fields
        
        private PlayerController _targetController;
		
        #endregion

        #region Method

        public override void Init(GameManager manager, EffectModelBase effectModel, BattleController battleController)
        {
            base.Init(manager, effectModel, battleController);
            // Resolved at Init, before the delay, so OnPlay and OnDestroyEffect act on the same
            // fighter.
            _targetController = BattleController.Players[EffectModel.TargetModel];
        }
        
        protected override void OnPlay()
        {
            // Skips the material swap if no target controller is held.
            if (_targetController == null)
            {
                return;
            }
            
            _targetController.SetMorfMaterials(NewMaterial, NewWeaponMaterial);
        }

        public override void OnDestroyEffect()
        {
            if (_targetController != null)
            {
                // Restoration runs even when OnPlay never ran. ResetMaterials is then asked to
                // restore materials that were never swapped.
                _targetController.ResetMaterials();
            }
            
            base.OnDestroyEffect();
        }

        #endregion
    }
}
