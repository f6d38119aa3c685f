/*
 * Checks the views of effects set directly on the first enemy's model. StartBattle keeps the
 * battle controller, that model and its PlayerController. Count counts named components under the
 * view's parent, and Animator reaches the character animator. Tests step a frame so visuals
 * appear, then destroy effects and check what is undone.
 */
using System.Linq;
using Assets;
using Assets.Core.Any;
using Assets.Core.Game.Battle;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Models.Battle;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Effects set on fighters of a battle scene during its countdown, when the model is still.</summary>
    public class EffectViewTests : GameTest
    {
        private BattleController _battle;
        private PlayerModel _target;
        private PlayerController _view;

        private void StartBattle()
        {
            Boot("[]");
            RunUntil(() => Scene == "menu");
            Manager.BattleManager.StartBattle();
            Host.Frame();
            _battle = Object.FindObjectOfType<BattleController>();
            _target = _battle.BattleModel.SecondTeam[0];
            _view = _battle.Players[_target];
        }

        /// <summary>
        /// Searching from the parent counts effect objects placed beside the view as well as those
        /// under it.
        /// </summary>
        private int Count<T>(string name) where T : Component => _view.transform.parent.GetComponentsInChildren<T>().Count(c => c.name == name);

        private Animator Animator => _view.CharacterController.Animator;

        [Fact]
        public void SimpleEffectKeepsItsBoolWhileAStackedCopyLastsAndStopsItsVisual()
        {
            StartBattle();
            var first = _target.SetEffect("stun", _target, 5);
            // Two stacked stuns give two Loop visuals. Ending one keeps Stun and one visual, and
            // ending the other clears Stun at once.
            var second = _target.SetEffect("stun", _target, 5);
            Host.Frame();
            Assert.True(Animator.GetBool("Stun"));
            Assert.Equal(2, Count<AutoDestruct>("Loop(Clone)"));

            first.Destroy();
            _target.Update(0.01f);
            Host.Frame();
            Assert.True(Animator.GetBool("Stun"));
            Assert.Equal(1, Count<AutoDestruct>("Loop(Clone)"));
            second.Destroy();
            Assert.False(Animator.GetBool("Stun"));
        }

        [Fact]
        public void TickEffectShowsAVisualOnEachTick()
        {
            StartBattle();
            // The first update ticks and a further 1 s update ticks again, giving two Tick
            // visuals.
            _target.SetEffect("bleeding", _battle.BattleModel.PlayerModel, 2.5f);
            Host.Frame();
            _target.Update(0.1f);
            _target.Update(1f);
            Assert.Equal(2, Count<AutoDestruct>("Tick(Clone)"));
        }

        [Fact]
        public void IceBlockPutsARockAtTheTargetAndTurnsExtra1OnAndOff()
        {
            StartBattle();
            var effect = _target.SetEffect("ice_block", _target, 5);
            // Extra1On is set along with the effect, before any frame. The rock needs a frame to
            // appear but goes with Destroy at once.
            Assert.True(Animator.GetBool("Extra1On"));
            Host.Frame();
            Assert.Equal(1, Count<IceRockController>("IceRock(Clone)"));

            effect.Destroy();
            Assert.Equal(0, Count<IceRockController>("IceRock(Clone)"));
            Assert.True(Animator.GetBool("Extra1Off"));
        }

        [Fact]
        public void InvisibilitySwapsTheMaterialsAndPutsThemBackAlsoWhenTwoOverlap()
        {
            StartBattle();
            var body = _view.CharacterController.BodyRenderers[0];
            var weapon = _view.CharacterController.WeaponRenderers[0];
            // Keeps the original materials to compare once both effects end.
            var materials = (body.sharedMaterial, weapon.sharedMaterial);
            var first = _target.SetEffect("invisibility", _target, 5);
            Host.Frame();
            // The second effect starts while the first already hides the fighter.
            var second = _target.SetEffect("invisibility", _target, 5);
            Host.Frame();
            Assert.Equal(("invisible", "invisible_weapon"), (body.sharedMaterial.name, weapon.sharedMaterial.name));

            first.Destroy();
            second.Destroy();
            Assert.Equal(materials, (body.sharedMaterial, weapon.sharedMaterial));
        }

        [Fact]
        public void PolymorphShowsTheMorphFighterInsteadAndCarriesAStunOver()
        {
            StartBattle();
            // A stun set before polymorph carries over to the morph's animator while the normal
            // character is hidden.
            _target.SetEffect("stun", _target, 5);
            var effect = _target.SetEffect("polymorph", _target, 5);
            Host.Frame();
            var morph = _view.GetCustomCharacterController();
            Assert.Equal("sheep(Clone)", morph.transform.parent.name);
            Assert.True(morph.Animator.GetBool("Stun"));
            Assert.False(_view.CharacterController.gameObject.activeSelf);

            effect.Destroy();
            Host.Frame();
            // morph is never reassigned, so this passes only through the overloaded ==, which
            // reports the destroyed morph as null.
            Assert.True(morph == null);
            Assert.True(_view.CharacterController.gameObject.activeSelf);
        }
    }
}
