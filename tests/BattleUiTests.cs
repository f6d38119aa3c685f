/*
 * Checks the battle HUD for a hunter player, and the countdown counter on its own. The first test
 * works the skill and stance buttons, the bad-connection marker and the Escape close-app dialog.
 * The second builds a bare CounterController and samples it every quarter second.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Game.Battle;
using Assets.Core.Game.Battle.Skills;
using Assets.Core.Game.Containers;
using Assets.Core.Game.Dialogs;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BattleUiTests : GameTest
    {
        [Fact]
        public void SkillButtonsStanceButtonsConnectionMarkerAndEscapeWork()
        {
            var manager = Boot("[]");
            RunUntil(() => Scene == "menu");
            // Saving and then restarting loads the hunter, so the battle's player has hunter
            // skills.
            manager.CryptoManager.SaveData(NewPlayer("hunter"));
            manager = Restart();
            RunUntil(() => Scene == "menu");
            manager.BattleManager.StartBattle();
            Host.Frame();
            var battle = Object.FindObjectOfType<BattleController>();
            var ui = battle.BattleUiController.Container;
            var player = battle.BattleModel.PlayerModel;

            // Only placers holding a SkillController count, and the hunter fills three.
            var buttons = ui.SkillPlacers.Select(p => p.GetComponentInChildren<SkillController>()).Where(b => b != null).ToList();
            Assert.Equal(new[] { "rapid_shot", "aimed_shot", "bleeding_shot" }, buttons.Select(b => b.SkillModel.Id));
            var used = new List<string>();
            player.OnCreateSkillAction += a => used.Add(a.Id);
            player.SetTarget(battle.BattleModel.SecondTeam[0]);
            // With its cooldown reset, a tap on bleeding_shot keeps the cooldown at 0 and creates
            // no action, as the final used list shows.
            buttons[2].SkillModel.ResetCooldown();
            buttons[2].Button.onClick.Invoke();
            Assert.Equal(0f, buttons[2].SkillModel.CurrentCooldown);
            var rapidShot = buttons[0].SkillModel;
            rapidShot.ResetCooldown();
            // The first tap arms rapid_shot (CheckCancel true), a second cancels it and a third
            // commits it, so its cooldown image is full after a frame.
            buttons[0].Button.onClick.Invoke();
            Assert.True(rapidShot.CheckCancel());
            buttons[0].Button.onClick.Invoke();
            Assert.False(rapidShot.CheckCancel());
            buttons[0].Button.onClick.Invoke();
            Host.Frame();
            Assert.Equal(1f, buttons[0].CooldownImage.fillAmount, 2);
            var aimedShot = buttons[1].SkillModel;
            aimedShot.ResetCooldown();
            Host.Frames(4);
            // aimed_shot starts its full cooldown at once, and its action is recorded with the id
            // ice_lance.
            buttons[1].Button.onClick.Invoke();
            Assert.Equal(aimedShot.Cooldown, aimedShot.CurrentCooldown);
            Assert.Equal(new[] { "rapid_shot", "ice_lance" }, used);
            // Four click sounds are expected over the five taps.
            Assert.Equal(4, manager.GetComponentsInChildren<AudioSource>()[0].OneShots.Count(c => c.name == "click"));

            var (attack, health) = (player.Attack, player.MaxHealth);
            ui.StanceAttackButton.onClick.Invoke();
            ui.StanceDefenceButton.onClick.Invoke();
            // Attack scales by 1.1 and truncates, and defence adds a tenth of max health by
            // integer division: attack 40 gives 44, and health 1205 gives 1325. Both stances stay
            // set together.
            Assert.Equal(((int)(attack * 1.1f), health + health / 10), (player.Attack, player.MaxHealth));
            Assert.True(ui.StanceAnimator.GetBool("Attack") && ui.StanceAnimator.GetBool("Defence"));

            Assert.False(ui.BadConnectionGo.activeSelf);
            // With the server disposed, a transaction load must end with the bad-connection marker
            // shown.
            Server.Dispose();
            manager.TransactionManager.LoadTransaction();
            RunUntil(() => ui.BadConnectionGo.activeSelf);

            var closeApp = manager.ModalDialogsManager.CloseAppDialog;
            Assert.False(closeApp.gameObject.activeSelf);
            // Escape is handled on the next frame, and confirming the dialog sends the exit
            // analytics event.
            Host.Press(KeyCode.Escape);
            Host.Frame();
            Assert.True(closeApp.gameObject.activeSelf);
            closeApp.ConfirmButton.onClick.Invoke();
            Assert.Contains(Analytics.Sent, e => e.Key == "exit");
        }

        [Fact]
        public void CounterStepsThroughItsNumbersThenHides()
        {
            CounterController counter = null;
            // Builds the counter by hand: a root child, a number image under it, and sprites named
            // 0, 1 and 2 so the shown sprite can be read back.
            Host.Build(() =>
            {
                counter = new GameObject("counter").AddComponent<CounterController>();
                var container = counter.Container = counter.gameObject.AddComponent<CounterContainer>();
                container.Root = Child(counter.gameObject, "root");
                container.NemberImage = Child(container.Root, "number").AddComponent<Image>();
                container.NemberTransform = container.NemberImage.transform;
                container.NumberSprites = Enumerable.Range(0, 3).Select(i => new Sprite { name = i.ToString() }).ToList();
            });
            // Init with null hides the root until Show.
            counter.Init(null);
            Assert.False(counter.Container.Root.activeSelf);

            counter.Show();
            var shown = "";
            // Sampling before each 0.25 s frame gives eight samples of 2 (two seconds), then four
            // each of 1 and 0. After that the root hides, and the number has ended at local x -8.
            for (var i = 0; i < 20; i++)
            {
                if (counter.Container.Root.activeSelf) shown += counter.Container.NemberImage.sprite.name;
                Host.Frame(0.25f);
            }

            Assert.Equal("2222222211110000", shown);
            Assert.Equal(-8f, counter.Container.NemberTransform.localPosition.x);
            Assert.False(counter.Container.Root.activeSelf);
        }
    }
}
