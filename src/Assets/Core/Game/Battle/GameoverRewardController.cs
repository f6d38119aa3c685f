/*
 * Shows one chest reward as "id xamount" in Label and marks itself animating for ShowTime seconds
 * through a coroutine. Callers poll IsAnimate to wait for the showing to end, and Dispose stops
 * the coroutine and clears the flag.
 */
using System.Collections;
using Assets.Core.Manager;
using Assets.Core.Models.Reward;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Game.Battle
{
    /// <summary>
    /// Shows one reward out of the chest; IsAnimate holds for ShowTime seconds.
    /// </summary>
    public class GameoverRewardController : ControllerBase
    {
        #region Properties

        public Text Label;
        public float ShowTime = 1f;

        public bool IsAnimate { get; private set; }

        #endregion

        #region Fields

        private GameManager _manager;

        #endregion

        #region Methods

        public void Init(GameManager manager)
        {
            _manager = manager;
        }

        public void Show(RewardItem item)
        {
            Label.text = item.Id + " x" + item.Amount;
            StartCoroutine(ShowCoroutine());
        }

        private IEnumerator ShowCoroutine()
        {
            IsAnimate = true;
            // WaitForSeconds counts scaled time, so a Time.timeScale of 0 keeps IsAnimate true.
            yield return new WaitForSeconds(ShowTime);
            IsAnimate = false;
        }

        public override void Dispose()
        {
            StopAllCoroutines();
            IsAnimate = false;
        }

        #endregion
    }
}
