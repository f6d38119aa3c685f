using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Core.Manager;
using Assets.Core.Models;
using Assets.Core.Models.Battle;
using Assets.Core.Models.Battle.View;
using GameServer;
using Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Boots the game as the example does: the server stand-in, then the boot scene.</summary>
    public abstract class GameTest : EngineTest, IDisposable
    {
        protected const string Purchases = "[{\"id\":\"gold_chest\",\"order\":\"o1\",\"ts\":1},{\"id\":\"energy_pack\",\"order\":\"o2\",\"ts\":2}]";

        protected Server Server;
        protected string Scene;

        protected GameTest()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            GameScenes.Register();
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) => Scene = scene.name;

        protected static GameManager Manager => GameManager.Instance;

        /// <summary>Starts the game against a server holding these purchases, or none at all.</summary>
        protected GameManager Boot(string purchases = Purchases, bool withServer = true)
        {
            if (withServer && Server == null)
            {
                var file = Path.GetTempFileName();
                File.WriteAllText(file, purchases);
                Server = new Server(file);
            }
            Environment.SetEnvironmentVariable("GAME_MAIN_URL", withServer ? Server.Url : "http://127.0.0.1:9/");
            SceneManager.LoadScene("boot");
            Host.Frame();
            return Manager;
        }

        /// <summary>Quits, then starts the game anew, as a second launch does.</summary>
        protected GameManager Restart()
        {
            Host.Quit();
            Host.Reset();
            SceneManager.sceneLoaded += OnSceneLoaded;
            Scene = null;
            return Boot();
        }

        protected static void RunUntil(Func<bool> done, int frames = 2000)
        {
            for (var i = 0; i < frames && !done(); i++)
            {
                Host.Frame();
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        /// <summary>A player of the data's default node with this character at this level.</summary>
        protected static Player NewPlayer(string character, int level = 1, params string[] modifers)
        {
            var node = new Dictionary<string, object>
            {
                { "name", character },
                { "current", character },
                { "characters", new Dictionary<string, object> { { character, new Dictionary<string, object> { { "level", level }, { "modifers", modifers.Cast<object>().ToList() } } } } }
            };
            return new Player(0, Manager.References, node);
        }

        /// <summary>A battle model of the booted game's player against these players, not yet started.</summary>
        protected static BattleModel Battle(List<Player> first, List<Player> second)
        {
            var battle = new BattleModel(Manager, new BattleView("arena"));
            battle.Init(first, second);
            return battle;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            if (Server != null) Server.Dispose();
        }
    }
}
