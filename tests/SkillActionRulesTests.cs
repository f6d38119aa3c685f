/*
 * Checks battle skills against exact health, effect, target, blocker and cooldown results. Fight
 * builds two teams from space-separated character names, Run plays a skill view to its end, and
 * Start with Tick steps one by hand so mid-skill state can be asserted; View takes an optional
 * modifier and chance. Base healths show through the numbers: warrior 1200, priest 850, druid
 * 1000.
 */
using System.Linq;
using Assets.Core.Models.Battle;
using Xunit;

namespace Tests
{
    public class SkillActionRulesTests : RulesTest
    {
        [Fact]
        public void AutoAttacksHitWithTheAttackAtTheEndAndTheRicochetAlsoANeighbour()
        {
            var (a, b) = Fight("warrior hunter", "mage priest druid");
            a[0].SetTarget(b[0]);
            var hit = Tick(Start(a[0], View("warrior_attack")), 2);
            Assert.Equal((800, false), (b[0].Health, a[0].IsBusy));
            Tick(hit, 10);
            Assert.Equal(760, b[0].Health);
            a[1].SetTarget(b[0]);
            Run(a[1], View("hunter_attack"));
            Assert.Equal(new[] { 710, 825, 1000 }, b.Select(p => p.Health));
            Hp(b[2], 0);
            a[1].SetTarget(b[1]);
            Run(a[1], View("hunter_attack"));
            // A shot at the priest takes 50 from it (825 to 775) and 25 from the neighbouring mage
            // (710 to 685), while the dead druid stays at 0.
            Assert.Equal(new[] { 685, 775, 0 }, b.Select(p => p.Health));
        }

        [Fact]
        public void ShieldBlastStunsAndTheChanceModsAddTheirExtraAtChance100Only()
        {
            var (a, b) = Fight("warrior hunter priest", "mage mage");
            a[0].SetTarget(b[0]);
            Run(a[0], View("shield_blast"));
            Run(a[0], View("shield_blast", "shield_blast_mod", 100));
            // Of the three blasts, only the one with the mod at chance 100 may add the mod's
            // extra.
            Run(a[0], View("shield_blast", "shield_blast_mod", 0));
            Assert.Equal(620, b[0].Health);
            Assert.Equal(new[] { "stun", "stun", "frost" }, b[0].Effects.Select(e => e.Id));
            a[1].SetTarget(b[1]);
            Run(a[1], View("rapid_shot", "rapid_shot_mod", 100), 0.25f);
            Run(a[1], View("rapid_shot", "rapid_shot_mod", 0), 0.25f);
            Assert.Equal((600, 4), (b[1].Health, b[1].CountEffect("stun")));
            Hp(a[2], 100);
            Run(a[2], View("heal", "heal_mod", 100));
            Run(a[2], View("heal", "heal_mod", 0));
            Assert.Equal(460, a[2].Health);
        }

        [Fact]
        public void TauntTurnsTheTargetOrWithTheModEveryEnemyOntoTheCaster()
        {
            var (a, b) = Fight("warrior priest", "mage hunter");
            a[0].SetTarget(b[0]);
            b[0].SetTarget(a[1]);
            Run(a[0], View("taunt"));
            // Retargeting after the taunt must not stick: the taunted mage stays on the warrior,
            // and the untouched hunter keeps no target.
            b[0].SetTarget(a[1]);
            Assert.Same(a[0], b[0].CurrentTarget);
            Assert.Null(b[1].CurrentTarget);
            Run(a[0], View("taunt", "taunt_mod"));
            Assert.Same(a[0], b[1].CurrentTarget);
            Assert.True(b[1].ContainsEffect("taunt"));
        }

        [Fact]
        public void SelfSkillsGuardTheCasterWhileTheyLastAndEndingOrCancellingLiftsIt()
        {
            var (a, b) = Fight("warrior mage druid", "hunter");
            Start(a[0], View("shield_wall"));
            Assert.Equal("convert_damage", a[0].Effects.Single().Id);
            var block = Tick(Start(a[1], View("ice_block")), 3);
            // While the block lasts, 100 damage is absorbed entirely and the caster is busy; after
            // cancelling, the full 100 lands and the caster is free.
            Assert.Equal((0, true), (a[1].Damage(100, b[0]), a[1].IsBusy));
            block.Cancel();
            Assert.Equal((100, false), (a[1].Damage(100, b[0]), a[1].IsBusy));
            Hp(a[1], 500);
            // The mod heals 120 (500 to 620) through an existing Heal blocker and must leave the
            // blocker list exactly as it found it.
            a[1].Blockers.Add(PlayerActionType.Heal);
            Run(a[1], View("ice_block", "ice_block_mod"), 0.5f);
            Assert.Equal((620, false), (a[1].Health, a[1].IsBusy));
            Assert.Equal(new[] { PlayerActionType.Heal }, a[1].Blockers);
            var bear = Tick(Start(a[2], View("werebear")), 3);
            // The werebear effect keeps playing while the druid stays free to act; 100 more ticks
            // stop it, but it stays in the list.
            Assert.Equal((true, false, true), (bear.IsPlaying, a[2].IsBusy, a[2].ContainsEffect("werebear")));
            Tick(bear, 100);
            Assert.False(a[2].Effects.Single().IsPlaying);
        }

