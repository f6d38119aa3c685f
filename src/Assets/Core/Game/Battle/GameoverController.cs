/*
 * Base dialog shown at the end of a battle. OnShow reads the reward and an optional "epic" flag
 * from the dialog parameters, then spawns a reward display. Each tap on the background reveals one
 * reward item with a chest animation. Once every item is revealed, the next tap opens the
 * preparation screen for an epic result and returns to the menu otherwise. Subclasses such as
 * DefeatController set DialogId before calling the base OnInit.
 */
using Assets.Core.Game.Containers;
using Assets.Core.Game.Dialogs;
using Assets.Core.Manager;
using System.Collections.Generic;
using Assets.Core.Models.Reward;
using UnityEngine;

namespace Assets.Core.Game.Battle
{
    public abstract class GameoverController : DialogController
    {
        #region Properties

        public GameoverContainer Container;

        #endregion

        #region Fields

        /// <summary>
        /// Number of items not yet revealed. It counts down to 0 as the player taps.
        /// </summary>
        private int _counter;
        private GameoverRewardController _rewardController;
        private bool _isEpic;

        private List<RewardItem> _items = new List<RewardItem>();

        #endregion

        #region Methods

        protected override void OnInit()
        {
            // Subscribed once per Init and removed in Dispose.
            Container.BackgroundButton.onClick.AddListener(OnBackgroundClick);
        }

        private void OnBackgroundClick()
        {
            // Taps are ignored while the reward display is still animating, so items cannot be
            // skipped.
            if (_rewardController.IsAnimate)
            {
                return;
            }
            
            if (_counter != 0)
            {
                _counter--;
                // The final reveal plays "Open", and every earlier reveal plays "Tap".
                Container.ChestItemAnimator.SetTrigger(_counter == 0 ? "Open" : "Tap");
                Manager.SoundManager.PlaySound("chest_open");
                // Because _items is reversed, counting down walks the rewards in their original
                // order. For example, rewards A, B, C are stored as C, B, A; the taps then show
                // index 2 (A), then 1 (B), then 0 (C), which also plays "Open".
                _rewardController.Show(_items[_counter]);
            }
            else if (_isEpic)
            {
                Manager.SoundManager.PlaySound("click");
                DialogsController.ShowDialog("PreparationScreen", null);
            }
            else
            {
                Manager.GameSceneManager.SwitchLevel("menu", null);
            }
        }

        protected override void OnShow()
        {
            // Defaults to false when the "epic" parameter is absent.
            _isEpic = GetParam("epic", false);

            // Requires a "reward" parameter, which BattleController supplies. The loop below
            // dereferences it.
            var rewardResult = GetParam<RewardResult>("reward", null);
            var items = new List<RewardItem>();
            // Copies the items in reverse, so the descending counter in OnBackgroundClick reveals
            // them first to last.
            for (int i = rewardResult.Items.Count-1; i >= 0; i--)
            {
                items.Add(rewardResult.Items[i]);
            }

            _items = items;
            _counter = _items.Count;
            Manager.SoundManager.PlaySound("chest_drop");
            
            // A new reward display is created on each show and released in OnHide.
            var go = Instantiate(Container.RewardItemPrefab, Container.RewardPlacer, false);
            _rewardController = go.GetComponent<GameoverRewardController>();
            _rewardController.Init(Manager);
        }
        
        protected override void OnHide()
        {
            if (_rewardController != null)
            {
                _rewardController.Dispose();
                // OnHide also destroys the display object, while Dispose only disposes the
                // controller.
                Destroy(_rewardController.CachedGo);
                _rewardController = null;
            }
        }

        public override void Dispose()
        {
            StopAllCoroutines();
            Container.BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
            if (_rewardController != null)
            {
                _rewardController.Dispose();
                _rewardController = null;
            }
            
            base.Dispose();
        }

        #endregion
    }
}
