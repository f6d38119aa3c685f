using System.Collections.Generic;
using System.Linq;
using Assets.Core.Manager;

namespace Assets.Core.Game.Dialogs
{
    /// <summary>
    /// Shows one of its dialogs at a time.
    /// </summary>
    public class DialogsController : ControllerBase
    {
        #region Properties

        public List<DialogController> Dialogs;

        #endregion

        #region Fields

        private DialogController _shown;

        #endregion

        #region Methods

        public void Init(GameManager manager)
        {
            foreach (var dialog in Dialogs)
            {
                dialog.Init(manager, this);
            }
        }

        /// <summary>
        /// Hides the dialog shown; an id that no dialog has leaves none shown.
        /// </summary>
        public void ShowDialog(string id, Dictionary<string, object> param)
        {
            if (_shown != null)
            {
                _shown.Hide();
            }
            _shown = Dialogs.FirstOrDefault(d => d.DialogId == id);
            if (_shown != null)
            {
                _shown.Show(param);
            }
        }

        public override void Dispose()
        {
            foreach (var dialog in Dialogs)
            {
                dialog.Dispose();
            }
        }

        #endregion
    }
}