        [Fact]
        public void LancesHitHarderOnTheirEffectRevengeWithLostHealthAndAHeadShotKillResetsIt()
        {
            var (a, b) = Fight("warrior mage warlock hunter", "priest druid");
            foreach (var p in a) p.SetTarget(b[0]);
            Hp(a[0], 300);
            Run(a[0], View("revenge"));
            Run(a[1], View("ice_lance"));
            Assert.Equal(645, b[0].Health);
            b[0].SetEffect("frost", a[1], 9);
            Run(a[1], View("ice_lance"));
            b[1].SetEffect("curse", a[2], 9);
            // The frosted ice lance and the shadow bolt take the priest from 645 to 450, and the
            // cursed druid falls from 1000 to 888.
            Run(a[2], View("shadow_bolt", "dark_destruction"));
            Assert.Equal(new[] { 450, 888 }, b.Select(p => p.Health));
            b[1].SetEffect("bleeding", a[3], 9);
            Hp(b[1], 105);
            a[3].SetTarget(b[1]);
            Run(a[3], View("aimed_shot", "head_shot"));
            // With the druid bleeding at 105, the head shot kills it and sets aimed_shot's
            // cooldown back to 0.
            Assert.Equal((true, 0f), (b[1].IsDead, a[3].SkillModels.Skills["aimed_shot"].CurrentCooldown));
        }

        [Fact]
        public void IceWavesHitEveryEnemyAndFreezeSurvivorsTheModBreakingInvisibility()
        {
            var (a, b) = Fight("mage", "warrior priest hunter");
            Hp(b[2], 40);
            // The wave deals 40 to every enemy: warrior 1200 to 1160, priest 850 to 810, hunter 40
            // to 0; only the survivors are frozen.
            Run(a[0], View("ice_wave"));
            Assert.Equal(new[] { 1160, 810, 0 }, b.Select(p => p.Health));
            Assert.True(b[0].ContainsEffect("frost") && b[1].ContainsEffect("frost"));
            var hidden = b[1].SetEffect("invisibility", b[1], 9);
            // With the mod, the invisible priest is hit too (810 to 770): its invisibility ends, a
            // second frost stacks and no blockers remain.
            Run(a[0], View("ice_wave", "ice_wave_mod"));
            Assert.Equal(new[] { 1120, 770, 0 }, b.Select(p => p.Health));
            Assert.Equal((false, 2), (hidden.IsPlaying, b[1].CountEffect("frost")));
            Assert.Empty(b[1].Blockers);
        }

        [Fact]
        public void PolimorphPutsItsEffectOnTheTargetAndItsModsOnEveryEnemyOrAlly()
        {
            var (a, b) = Fight("mage hunter druid", "warrior priest");
            a[0].SetTarget(b[0]);
            Run(a[0], View("polimorph"));
            // The effect id is spelled "polymorph" although the view is "polimorph", and it does
            // no damage, so the warrior stays at 1200.
            Assert.Equal(("polymorph", 1200), (b[0].Effects.Single().Id, b[0].Health));
            Run(a[1], View("bleeding_shot", "bleeding_mod"));
            Assert.All(b, p => Assert.True(p.ContainsEffect("bleeding")));
            Run(a[2], View("healing_touch", "healing_touch_mod"));
            Assert.All(a, p => Assert.True(p.ContainsEffect("healing_touch")));
        }

        [Fact]
        public void RapidShotFiresEveryIntervalUntilItEndsOrIsCancelled()
        {
            var (a, b) = Fight("hunter", "warrior");
            a[0].SetTarget(b[0]);
            // Each shot deals 25: one lands in the first three 0.25 s ticks (1200 to 1175), and
            // four have landed (1100) by the end, when the hunter is free again.
            var shots = Tick(Start(a[0], View("rapid_shot")), 3, 0.25f);
            Assert.Equal((1175, true), (b[0].Health, a[0].IsBusy));
            Tick(shots, 100, 0.25f);
            Assert.Equal((1100, false), (b[0].Health, a[0].IsBusy));
            var cancelled = Tick(Start(a[0], View("rapid_shot")), 2, 0.25f);
            cancelled.Cancel();
            Tick(cancelled, 100, 0.25f);
            Assert.Equal((1075, false), (b[0].Health, a[0].IsBusy));
        }

