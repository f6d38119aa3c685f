// The host: does what the Unity player does for the game. It starts the game server stand-in on
// 127.0.0.1 with a few purchases, points the game at it (GAME_MAIN_URL), loads the boot scene and
// runs frames, printing what the game does.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Core.Manager;
using GameServer;
using Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            using (var server = new Server(Path.Combine(AppContext.BaseDirectory, "purchases.json")))
            {
                Environment.SetEnvironmentVariable("GAME_MAIN_URL", server.Url);
                GameScenes.Register();
                var scene = string.Empty;
                SceneManager.sceneLoaded += (loaded, mode) =>
                {
                    scene = loaded.name;
                    Console.WriteLine("scene loaded: " + scene);
                };

                SceneManager.LoadScene("boot");
                Host.Frame();
                var manager = GameManager.Instance;
                var rewarded = false;
                manager.TransactionManager.OnReward += reward =>
                {
                    rewarded = true;
                    Console.WriteLine("purchase rewarded: " + string.Join(", ", reward.Items.Select(i => i.Id + " x" + i.Amount)));
                };
                RunUntil(() => scene == "menu" && rewarded);
                Host.Frame();

                var player = manager.Player;
                Console.WriteLine("player " + player.Name + " (" + player.Uid + "): " + player.CurrentCharacter.Id + " level " + player.CurrentCharacter.CurrentLevel
                    + ", gold " + player.Gold + ", energy " + player.Energy + ", items " + string.Join(", ", player.Items.Select(i => i.Key + " " + i.Value.CurrentLevel)));
                Console.WriteLine("server time: " + DateTimeOffset.FromUnixTimeSeconds(player.TimeNow).ToString("u"));
                Host.Quit();
            }
        }

        private static void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 3000 && !done(); i++)
            {
                Host.Frame();
                Thread.Sleep(2);
            }
        }
    }
}
