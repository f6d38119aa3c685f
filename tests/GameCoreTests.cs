/*
 * Checks boot, server requests, purchases, saving, resume and quit handling, analytics, the
 * factory and a full model battle. Tests boot with Boot, some without a server, and wait on
 * conditions with RunUntil. Events turns each analytics event of one name into a comma-joined
 * key=value string without the uid, so the same events compare equal for any player.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Factory;
using Assets.Core.Models.Battle;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Battle.SkillActions;
using Assets.Core.Models.Reward;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Tests
{
    public class GameCoreTests : GameTest
    {
        /// <summary>
        /// For example, a change_equipment event for a warrior's level 3 sword becomes
        /// character=warrior,item=sword,level=3.
        /// </summary>
        private static List<string> Events(string name) => Analytics.Sent.Where(e => e.Key == name).Select(e => string.Join(",", e.Value.Where(v => v.Key != "uid").Select(v => v.Key + "=" + v.Value))).ToList();

        [Fact]
        public void StartLoadsTheDataAndThePlayerThenWaitsForTheServerTimeBeforeTheMenu()
        {
            // Right after Boot the scene is still boot, with the data, the player and one start
            // event in place; the menu waits for the server time.
            var manager = Boot();
            Assert.Equal("boot", Scene);
            Assert.Equal(6, manager.References.CharacterViews.Count);
            Assert.Equal("warrior", manager.Player.CurrentCharacter.Id);
            Assert.Equal(32, manager.Player.Uid.Length);
            Assert.Single(Events("start"));

            RunUntil(() => Scene == "menu");
            // The player's time must lie within 5 s of the real UTC clock, with no failed request.
            Assert.InRange(manager.Player.TimeNow, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);
            Assert.Equal(0, manager.RequestManager.CountFail);
        }

        [Fact]
        public void WithNoServerTheGameWaitsAndCountsTheFailure()
        {
            var manager = Boot(withServer: false);
            var log = new System.IO.StringWriter();
            var output = System.Console.Out;
            System.Console.SetOut(log);
            // Logging is on only while the console is captured, so the log can be checked for the
            // failure and for the absence of the player's Auth value.
            Debug.logger.logEnabled = true;
            manager.SetUrl();
            RunUntil(() => manager.RequestManager.CountFail > 0);
            // Ten more frames must leave the fail count at 1 and the game in boot.
            Host.Frames(10);
            Debug.logger.logEnabled = false;
            System.Console.SetOut(output);
            Assert.Contains("request failed", log.ToString());
            Assert.DoesNotContain(manager.Player.Auth, log.ToString());
            Assert.Equal("boot", Scene);
            Assert.Equal(1, manager.RequestManager.CountFail);
            // Adding a transaction with no server must not throw.
            manager.TransactionManager.AddTransaction("energy_pack", "o9", 9);
        }

        [Fact]
        public void UnusedPurchasesAreRewardedOnceEach()
        {
            var rewards = new List<RewardResult>();
            var manager = Boot();
            manager.TransactionManager.OnReward += rewards.Add;
            // The default boot holds an unused purchase that pays gold 200 and a helmet.
            RunUntil(() => rewards.Count > 0 && Scene == "menu");

            Assert.Equal(new[] { "gold 200", "helmet 1" }, rewards[0].Items.Select(i => i.Id + " " + i.Amount));
            Assert.Equal(300, manager.Player.Gold);
            Assert.Equal(20, manager.Player.Energy);
            Assert.Equal(1, manager.Player.Items["helmet"].CurrentLevel);
            var energy = manager.TransactionManager.GetTransaction("energy_pack");
            Assert.Equal(("energy", 10, "Ten energy"), (energy.TypeReward, energy.Amount, energy.Description));
            // A new energy_pack order pays its 10 energy, taking energy from 20 to 30.
            manager.TransactionManager.AddTransaction("energy_pack", "o3", 3);
            manager.TransactionManager.UseAllUnusedTransaction();
            RunUntil(() => manager.Player.Energy == 30);

            manager.TransactionManager.LoadTransaction();
            // A reload over 100 frames, with 2 ms real sleeps between them, must reward nothing
            // again, and energy stays at 30.
            for (var i = 0; i < 100; i++)
            {
                Host.Frame();
                System.Threading.Thread.Sleep(2);
            }
            Assert.Single(rewards);
            Assert.Equal(30, manager.Player.Energy);
        }

        [Fact]
        public void APlayerChangeIsSavedEncryptedAndLoadedAtTheNextStart()
        {
            var manager = Boot("[]");
            RunUntil(() => Scene == "menu");
            manager.Player.RewardEnergy(5);
            var uid = manager.Player.Uid;
            Host.Frame();
            // One frame saves the change, and the stored string must not hold the uid in plain
            // text.
            Assert.DoesNotContain(uid, PlayerPrefs.GetString("player"));

            manager = Restart();
            Assert.Equal(uid, manager.Player.Uid);
            // The restart brings back energy 10 plus the 5 rewarded.
            Assert.Equal(15, manager.Player.Energy);
        }

        [Fact]
        public void LoadProgressNewReplacesThePlayerOnlyWithAnOkAnswer()
        {
            var manager = Boot("[]");
            RunUntil(() => Scene == "menu");
            var other = NewPlayer("mage", 2);
            manager.CryptoManager.SaveData(other);
            var data = PlayerPrefs.GetString("player");

            // Clearing Scene shows that even an error answer sends the game back to the menu while
            // the player is kept.
            Scene = null;
            manager.LoadProgressNew("{\"result\":\"error\"}");
            Host.Frame();
            Assert.Equal(("warrior", "menu"), (manager.Player.CurrentCharacter.Id, Scene));
            // An ok answer with the saved mage data replaces the player at once, level 2 included.
            manager.LoadProgressNew("{\"result\":\"ok\",\"data\":\"" + data + "\"}");
            Assert.Equal(other.Uid, manager.Player.Uid);
            Assert.Equal(2, manager.Player.CurrentCharacter.CurrentLevel);
            RunUntil(() => Scene == "menu");
        }

        [Fact]
        public void ResumeSendsTheEventAndLeavesABattleForTheMenuAndQuitSendsExit()
        {
            var manager = Boot("[]");
            RunUntil(() => Scene == "menu");
            manager.BattleManager.StartBattle();
            Host.Frame();
            Assert.Equal("battle", Scene);

            // Resuming sends one min event and leaves the battle for the menu on the next frame.
            Host.Pause(false);
            Host.Frame();
            Assert.Equal("menu", Scene);
            Assert.Single(Events("min"));
            Host.Quit();
            Assert.Single(Events("exit"));
        }

        [Fact]
        public void AnEquipmentChangeIsSentWithTheItemLevel()
        {
            var manager = Boot("[]");
            // The level is set before equipping so the event carries 3.
            manager.Player.Items["sword"].CurrentLevel = 3;
            manager.Player.CurrentCharacter.SetItem("weapon", "sword");
            Assert.Equal(new[] { "character=warrior,item=sword,level=3" }, Events("change_equipment"));
        }

        [Fact]
        public void EverySkillActionAndEffectClassIsMadeForAnIdOfTheData()
        {
            var manager = Boot("[]", withServer: false);
            // Gathers skill_action and effect ids from both skill nodes plus every effect view id,
            // builds each through the factory, and checks that the built types match all concrete
            // subclasses of the two base types.
            var skills = manager.References.GetNode("skills").Values.Concat(manager.References.GetNode("skill_modifers").Values).Cast<Dictionary<string, object>>().ToList();
            var actions = skills.Select(s => s.GetString("skill_action", null)).Where(id => id != null).Select(id => FactoryManager.Factory.Build<SkillActionBase>(id).GetType());
            var effects = skills.Select(s => s.GetString("effect", null)).Where(id => id != null).Concat(manager.References.EffectViews.Keys).Select(id => FactoryManager.Factory.Build<EffectModelBase>(id).GetType());
            var classes = typeof(SkillActionBase).Assembly.GetTypes().Where(t => !t.IsAbstract && (t.IsSubclassOf(typeof(SkillActionBase)) || t.IsSubclassOf(typeof(EffectModelBase))));

            Assert.Equal(32, actions.Distinct().Count());
            Assert.Equal(classes.OrderBy(t => t.Name), actions.Concat(effects).Distinct().OrderBy(t => t.Name));
        }

        [Fact]
        public void ABattleStartedByTheBattleManagerPlaysToGameOver()
        {
            // Seeding Random makes this battle repeat.
            Random.InitState(20);
            var manager = Boot("[]");
            manager.BattleManager.StartBattle();
            // The first team has three fighters, led by the player model itself.
            Assert.Equal(3, manager.BattleManager.FirstTeam.Count);
            Assert.Same(manager.Player, manager.BattleManager.FirstTeam[0]);
            var battle = Battle(manager.BattleManager.FirstTeam, manager.BattleManager.SecondTeam);
            var results = new List<bool>();
            var leavers = new List<PlayerModel>();
            battle.OnGameOver += results.Add;
            foreach (var fighter in battle.FirstTeam.Concat(battle.SecondTeam))
                fighter.OnSwitchToAI += leavers.Add;
            battle.Start();
            // Runs at most 20000 steps of 0.05 s, which is 1000 s of battle time.
            for (var i = 0; i < 20000 && !battle.IsGameover; i++)
                battle.Update(0.05f);

            Assert.True(battle.IsGameover);
            // Game over fires once with the win flag, a win means every enemy is dead, and exactly
            // one fighter, a bot, switches to AI.
            Assert.Equal(new[] { battle.IsWin }, results);
            Assert.Equal(battle.IsWin, battle.SecondTeam.All(p => p.IsDead));
            Assert.True(leavers.Single().IsBot && leavers[0].IsAI);
        }
    }
}
