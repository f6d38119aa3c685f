using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Switches the game between its scenes: menu and battle.
    /// </summary>
    public class GameSceneManager : ManagerBase
    {
        private GameManager _manager;

        public override void Init(GameManager manager)
        {
            _manager = manager;
        }

        public void SwitchLevel(string level, Dictionary<string, object> param)
        {
            _manager.Player.IsBattleStarted = level == "battle";
            SceneManager.LoadScene(level);
        }

        public override void Dispose()
        {
            _manager = null;
        }
    }
}