        [Fact]
        public void HealsAndBlessingsGoToTheLivingAllyWithTheLowestHealthRatio()
        {
            var (a, b) = Fight("priest warrior druid", "mage");
            Hp(a[0], 500);
            Hp(a[1], 600);
            Hp(a[2], 0);
            // The lowest ratio wins, not the lowest health: the warrior at 600/1200 (0.5) is
            // healed 120 ahead of the priest at 500/850 (about 0.59), and the dead druid is
            // skipped.
            Run(a[0], View("heal"));
            Assert.Equal((500, 720), (a[0].Health, a[1].Health));
            a[0].SetTarget(b[0]);
            Run(a[0], View("inner_fire"));
            Assert.Equal((550, 720, 750), (a[0].Health, a[1].Health, b[0].Health));
            Run(a[0], View("bless"));
            // Bless goes to the warrior at 720/1200 (0.6) rather than the priest at 550/850 (about
            // 0.65).
            Assert.Equal((false, true), (a[0].ContainsEffect("bless"), a[1].ContainsEffect("bless")));
            a[1].SetEffect("invisibility", a[1], 9);
            Run(a[0], View("bless", "invisibility_mod"));
            Assert.True(a[0].ContainsEffect("invisibility"));
        }

        [Fact]
        public void ClearsRemoveAlliesDebuffsTheModsHealingThemAndRainHealsAllEachInterval()
        {
            var (a, b) = Fight("priest warrior druid", "warlock");
            foreach (var p in a) Hp(p, 500);
            var curse = a[0].SetEffect("curse", b[0], 9);
            var bear = a[0].SetEffect("werebear", a[0], 9);
            Run(a[0], View("clear"));
            // Clear removes the enemy's curse but keeps the caster's own werebear, and it heals
            // nothing.
            Assert.Equal((false, true, 500), (curse.IsPlaying, bear.IsPlaying, a[0].Health));
            foreach (var p in a) p.Update(0);
            a[1].SetEffect("stun", b[0], 9);
            Run(a[0], View("clear", "clear_mod"));
            Assert.Equal(new[] { 500, 550, 500 }, a.Select(p => p.Health));
            var bleeding = a[2].SetEffect("bleeding", b[0], 9);
            Run(a[0], View("clear", "clear_mod2"));
            // clear_mod healed only the freed, stunned warrior by 50; clear_mod2 heals every ally
            // 50, stops the bleeding and leaves the warrior no blockers.
            Assert.Equal(new[] { 550, 600, 550 }, a.Select(p => p.Health));
            Assert.Equal((false, 0), (bleeding.IsPlaying, a[1].Blockers.Count));
            Hp(a[2], 0);
            var rain = Tick(Start(a[0], View("healing_rain")), 1, 0.5f);
            // One 0.5 s tick gives the first pulse of 40; three pulses in all heal the priest and
            // the warrior 120 each, and the dead druid stays at 0.
            Assert.Equal(590, a[0].Health);
            Tick(rain, 100, 0.5f);
            Assert.Equal(new[] { 670, 720, 0 }, a.Select(p => p.Health));
        }

        [Fact]
        public void ResetClearsTheCastersCooldownsAndTheModAlsoALivingAllys()
        {
            var (a, _) = Fight("druid warrior mage", "hunter");
            // Sums every skill cooldown plus the auto-attack's, so 0 means all of them are ready.
            float Cooldowns(PlayerModel p) => p.SkillModels.Skills.Values.Sum(s => s.CurrentCooldown) + p.SkillModels.CurrentAutoAttack.CurrentCooldown;
            Run(a[0], View("reset"));
            Assert.Equal((0f, true), (Cooldowns(a[0]), Cooldowns(a[1]) > 0));
            a[0].SkillModels.SetCooldown(1);
            Hp(a[2], 0);
            // Plain reset cleared only the caster; with the mod the living warrior is reset too,
            // but the dead mage keeps its cooldowns.
            Run(a[0], View("reset", "reset_mod"));
            Assert.Equal((0f, 0f, true), (Cooldowns(a[0]), Cooldowns(a[1]), Cooldowns(a[2]) > 0));
        }
    }
}
