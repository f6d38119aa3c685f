/*
 * Each LateUpdate reads the local player's CurrentTarget, shows or hides every target renderer to
 * match, and moves onto the target's fighter view. Before Init, after Dispose, or while Players is
 * null, the frame is skipped and the renderers keep their last state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Core.Game.Battle
{
    /// <summary>
    /// The enemy selector: it stands at the local player's current target and hides its renderers
    /// while there is none.
    /// </summary>
    public class TargetController : ControllerBase
    {
        #region Properties

        public List<Renderer> TargetRenderers;

        #endregion

        #region Fields

        private BattleController _battleController;

        #endregion

        #region Methods

        public void Init(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void LateUpdate()
        {
            if (_battleController == null || _battleController.Players == null)
            {
                return;
            }
            // The position changes only while there is a target, so a hidden marker stays where
            // the last target was.
            var target = _battleController.BattleModel.PlayerModel.CurrentTarget;
            foreach (var targetRenderer in TargetRenderers)
            {
                targetRenderer.enabled = target != null;
            }
            if (target != null)
            {
                CachedTransform.position = _battleController.Players[target].CachedTransform.position;
            }
        }

        public override void Dispose()
        {
            _battleController = null;
        }

        #endregion
    }
}
