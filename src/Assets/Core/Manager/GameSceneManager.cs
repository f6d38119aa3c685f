/*
 * Loads a scene by name and keeps its parameters until Unity's sceneLoaded callback fires. When a
 * "battle" scene loads, its BattleController gets the BattleView stored under "battle". The
 * previous scene controller is disposed before each load, and the player's IsBattleStarted flag
 * follows the scene being loaded.
 */
using System.Collections.Generic;
using Assets.Core.Game;
using Assets.Core.Game.Battle;
using Assets.Core.Models.Battle.View;
using UnityEngine.SceneManagement;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Switches the game between its scenes: menu and battle. It inits the battle scene's
    /// BattleController when the scene is loaded and disposes it when leaving.
    /// </summary>
    public class GameSceneManager : ManagerBase
    {
        private GameManager _manager;
        private Dictionary<string, object> _param;
        private ControllerBase _sceneController;

        public override void Init(GameManager manager)
        {
            _manager = manager;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        public void SwitchLevel(string level, Dictionary<string, object> param)
        {
            if (_sceneController != null)
            {
                _sceneController.Dispose();
                _sceneController = null;
            }
            _param = param;
            // Any level other than "battle" clears the flag.
            _manager.Player.IsBattleStarted = level == "battle";
            SceneManager.LoadScene(level);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "battle")
            {
                var battleController = FindObjectOfType<BattleController>();
                _sceneController = battleController;
                // The cast expects a BattleView under "battle"; BattleManager.StartBattle puts one
                // there.
                battleController.Init(_manager, (BattleView)_param["battle"]);
            }
        }

        public override void Dispose()
        {
            // Unsubscribes from the static sceneLoaded event so the callback stops reaching this
            // disposed manager.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            _manager = null;
        }
    }
}
