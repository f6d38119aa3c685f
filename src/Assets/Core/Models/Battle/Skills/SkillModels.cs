/*
 * Builds one SkillModel per id in the character view's skills, plus one for its auto attack, each
 * given only the skill modifers whose SkillId matches its id. Every skill's created actions are
 * passed on through OnCreateSkillAction, so a listener needs to subscribe just here. Each Update
 * runs in a fixed order: cooldowns tick, then the target is checked, then the auto attack fires,
 * then the bot pick. Dispose unhooks every skill before disposing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.SkillActions;
using UnityEngine;

namespace Assets.Core.Models.Battle.Skills
{
    /// <summary>
    /// A fighter's skills and its auto attack. Each update it counts the cooldowns down, keeps a
    /// valid target, auto attacks when ready, and lets a bot, or a fighter switched to AI, use a
    /// ready skill when its delay runs out.
    /// </summary>
    public class SkillModels
    {
        private const float BotDelayMin = 1f;
        private const float BotDelayMax = 4f;

        public Action<SkillActionBase> OnCreateSkillAction;

        private readonly PlayerModel _playerModel;
        /// <summary>
        /// Starts at 0, so a bot's first Update already tries a skill unless UpdateTimeBot ran
        /// before.
        /// </summary>
        private float _botTime;

        public Dictionary<string, SkillModel> Skills { get; private set; }
        public SkillModel CurrentAutoAttack { get; private set; }

        public SkillModels(GameManager manager, PlayerModel playerModel)
        {
            _playerModel = playerModel;
            var modifers = playerModel.Character.Modifers.Select(id => manager.References.SkillModiferViews[id]).ToList();
            Func<string, SkillModel> create = id => new SkillModel(id, manager, playerModel, modifers.Where(m => m.SkillId == id).ToList());
            // ToDictionary throws on a duplicate skill id in the character view.
            Skills = playerModel.CharacterView.Skills.ToDictionary(id => id, create);
            // Built by the same factory but kept out of Skills, so ResetCooldown(string) and the
            // bot pick never reach it.
            CurrentAutoAttack = create(playerModel.CharacterView.AutoAttack);
            foreach (var skill in All())
                skill.OnCreateSkillAction += OnCreateSkill;
        }

        private IEnumerable<SkillModel> All()
        {
            return Skills.Values.Concat(new[] { CurrentAutoAttack });
        }

        private void OnCreateSkill(SkillActionBase skillAction)
        {
            if (OnCreateSkillAction != null)
                OnCreateSkillAction(skillAction);
        }

        public void SetCooldown(float percent)
        {
            foreach (var skill in All())
                skill.SetCooldown(percent);
        }

        public void ResetCooldown()
        {
            foreach (var skill in All())
                skill.ResetCooldown();
        }

        public void ResetCooldown(string skillId)
        {
            // Only ids in Skills work; the auto attack's id or an unknown one throws
            // KeyNotFoundException.
            Skills[skillId].ResetCooldown();
        }

        public void UpdateTimeBot()
        {
            // The float Range gives a pause from 1 to 4 seconds.
            _botTime = UnityEngine.Random.Range(BotDelayMin, BotDelayMax);
        }

        public void Update(float deltaTime)
        {
            foreach (var skill in All())
                skill.Update(deltaTime);

            // Runs after the cooldowns tick and before the auto attack, so CheckUse sees this
            // frame's target.
            UpdateTarget();

            if (CurrentAutoAttack.CurrentCooldown == 0 && CurrentAutoAttack.CheckUse())
            {
                CurrentAutoAttack.Activate();
                // The auto attack's pace is the fighter's attack speed, as effects change it.
                CurrentAutoAttack.SetCooldown(_playerModel.GetAttackCooldown() / CurrentAutoAttack.Cooldown);
            }

            if (_playerModel.IsBot || _playerModel.IsAI)
            {
                _botTime -= deltaTime;
                if (_botTime <= 0)
                {
                    // The auto attack is never picked here; each ready skill is equally likely, as
                    // the int Range leaves out Count.
                    var ready = Skills.Values.Where(s => s.CurrentCooldown == 0 && s.IsUnlocked() && s.CheckUse()).ToList();
                    if (ready.Count > 0)
                        ready[UnityEngine.Random.Range(0, ready.Count)].Activate();
                    // The delay restarts even when no skill was ready.
                    UpdateTimeBot();
                }
            }
        }

        /// <summary>
        /// A target that is missing, dead or may not be targeted is dropped for the team leader's,
        /// else for a random living enemy; SetTarget may refuse both.
        /// </summary>
        private void UpdateTarget()
        {
            if (IsValid(_playerModel.CurrentTarget))
                return;

            if (_playerModel.CurrentTarget != null)
                _playerModel.ClearTarget();

            var leader = _playerModel.TeamLeader;
            // Skipping the fighter itself stops a leader from copying its own dropped target.
            if (leader != null && leader != _playerModel && IsValid(leader.CurrentTarget))
            {
                _playerModel.SetTarget(leader.CurrentTarget);
                return;
            }

            var enemies = _playerModel.OtherTeam.Where(IsValid).ToList();
            // With no valid enemy the fighter is left without a target.
            if (enemies.Count > 0)
                _playerModel.SetTarget(enemies[UnityEngine.Random.Range(0, enemies.Count)]);
        }

        private static bool IsValid(PlayerModel target)
        {
            return target != null && !target.IsDead && !target.CheckBlockers(PlayerActionType.SetTarget);
        }

        public void Dispose()
        {
            foreach (var skill in All())
            {
                skill.OnCreateSkillAction -= OnCreateSkill;
                skill.Dispose();
            }
            // Outside listeners are dropped too, so nothing is raised after disposal.
            OnCreateSkillAction = null;
        }
    }
}
