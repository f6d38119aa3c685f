/*
 * A dialog whose confirm button quits the application and whose cancel button hides it. Its
 * listeners are added in OnInit and removed before the base Dispose runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Game.Dialogs
{
    /// <summary>
    /// Asks whether to leave the game: confirming quits, cancelling hides it.
    /// </summary>
    public class CloseAppDialog : DialogController
    {
        #region Properties

        public Button ConfirmButton;
        public Button CancelButton;

        #endregion

        #region Methods

        protected override void OnInit()
        {
            ConfirmButton.onClick.AddListener(Application.Quit);
            CancelButton.onClick.AddListener(Hide);
        }

        public void Show()
        {
            // Shows with no parameters, so every GetParam call returns its default.
            Show(null);
        }

        public override void Dispose()
        {
            ConfirmButton.onClick.RemoveListener(Application.Quit);
            CancelButton.onClick.RemoveListener(Hide);
            base.Dispose();
        }

        #endregion
    }
}
