/*
 * Plays a full battle scene from the menu through the host loop and checks what it places, shows,
 * plays and hands back. StartBattle boots the game, waits for the menu, starts a battle through
 * the battle manager and returns the scene's BattleController one frame later. Both tests seed
 * Random with 5 so each battle repeats.
 */
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Core.Any;
using Assets.Core.Game.Battle;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Game.Battle.SkillActions;
using Assets.Core.Game.Battle.Skills;
using Assets.Core.Game.Containers;
using Assets.Core.Manager;
using Assets.Core.Models.Battle;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BattleSceneTests : GameTest
    {
        private BattleController StartBattle()
        {
            Boot("[]");
            RunUntil(() => Scene == "menu");
            Manager.BattleManager.StartBattle();
            // The frame lets the battle scene come up before its controller is looked up.
            Host.Frame();
            return Object.FindObjectOfType<BattleController>();
        }

        private static AudioSource[] Audio() => Manager.GetComponentsInChildren<AudioSource>();

        [Fact]
        public void ABattleFromTheMenuShowsItsFightersCountsDownPlaysAndEndsInTheResultDialog()
        {
            Random.InitState(5);
            var battle = StartBattle();
            var ui = battle.BattleUiController.Container;
            var fighters = battle.BattleModel.FirstTeam.Concat(battle.BattleModel.SecondTeam).ToList();
            // Fighters are matched to placers by order, first-team placers then second-team
            // placers, and each view must sit under its own placer.
            Assert.Equal(battle.Container.FirstTeamPlacer.Concat(battle.Container.SecondTeamPlacer), fighters.Select(f => battle.Players[f].CachedTransform.parent));
            Assert.Equal(6, ui.HealthRoot.GetComponentsInChildren<HealthBarController>().Length);
            Assert.NotNull(Object.FindObjectOfType<TargetController>());
            Assert.NotNull(Object.FindObjectOfType<TargetLineController>());
            Assert.True(ui.CounterController.Container.Root.activeSelf);
            // Audio source 1 loops the battle music, and source 0 plays one-shots, with arena_1
            // the only one so far.
            Assert.Equal(("battle_music", true, true), (Audio()[1].clip.name, Audio()[1].loop, Audio()[1].isPlaying));
            Assert.Equal("arena_1", Audio()[0].OneShots.Single().name);

            // Raising OnSwitchToAI for the second enemy, as when a fighter leaves, must show the
            // leaver notice naming it and play its animation.
            var bot = battle.BattleModel.SecondTeam[1];
            bot.OnSwitchToAI(bot);
            Assert.Equal("Bot 4 has left the battle!", ui.LeaverNotifLabel.text);
            Assert.True(ui.LeaverNotifAnimation.isPlaying);

            var views = new List<string>();
            // Stores the action id, or null when no SkillActionController exists yet, so every
            // created action can be checked for a view.
            battle.BattleModel.OnCreateSkillAction += a => views.Add(Object.FindObjectOfType<SkillActionController>() != null ? a.Id : null);
            // No skill action is made in the first 175 frames, which cover the countdown, and
            // actions start within the next 40.
            Host.Frames(175);
            Assert.Empty(views);
            Host.Frames(40);
            Assert.NotEmpty(views);
            Assert.DoesNotContain(null, views);
            var gold = Manager.Player.Gold;
            // Allows up to 10000 frames to reach game over, and gold must grow whether the battle
            // is won or lost.
            RunUntil(() => battle.BattleModel.IsGameover, 10000);
            Assert.True(Manager.Player.Gold > gold);
            Assert.True(ui.StanceGo.activeSelf == false && Audio()[0].OneShots.Any(c => c.name == "arena_2"));

            // The result dialog appears 89 to 91 frames after game over.
            Host.Frames(88);
            Assert.Null(Object.FindObjectOfType<GameoverController>());
            Host.Frames(3);
            var dialog = Object.FindObjectOfType<GameoverController>();
            Assert.Equal(battle.BattleModel.IsWin ? "victory" : "defeat", dialog.DialogId);
            Assert.False(Audio()[1].isPlaying);
            var shown = new List<string>();
            // Each background tap advances the dialog, and reward labels are kept once each, in
            // order, until the taps leave the battle scene.
            while (Scene == "battle")
            {
                dialog.Container.BackgroundButton.onClick.Invoke();
                Host.Frames(40);
                var reward = dialog.GetComponentInChildren<Text>();
                if (reward != null && !shown.Contains(reward.text)) shown.Add(reward.text);
            }
            Assert.Equal(battle.BattleModel.IsWin ? new[] { "gold x50", "energy x1", "sword x1" } : new[] { "gold x10" }, shown);
            // battle is never reassigned, so this passes only through the controller's overloaded
            // ==, which reports it gone once the scene is left.
            Assert.True(battle == null);
        }

        [Fact]
        public void OnlyTheFighterThatDiesShowsDeathAmongFightersOfItsCharacter()
        {
            Random.InitState(5);
            var battle = StartBattle();
            var fighters = battle.BattleModel.FirstTeam.Concat(battle.BattleModel.SecondTeam);
            var twins = fighters.GroupBy(f => f.Character.Id).First(g => g.Count() > 1).ToList();

            // Dropping health to zero must set Death only on the fighter that died, not on its
            // twin of the same character.
            twins[0].ChangeHealth(-twins[0].Health);
            Assert.Equal(new[] { true, false }, twins.Select(f => battle.Players[f].CharacterController.Animator.GetBool("Death")));
        }
    }
}
