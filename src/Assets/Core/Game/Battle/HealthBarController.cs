/*
 * Each LateUpdate sets the bar's fill to the fighter's health fraction and moves the bar onto the
 * followed transform. Frames do nothing until Init supplies a model, and Dispose clears the model
 * so any later frame does nothing before the object is destroyed.
 */
using Assets.Core.Models.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Game.Battle
{
    /// <summary>
    /// A fighter's health bar: its fill follows the fighter's health, its place the fighter's
    /// health placer.
    /// </summary>
    public class HealthBarController : ControllerBase
    {
        #region Properties

        public Image Fill;

        #endregion

        #region Fields

        private BattleController _battleController;
        private PlayerModel _playerModel;
        private Transform _followTransform;

        #endregion

        #region Methods

        public void Init(BattleController battleController, PlayerModel playerModel, Transform followTransform)
        {
            _battleController = battleController;
            _playerModel = playerModel;
            _followTransform = followTransform;
        }

        public void LateUpdate()
        {
            if (_playerModel == null)
            {
                return;
            }
            // The cast makes the division floating-point: 30 health of 120 gives a fill of 0.25.
            Fill.fillAmount = (float)_playerModel.Health / _playerModel.MaxHealth;
            CachedTransform.position = _followTransform.position;
        }

        public override void Dispose()
        {
            _playerModel = null;
            Destroy(CachedGo);
        }

        #endregion
    }
}
