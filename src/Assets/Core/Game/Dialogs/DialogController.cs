/*
 * Base for dialogs. Init stores the manager and owner, runs the subclass's OnInit, then
 * deactivates the object, so each dialog starts hidden. Show stores the parameters, activates the
 * object and then calls OnShow. Hide calls OnHide while the object is still active, then
 * deactivates it.
 */
using System.Collections.Generic;
using Assets.Core.Manager;

namespace Assets.Core.Game.Dialogs
{
    /// <summary>
    /// A dialog of a DialogsController, found by its DialogId; hidden until shown.
    /// </summary>
    public abstract class DialogController : ControllerBase
    {
        #region Properties

        public string DialogId;

        #endregion

        #region Fields

        protected GameManager Manager;
        protected DialogsController DialogsController;
        private Dictionary<string, object> _param;

        #endregion

        #region Methods

        public void Init(GameManager manager, DialogsController dialogsController)
        {
            Manager = manager;
            DialogsController = dialogsController;
            OnInit();
            gameObject.SetActive(false);
        }

        public void Show(Dictionary<string, object> param)
        {
            _param = param;
            // The object is activated before OnShow because Unity can't start a coroutine on an
            // inactive object.
            gameObject.SetActive(true);
            OnShow();
        }

        public void Hide()
        {
            OnHide();
            gameObject.SetActive(false);
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected T GetParam<T>(string key, T defaultValue)
        {
            object value;
            // A null map, a missing key or a value of another type all give the default. For
            // example, a boxed int asked for as long gives the default.
            return _param != null && _param.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public override void Dispose()
        {
            StopAllCoroutines();
        }

        #endregion
    }
}
