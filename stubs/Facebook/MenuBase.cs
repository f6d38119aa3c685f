// Stand-in for the Facebook SDK's example scene: the base of its menus, which draws a menu's
// buttons each OnGUI and keeps and logs the last result, and its Constants.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string LastResponse { get; private set; }

        protected abstract void GetGui();

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void HandleResult(IResult result)
        {
            LastResponse = string.IsNullOrEmpty(result.Error) ? result.RawResult : result.Error;
            Debug.Log(LastResponse);
        }

        private void OnGUI()
        {
            GetGui();
        }
    }

    public static class Constants
    {
        /// <summary>Whether the game runs on a phone; the host sets it (false here).</summary>
        public static bool IsMobile { get; set; }
    }
}
