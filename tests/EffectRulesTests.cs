/*
 * Checks effect rules on bare models. Fight builds two teams from character ids, Hp sets a start
 * health, and each test sets effects with a caster and a duration, drives time with Update, and
 * reads health, blockers and remaining effects.
 */
using System.Linq;
using Assets.Core.Models.Battle;
using Xunit;

namespace Tests
{
    public class EffectRulesTests : RulesTest
    {
        [Fact]
        public void BleedingAndHealingTouchTickFromTheFirstUpdateEachIntervalUntilTheyEnd()
        {
            var (a, b) = Fight("hunter druid", "warrior warrior");
            var ticks = 0;
            // b[1] bears the same bleeding but blocks GetDamage, so only b[0] loses health.
            b[0].SetEffect("bleeding", a[0], 3).OnTick += () => ticks++;
            b[1].SetEffect("bleeding", a[0], 3);
            b[1].Blockers.Add(PlayerActionType.GetDamage);
            Hp(a[0], 500);
            a[0].SetEffect("healing_touch", a[1], 4);
            void Update() { foreach (var p in new[] { b[0], b[1], a[0] }) p.Update(0.5f); }
            // Ticks start with the first 0.5 s update: bleeding takes 20 of 1200, and healing
            // touch adds 30.
            Update();
            Assert.Equal((1180, 530), (b[0].Health, a[0].Health));
            // Over 4 s bleeding ticks 3 times (1200 - 60 = 1140) and healing touch 4 times (500 +
            // 120 = 620), after which both effects are gone.
            for (var i = 1; i < 8; i++) Update();
            Assert.Equal((1140, 3, 1200, 620), (b[0].Health, ticks, b[1].Health, a[0].Health));
            Assert.Empty(b[0].Effects.Concat(a[0].Effects));
        }

        [Fact]
        public void BlessScalesHealsAndDamageAndCurseHealsUntilTheyEnd()
        {
            var (a, b) = Fight("priest warlock", "warrior");
            Hp(a[0], 400);
            Hp(b[0], 400);
            a[0].SetEffect("bless", a[0], 5);
            b[0].SetEffect("curse", a[1], 5);
            a[0].Heal(7, a[0]);
            b[0].Heal(9, a[0]);
            // Bless turns a heal of 7 into 10 and 7 damage into 3, and curse turns a heal of 9
            // into 4.
            Assert.Equal((410, 404, 3), (a[0].Health, b[0].Health, a[0].Damage(7, b[0])));
            a[0].Update(5);
            b[0].Update(5);
            // Both effects end after their 5 s, so a heal of 100 lands in full: 407 becomes 507
            // and 404 becomes 504.
            a[0].Heal(100, a[0]);
            b[0].Heal(100, a[0]);
            Assert.Equal((507, 504), (a[0].Health, b[0].Health));
        }

        [Fact]
        public void ConvertDamageTurnsHitsIntoHealsAndTheModAlsoHurtsTheAttacker()
        {
            var (a, b) = Fight("warrior", "mage");
            Hp(a[0], 1000);
            a[0].SetEffect("convert_damage", a[0], 3);
            // convert_damage turns a 100 hit into a 100 heal. With the mod, a 50 attack heals the
            // target and hurts the attacker, and once it ends the same attack does 50 damage.
            Assert.Equal((0, 1100), (a[0].Damage(100, b[0]), a[0].Health));
            a[0].Update(3);
            a[0].SetEffect("convert_damage_mod", a[0], 3);
            b[0].AttackPlayer(a[0], 50);
            Assert.Equal((1150, 750), (a[0].Health, b[0].Health));
            a[0].Update(3);
            b[0].AttackPlayer(a[0], 50);
            Assert.Equal((1100, 750), (a[0].Health, b[0].Health));
        }

        [Fact]
        public void CurseModsTurnEveryHealIntoDamage()
        {
            var (a, b) = Fight("warlock", "priest priest");
            b[0].SetEffect("curse_mod", a[0], 5);
            b[1].SetEffect("curse_mod2", a[0], 5);
            // Each curse mod turns the 100 heal into 100 damage, taking health from 500 to 400.
            foreach (var p in b)
            {
                Hp(p, 500);
                p.Heal(100, p);
            }
            Assert.Equal(new[] { 400, 400 }, b.Select(p => p.Health));
        }

        [Fact]
        public void BlockerEffectsGiveTheirBlockersForTheirDurationOnly()
        {
            var (a, b) = Fight("mage", "warrior");
            // Setting each effect for 1 s and then 2 s lists its blockers twice, and each expiry
            // drops one copy.
            foreach (var id in new[] { "stun", "taunt", "invisibility", "ice_block", "polymorph" })
            {
                var blockers = Refs.EffectViews[id].Blockers;
                b[0].SetEffect(id, a[0], 1);
                b[0].SetEffect(id, a[0], 2);
                Assert.Equal(blockers.Concat(blockers), b[0].Blockers);
                b[0].Update(1);
                Assert.Equal(blockers, b[0].Blockers);
                b[0].Update(1);
                Assert.Empty(b[0].Blockers);
            }
        }
    }
}
