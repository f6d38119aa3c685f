/*
 * Encases the target fighter in ice. On Init it resets the fighter's rotation and switches the
 * character animator into its Extra1 state at once. After the delay, OnPlay places an ice rock at
 * the fighter's spot. When the effect ends, the rock is disposed, the Extra1 state is switched
 * off, and the base cleanup runs.
 */
using Assets.Core.Any;
using UnityEngine;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;

namespace Assets.Core.Game.Battle.Effects
{
    public class IceBlockEffectController : EffectController
    {
        #region Properties
        
        public GameObject EffectPrefab;

        #endregion

        #region Fields

        private PlayerController _targetController;
        private IceRockController _iceRockController;

        #endregion

        #region Methods

        public override void Init(GameManager manager, EffectModelBase effectModel, BattleController battleController)
        {
            base.Init(manager, effectModel, battleController);
            // Throws if the target fighter is not registered in BattleController.Players.
            _targetController = BattleController.Players[EffectModel.TargetModel];
            _targetController.CachedTransform.localRotation = Quaternion.identity;
            // Forces the "stand" state before the Extra1On trigger, so the effect starts from a
            // known pose whatever the fighter was doing.
            _targetController.GetCustomCharacterController().Animator.Play("stand");
            _targetController.GetCustomCharacterController().Animator.SetTrigger("Extra1On");
        }
        
        protected override void OnPlay()
        {
            // Parented to the fighter's placer rather than to the fighter, then centred at local
            // zero and matched to the fighter's rotation.
            var go = Instantiate(EffectPrefab, _targetController.CachedTransform.parent);
            _iceRockController = go.GetComponent<IceRockController>();
            _iceRockController.UpdateCachedFields();
            _iceRockController.CachedTransform.localPosition = Vector3.zero;
            _iceRockController.CachedTransform.rotation = _targetController.CachedTransform.rotation;
        }

        public override void OnDestroyEffect()
        {
            // The rock is still null when the effect ends before its delay elapses.
            if (_iceRockController != null)
            {
                _iceRockController.Dispose();
            }

            if (_targetController != null)
            {
                _targetController.GetCustomCharacterController().Animator.SetTrigger("Extra1Off");
            }
            
            base.OnDestroyEffect();
        }

        #endregion
    }
}
