/*
 * Checks battle rules on fighters made from the game's character data, booted from an empty server
 * list with no server. RulesTest builds a battle from two space-separated lists of character ids
 * and returns its two teams. It sets health by applying the difference, and drives skill actions
 * by hand: a view is built from the references and may be updated with a named modifier and a
 * chance. An action is then built by the factory from the view's action id, initialized with the
 * game manager and played, and updated in fixed steps.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Factory;
using Assets.Core.Models;
using Assets.Core.Models.Battle;
using Assets.Core.Models.Battle.SkillActions;
using Assets.Core.Models.SkillModifers;
using Assets.Core.Models.Skills;
using Xunit;
using static Assets.Core.Models.Battle.PlayerActionType;

namespace Tests
{
    /// <summary>Battle fighters of the data's characters, and skill actions driven by hand.</summary>
    public abstract class RulesTest : GameTest
    {
        protected static References Refs => Manager.References;

        protected (List<PlayerModel>, List<PlayerModel>) Fight(string first, string second)
        {
            Boot("[]", withServer: false);
            return Teams(first, second);
        }

        protected static (List<PlayerModel>, List<PlayerModel>) Teams(string first, string second)
        {
            var battle = Battle(Team(first), Team(second));
            return (battle.FirstTeam, battle.SecondTeam);
        }

        /// <summary>
        /// Ids are split on single spaces, so two spaces in a row give an empty id.
        /// </summary>
        private static List<Player> Team(string ids) => ids.Split(' ').Select(id => NewPlayer(id)).ToList();

        /// <summary>
        /// From 700 health, Hp(p, 500) calls ChangeHealth(-200); the result still passes through
        /// ChangeHealth's limits, so a target above MaxHealth or below 0 is not reached.
        /// </summary>
        protected static void Hp(PlayerModel p, int health) => p.ChangeHealth(health - p.Health);

        protected static SkillView View(string skill, string mod = null, int chance = -1)
        {
            var view = new SkillView(Refs.SkillViews[skill]);
            if (mod != null) view.Update(Refs.SkillModiferViews[mod]);
            // A chance of 0 is applied, since only the default -1 skips this step.
            if (chance >= 0) view.Update(new SkillModiferView(skill, new Dictionary<string, object> { { "chance", chance } }));
            return view;
        }

        protected static SkillActionBase Start(PlayerModel caster, SkillView view)
        {
            var action = FactoryManager.Factory.Build<SkillActionBase>(view.SkillActionId);
            action.Init(view.SkillActionId, Manager, caster, view);
            action.Play();
            return action;
        }

        protected static SkillActionBase Tick(SkillActionBase action, int times, float dt = 0.1f)
        {
            for (var i = 0; i < times; i++) action.Update(dt);
            return action;
        }

        /// <summary>
        /// With the default step, 100 updates cover 10 s of the action.
        /// </summary>
        protected static SkillActionBase Run(PlayerModel caster, SkillView view, float dt = 0.1f) => Tick(Start(caster, view), 100, dt);
    }

    public class BattleRulesTests : RulesTest
    {
        [Fact]
        public void BlockersRefuseTheirKindOfEffectDamageAndHeals()
        {
            var (a, b) = Fight("warrior", "mage");
            var p = a[0];
            p.Blockers.Add(SetDebuff);
            // SetDebuff refuses stun but lets werebear through; after it is replaced with SetBuff,
            // frost is accepted and werebear is refused.
            Assert.Equal((true, false), (p.SetEffect("stun", b[0], 1) == null, p.SetEffect("werebear", b[0], 1) == null));
            p.Blockers[0] = SetBuff;
            Assert.Equal((false, true), (p.SetEffect("frost", b[0], 1) == null, p.SetEffect("werebear", b[0], 1) == null));
            Hp(p, 500);
            p.Blockers[0] = GetDamage;
            p.Blockers.Add(Heal);
            p.Heal(100, p);
            // With GetDamage and Heal blocked, the heal of 100 leaves 500 and Damage reports 0
            // taken.
            Assert.Equal((0, 500), (p.Damage(100, b[0]), p.Health));
        }

        [Fact]
        public void SetTargetIsRefusedWhenTauntedOnAnUntargetableEnemyOrOnAnAlly()
        {
            var (a, b) = Fight("warrior priest", "mage hunter");
            var changes = new List<PlayerModel>();
            a[0].OnChangeTarget += changes.Add;
            a[0].SetTarget(a[1]);
            b[1].Blockers.Add(SetTarget);
            a[0].SetTarget(b[1]);
            a[0].SetTarget(b[0]);
            b[1].Blockers.Clear();
            a[0].Blockers.Add(ChangeTarget);
            a[0].SetTarget(b[1]);
            // Only the switch to b[0] is raised: the ally, the enemy carrying a SetTarget blocker,
            // and any switch after the ChangeTarget blocker is added are all refused.
            Assert.Equal(new[] { b[0] }, changes);
            Assert.Same(b[0], a[0].CurrentTarget);
        }

        [Fact]
        public void DamageAndHealsPassThroughTheEffectsInTheirOrder()
        {
            var (a, b) = Fight("warrior", "mage");
            var p = b[0];
            Hp(p, 400);
            p.SetEffect("bless", a[0], 9);
            p.SetEffect("curse", a[0], 9);
            p.Heal(7, a[0]);
            Assert.Equal(405, p.Health);
            a[0].AttackPlayer(p, 7);
            // Health goes from 400 to 405 after a heal of 7 and to 402 after an attack of 7, so
            // bless and curse change both amounts before they land.
            Assert.Equal(402, p.Health);
        }

        [Fact]
        public void HealthStaysWithinZeroAndMaxAndZeroKillsOnceDestroyingTheEffects()
        {
            var (a, b) = Fight("warrior", "mage");
            var p = b[0];
            var deaths = 0;
            p.OnDeath += _ => deaths++;
            // At full health ChangeHealth(100) applies nothing, and the 300 damage is reported as
            // dealt.
            Assert.Equal((0, 300), (p.ChangeHealth(100), p.Damage(300, a[0])));
            var stun = p.SetEffect("stun", a[0], 9);
            // The next Damage reports 500 although 900 was asked, because only the 500 left can be
            // lost; once dead, a further Damage reports 0.
            Assert.Equal((500, 0), (p.Damage(900, a[0]), p.Damage(10, a[0])));
            p.Heal(100, a[0]);
            Assert.Equal((0, true, 1), (p.Health, p.IsDead, deaths));
            // Death stops the stun, and leaves no effects and no blockers; a new effect is then
            // refused with null, and OnDeath counted once.
            Assert.Equal((false, 0, 0), (stun.IsPlaying, p.Effects.Count, p.Blockers.Count));
            Assert.Null(p.SetEffect("frost", a[0], 1));
        }

        [Fact]
        public void StanceBonusesAddATenthToAttackOrToHealthAndMaxHealth()
        {
            var (a, _) = Fight("warrior", "mage");
            Hp(a[0], 600);
            a[0].AddAttackBonus();
            a[0].AddDefenceBonus();
            // Hp sets 600 before the bonuses, so 720 and 1320 are health and maximum after both
            // bonuses, and 44 is the attack.
            Assert.Equal((44, 720, 1320), (a[0].Attack, a[0].Health, a[0].MaxHealth));
        }

        [Fact]
        public void ASkillActivatesOnlyAtZeroCooldownAndRestartsItAndTheAutoAttacks()
        {
            var (a, b) = Fight("warrior", "mage");
            var s = a[0].SkillModels.Skills["shield_blast"];
            var made = new List<SkillActionBase>();
            s.OnCreateSkillAction += made.Add;
            a[0].SetTarget(b[0]);
            s.Activate();
            // The skill starts on its full 8 s cooldown, so this Activate makes no action.
            Assert.Equal((0, 8f), (made.Count, s.CurrentCooldown));
            s.SetCooldown(0.25f);
            s.Update(1.5f);
            // SetCooldown's argument is not seconds: after 1.5 s the cooldown still reads 0.5.
            Assert.Equal(0.5f, s.CurrentCooldown);
            s.Update(9);
            a[0].SkillModels.CurrentAutoAttack.ResetCooldown();
            s.Activate();
            // A successful Activate makes one action, restarts the skill's cooldown at 8 and the
            // auto-attack's at 1.
            Assert.Equal((1, 8f, 1f), (made.Count, s.CurrentCooldown, a[0].SkillModels.CurrentAutoAttack.CurrentCooldown));
        }

        [Fact]
        public void ACancellableSkillKeepsItsActionUntilDeactivateCancelsItOrItEnds()
        {
            var (a, _) = Fight("mage", "warrior");
            var s = a[0].SkillModels.Skills["ice_block"];
            var cancels = 0;
            SkillActionBase action = null;
            s.OnCancelSkill += () => cancels++;
            s.OnCreateSkillAction += x => action = x;
            s.ResetCooldown();
            s.Activate();
            // While the action runs the skill can be cancelled, and its cooldown has not started.
            Assert.Equal((true, 0f), (s.CheckCancel(), s.CurrentCooldown));
            s.Deactivate();
            Assert.Equal((false, false, false, 0), (s.CheckCancel(), action.IsPlaying, a[0].IsBusy, a[0].Blockers.Count));
            // Cancelling starts the 20 s cooldown and raises OnCancelSkill once.
            Assert.Equal((20f, 1), (s.CurrentCooldown, cancels));
            s.ResetCooldown();
            s.Activate();
            Tick(action, 100);
            // The handler stored the second action, which ends on its own within 10 s;
            // OnCancelSkill is raised for that ending too, making 2.
            Assert.Equal((false, 20f, 2), (s.CheckCancel(), s.CurrentCooldown, cancels));
        }

        [Fact]
        public void TargetSkillsNeedALivingTargetAndAUseSkillBlockerStopsEverySkill()
        {
            var (a, b) = Fight("warrior", "mage");
            var blast = a[0].SkillModels.Skills["shield_blast"];
            var wall = a[0].SkillModels.Skills["shield_wall"];
            // With no target, only the skill that needs none can be used.
            Assert.Equal((false, true), (blast.CheckUse(), wall.CheckUse()));
            a[0].SetTarget(b[0]);
            Assert.True(blast.CheckUse());
            Hp(b[0], 0);
            Assert.False(blast.CheckUse());
            a[0].SetEffect("stun", b[0], 2);
            // The stun that b[0] sets on a[0] stops even the skill that needs no target.
            Assert.False(wall.CheckUse());
        }

        [Fact]
        public void AFighterWithoutAValidTargetTakesItsLeadersOrAnotherLivingEnemyUnlessTaunted()
        {
            var (a, b) = Fight("warrior priest", "mage hunter druid");
            var p = a[0];
            p.TeamLeader = a[1];
            a[1].SetTarget(b[1]);
            p.SetTarget(b[0]);
            Hp(b[0], 0);
            p.SkillModels.Update(0.01f);
            // The dead target is dropped for the leader's target.
            Assert.Same(b[1], p.CurrentTarget);
            b[1].SetEffect("invisibility", b[1], 9);
            p.SkillModels.Update(0.01f);
            // An invisible enemy is skipped for the next living one.
            Assert.Same(b[2], p.CurrentTarget);
            b[1].Effects[0].Destroy();
            p.SetEffect("taunt", b[2], 9);
            Hp(b[2], 0);
            p.SkillModels.Update(0.01f);
            // Taunted by b[2], which then dies, p does not take b[1].
            Assert.NotSame(b[1], p.CurrentTarget);
        }

        [Fact]
        public void GameOverIsRaisedOnceWithTheResultOfTheFirstTeam()
        {
            // One boot serves both battles; each loop builds a new battle.
            Boot("[]", withServer: false);
            foreach (var win in new[] { true, false })
            {
                var (a, b) = Teams("warrior priest", "mage");
                var battle = a[0].BattleModel;
                var results = new List<bool>();
                battle.OnGameOver += results.Add;
                // The winning side keeps one fighter alive, so only the result of the first team
                // decides IsWin: true when all of b fall, false when all of a fall.
                foreach (var p in win ? b : a) Hp(p, 0);
                Hp(win ? a[0] : b[0], 0);
                battle.GameOver();
                Assert.Equal(new[] { win }, results);
                Assert.Equal(win, battle.IsWin);
            }
        }
    }
}
