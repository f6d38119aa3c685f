/*
 * Passes Init and Dispose on to its CloseAppDialog, a public field that must be set before Init,
 * so the dialog's lifetime follows the manager's.
 */
using Assets.Core.Game.Dialogs;

namespace Assets.Core.Manager
{
    /// <summary>
    /// The dialogs that may open over any scene.
    /// </summary>
    public class ModalDialogsManager : ManagerBase
    {
        public CloseAppDialog CloseAppDialog;

        private GameManager _manager;

        public override void Init(GameManager manager)
        {
            _manager = manager;
            CloseAppDialog.Init(manager, null);
        }

        public override void Dispose()
        {
            CloseAppDialog.Dispose();
            _manager = null;
        }
    }
}
