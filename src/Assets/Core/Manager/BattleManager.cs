/*
 * Builds the two teams of a battle and hands the scene change to GameSceneManager, passing a
 * BattleView under the "battle" key for the battle scene's controller to read once the scene
 * loads. Bots are Player objects built from a node assembled here, so they go through the same
 * parsing as the saved player. Init must run before StartBattle, because both StartBattle and
 * CreateBot read the GameManager's Player and References.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models;
using Assets.Core.Models.Battle.View;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Starts a battle: the player and two bots against three bots, each bot with a random
    /// character at the player's level.
    /// </summary>
    public class BattleManager : ManagerBase
    {
        private GameManager _manager;

        public List<Player> FirstTeam { get; private set; }
        public List<Player> SecondTeam { get; private set; }
        public bool StartCooldownReset { get; set; }
        public bool UpdateActive { get; set; }

        public override void Init(GameManager manager)
        {
            _manager = manager;
            UpdateActive = true;
        }

        public void StartBattle()
        {
            FirstTeam = new List<Player> { _manager.Player, CreateBot(1), CreateBot(2) };
            SecondTeam = new List<Player> { CreateBot(3), CreateBot(4), CreateBot(5) };
            _manager.GameSceneManager.SwitchLevel("battle", new Dictionary<string, object> { { "battle", new BattleView("arena") } });
        }

        private Player CreateBot(int id)
        {
            var characters = _manager.References.CharacterViews.Keys.ToList();
            var character = characters[UnityEngine.Random.Range(0, characters.Count)];
            // Each bot copies the level of the player's current character, so a player at level 3
            // meets bots at level 3; GetHealth and GetAttack look that level up in the random
            // character's Levels.
            var level = new Dictionary<string, object> { { "level", _manager.Player.CurrentCharacter.CurrentLevel } };
            var node = new Dictionary<string, object>
            {
                { "name", "Bot " + id },
                { "current", character },
                { "characters", new Dictionary<string, object> { { character, level } } }
            };
            return new Player(id, _manager.References, node);
        }

        public override void Dispose()
        {
            _manager = null;
        }
    }
}
