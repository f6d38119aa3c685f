/*
 * Turns the target fighter into another creature. After the delay, OnPlay optionally plays a puff
 * effect and spawns a separate PlayerController from MorfPrefab, bound to the same fighter model.
 * It places that controller at the fighter's spot and attaches it to the fighter through
 * AddCustomPlayer. On destroy it plays the puff again, detaches and disposes the morph, and then
 * runs the base cleanup.
 */
using UnityEngine;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;

namespace Assets.Core.Game.Battle.Effects
{
    public class PolimorphEffectController : EffectController
    {
        #region Properties

        public GameObject EffectPrefab;
        /// <summary>
        /// Must hold a PlayerController component, which OnPlay reads.
        /// </summary>
        public GameObject MorfPrefab;
        
        #endregion

        #region Fields
        
        private PlayerController _targetController;
        /// <summary>
        /// Stays null until OnPlay has run.
        /// </summary>
        private PlayerController _morfController;
        
        #endregion

        #region Method

        public override void Init(GameManager manager, EffectModelBase effectModel, BattleController battleController)
        {
            base.Init(manager, effectModel, battleController);
            _targetController = BattleController.Players[EffectModel.TargetModel];
        }
        
        protected override void OnPlay()
        {
            // The puff prefab is optional. The same prefab marks both the start and the end of the
            // transformation.
            if (EffectPrefab != null)
            {
                var go = Instantiate(EffectPrefab, _targetController.CachedTransform.parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.rotation = _targetController.CachedTransform.rotation;
            }

            var instanceGo = Instantiate(MorfPrefab, _targetController.CachedTransform.parent);
            _morfController = instanceGo.GetComponent<PlayerController>();
            // Shares the target's model, so the morph reacts to the same fighter's state.
            _morfController.Init(Manager, BattleController, EffectModel.TargetModel);
            // Refreshes the cached transform before the position and rotation below are set
            // through it.
            _morfController.UpdateCachedFields();
            _morfController.CachedTransform.localPosition = Vector3.zero;
            _morfController.CachedTransform.rotation = _targetController.CachedTransform.rotation;
            // Registers the morph with the original fighter controller as an attached custom
            // player.
            _targetController.AddCustomPlayer(_morfController);
            
            // A morph created while the fighter is already stunned would otherwise not show the
            // stun pose, so the bool is set by hand.
            if (EffectModel.TargetModel.ContainsEffect("stun"))
            {
                _morfController.CharacterController.Animator.SetBool("Stun", true);
            }
        }

        public override void OnDestroyEffect()
        {
            if (EffectPrefab != null)
            {
                var go = Instantiate(EffectPrefab, _targetController.CachedTransform.parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.rotation = _targetController.CachedTransform.rotation;
            }
            
            // Runs even when OnPlay never happened, in which case a null morph is passed to
            // RemoveCustomPlayer.
            _targetController.RemoveCustomPlayer(_morfController);
            if (_morfController != null)
            {
                _morfController.Dispose();
            }
            
            base.OnDestroyEffect();
        }
        #endregion
    }
}
