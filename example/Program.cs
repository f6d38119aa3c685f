// The host: does what the Unity player does for the game. It starts the game server stand-in on
// 127.0.0.1 with a few purchases, points the game at it (GAME_MAIN_URL), loads the boot scene and
// runs frames, printing what the game does. Then it plays one battle as a user would: it starts the
// battle from the menu, presses a stance button and a skill button once, runs frames to the result
// dialog and taps through it back to the menu.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Core.Game.Battle;
using Assets.Core.Game.Battle.Skills;
using Assets.Core.Game.Containers;
using Assets.Core.Manager;
using GameServer;
using Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the game without a player: it starts a server on a purchases file, hands its URL to
    /// the game through GAME_MAIN_URL, loads the boot scene and pumps frames with Host.Frame. A
    /// sceneLoaded handler records the current scene name, and RunUntil polls conditions on it and
    /// on game objects between frames. The battle is then played by invoking button onClick
    /// handlers directly. Finally the result dialog is tapped until the menu scene loads again.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The using block disposes the server only after Host.Quit, so it stays up for the
            // whole run.
            using (var server = new Server(Path.Combine(AppContext.BaseDirectory, "purchases.json")))
            {
                // The variable is set before any scene is loaded or frame is run.
                Environment.SetEnvironmentVariable("GAME_MAIN_URL", server.Url);
                GameScenes.Register();
                // Starts empty, so no wait on a scene name can pass before the first sceneLoaded
                // event.
                var scene = string.Empty;
                SceneManager.sceneLoaded += (loaded, mode) =>
                {
                    scene = loaded.name;
                    Console.WriteLine("scene loaded: " + scene);
                };

                SceneManager.LoadScene("boot");
                // One frame runs before GameManager.Instance is read and the reward handler is
                // attached.
                Host.Frame();
                var manager = GameManager.Instance;
                var rewarded = false;
                manager.TransactionManager.OnReward += reward =>
                {
                    rewarded = true;
                    Console.WriteLine("purchase rewarded: " + string.Join(", ", reward.Items.Select(i => i.Id + " x" + i.Amount)));
                };
                // Both the menu scene and at least one reward event are needed. One more frame
                // then runs before the player is read.
                RunUntil(() => scene == "menu" && rewarded);
                Host.Frame();

                var player = manager.Player;
                Console.WriteLine("player " + player.Name + " (" + player.Uid + "): " + player.CurrentCharacter.Id + " level " + player.CurrentCharacter.CurrentLevel
                    + ", gold " + player.Gold + ", energy " + player.Energy + ", items " + string.Join(", ", player.Items.Select(i => i.Key + " " + i.Value.CurrentLevel)));
                // TimeNow is read as Unix seconds, and the "u" format prints it as a universal
                // sortable date-time.
                Console.WriteLine("server time: " + DateTimeOffset.FromUnixTimeSeconds(player.TimeNow).ToString("u"));

                manager.BattleManager.StartBattle();
                RunUntil(() => scene == "battle");
                // The search runs only after the battle scene has loaded.
                var battle = UnityEngine.Object.FindObjectOfType<BattleController>();
                Console.WriteLine("fighters: " + string.Join(" and ", new[] { battle.BattleModel.FirstTeam, battle.BattleModel.SecondTeam }.Select(team => string.Join(", ", team.Select(f => f.User.Name + " (" + f.Character.Id + ", " + f.Health + " hp)")))));
                // The stance button is pressed only after the counter's root GameObject has gone
                // inactive.
                RunUntil(() => !battle.BattleUiController.Container.CounterController.Container.Root.activeSelf);
                var ui = battle.BattleUiController.Container;
                ui.StanceAttackButton.onClick.Invoke();
                Console.WriteLine("attack stance: attack " + battle.BattleModel.PlayerModel.Attack);
                // This takes the SkillController under the first skill placer. The next wait holds
                // the click until CheckUse passes and the cooldown is exactly 0.
                var skill = ui.SkillPlacers[0].GetComponentInChildren<SkillController>();
                RunUntil(() => skill.SkillModel.CheckUse() && skill.SkillModel.CurrentCooldown == 0);
                skill.Button.onClick.Invoke();
                Console.WriteLine("skill used: " + skill.SkillModel.Id + ", cooldown " + skill.SkillModel.CurrentCooldown + " s");

                RunUntil(() => UnityEngine.Object.FindObjectOfType<GameoverController>() != null);
                var dialog = UnityEngine.Object.FindObjectOfType<GameoverController>();
                Console.WriteLine("winner: " + (battle.BattleModel.IsWin ? "the player's team" : "the other team") + " after " + Time.time.ToString("F0") + " s; dialog " + dialog.DialogId);
                // Each pass taps the background and runs one frame. If a reward controller is
                // animating, its label is printed and frames run until IsAnimate clears, so the
                // next tap lands after that reward's showing.
                while (scene != "menu")
                {
                    dialog.Container.BackgroundButton.onClick.Invoke();
                    Host.Frame();
                    var reward = dialog.GetComponentInChildren<GameoverRewardController>();
                    if (reward != null && reward.IsAnimate)
                    {
                        Console.WriteLine("chest opened: " + reward.Label.text);
                        RunUntil(() => !reward.IsAnimate);
                    }
                }
                Console.WriteLine("back to the menu: gold " + player.Gold + ", energy " + player.Energy + ", items " + string.Join(", ", player.Items.Select(i => i.Key + " " + i.Value.CurrentLevel)));
                Host.Quit();
            }
        }

        private static void RunUntil(Func<bool> done)
        {
            // The condition is checked before each frame, so one that already holds runs no frame.
            // One that never holds returns after 20000 frames, with at least 1 ms of sleep each,
            // without any error, and the caller carries on.
            for (var i = 0; i < 20000 && !done(); i++)
            {
                Host.Frame();
                Thread.Sleep(1);
            }
        }
    }
}
