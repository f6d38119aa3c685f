/*
 * Ties a fighter's model to its view. Init subscribes to the model's damage, heal and death
 * events, which drive animator triggers and a death bool, and Dispose unsubscribes them. While a
 * custom player is added, the fighter's own character object is hidden: triggers go to the custom
 * player's animator, and bools are set on both. Material swaps save the original shared materials
 * on the first swap so ResetMaterials can restore them.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Manager;
using Assets.Core.Models.Battle;
using UnityEngine;

namespace Assets.Core.Game.Battle.Players
{
    /// <summary>
    /// A fighter's view: its animator follows the model's hits, heals and death. A custom player
    /// (a morph) takes the fighter's place while it is added.
    /// </summary>
    public class PlayerController : ControllerBase
    {
        #region Properties

        public CustomCharacterController CharacterController;

        public PlayerModel PlayerModel { get; private set; }

        #endregion

        #region Fields

        private GameManager _manager;
        private BattleController _battleController;
        /// <summary>
        /// Set by AddCustomPlayer and cleared only by RemoveCustomPlayer with the same instance.
        /// </summary>
        private PlayerController _customPlayer;
        /// <summary>
        /// Null means no swap is active; otherwise it holds the body materials from before the
        /// first swap.
        /// </summary>
        private List<Material> _bodyMaterials;
        private List<Material> _weaponMaterials;

        #endregion

        #region Methods

        public void Init(GameManager manager, BattleController battleController, PlayerModel playerModel)
        {
            _manager = manager;
            _battleController = battleController;
            PlayerModel = playerModel;
            PlayerModel.OnGetDamage += OnGetDamage;
            PlayerModel.OnHeal += OnHeal;
            PlayerModel.OnDeath += OnDeath;
        }

        private void OnGetDamage(int amount)
        {
            // The trigger goes only to the model being shown, so a hit during a morph plays on the
            // custom player.
            GetCustomCharacterController().Animator.SetTrigger("Hit");
        }

        private void OnHeal(int amount)
        {
            GetCustomCharacterController().Animator.SetTrigger("Heal");
        }

        private void OnDeath(PlayerModel playerModel)
        {
            // Death is a bool, not a trigger, and reaches both models through AnimatorSetBool. The
            // fighter's own model therefore still shows death once the custom player is removed.
            AnimatorSetBool("Death", true);
        }

        public CustomCharacterController GetCustomCharacterController()
        {
            return _customPlayer != null ? _customPlayer.CharacterController : CharacterController;
        }

        public void AnimatorSetBool(string name, bool value)
        {
            CharacterController.Animator.SetBool(name, value);
            if (_customPlayer != null)
            {
                // This call recurses: the custom player sets its own animator and, if it has a
                // custom player, that one's as well.
                _customPlayer.AnimatorSetBool(name, value);
            }
        }

        public void SetMorfMaterials(Material material, Material weaponMaterial)
        {
            // The fighter's own materials are kept once, so an overlapping effect doesn't save the swapped ones.
            if (_bodyMaterials == null)
            {
                _bodyMaterials = CharacterController.BodyRenderers.Select(r => r.sharedMaterial).ToList();
                _weaponMaterials = CharacterController.WeaponRenderers.Select(r => r.sharedMaterial).ToList();
            }
            CharacterController.BodyRenderers.ForEach(r => r.sharedMaterial = material);
            CharacterController.WeaponRenderers.ForEach(r => r.sharedMaterial = weaponMaterial);
        }

        public void ResetMaterials()
        {
            if (_bodyMaterials == null)
            {
                return;
            }
            // Restoring goes by index, so the renderer lists must still hold the same renderers,
            // in the same order, as at the first swap.
            for (int i = 0; i < _bodyMaterials.Count; i++)
            {
                CharacterController.BodyRenderers[i].sharedMaterial = _bodyMaterials[i];
            }
            for (int i = 0; i < _weaponMaterials.Count; i++)
            {
                CharacterController.WeaponRenderers[i].sharedMaterial = _weaponMaterials[i];
            }
            // Only _bodyMaterials is tested, so clearing it alone makes the next swap save both
            // lists anew.
            _bodyMaterials = null;
        }

        public void AddCustomPlayer(PlayerController customPlayer)
        {
            _customPlayer = customPlayer;
            // The own model is hidden rather than destroyed, so RemoveCustomPlayer can show it
            // again. A second add replaces the first without re-showing anything.
            CharacterController.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the custom player that was added is removed; any other, null too, is ignored.
        /// </summary>
        public void RemoveCustomPlayer(PlayerController customPlayer)
        {
            if (customPlayer == null || customPlayer != _customPlayer)
            {
                return;
            }
            _customPlayer = null;
            CharacterController.gameObject.SetActive(true);
        }

        public override void Dispose()
        {
            // Guards a controller disposed before Init, whose model is still null.
            if (PlayerModel != null)
            {
                PlayerModel.OnGetDamage -= OnGetDamage;
                PlayerModel.OnHeal -= OnHeal;
                PlayerModel.OnDeath -= OnDeath;
            }
            Destroy(CachedGo);
        }

        #endregion
    }
}
