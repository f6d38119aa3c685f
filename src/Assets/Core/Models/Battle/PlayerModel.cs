/*
 * Holds one combatant's battle state (health, attack, effects, target and blockers) and passes
 * damage and heals through its effect list. Incoming and outgoing amounts go through each effect's
 * hook in list order. ChangeHealth then clamps health, raises OnHeal or OnGetDamage, and calls
 * CallDead when health reaches zero. Each player creates its own SkillModels and re-raises that
 * object's skill actions as OnCreateSkillAction. SetTeams must run before SetTarget or before any
 * skill that reads SelfTeam or OtherTeam. Update runs effect expiry, skill timers and the
 * `_canDisconect` countdown each frame.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Characters;
using Assets.Core.Models.Characters.Levels.Views;
using Assets.Core.Models.Characters.Views;
using Assets.Core.Models.Effects;
using Assets.Core.Models.Battle.SkillActions;
using Assets.Core.Models.Skills;
using Assets.Core.Models.Battle.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle
{
    public class PlayerModel
    {
        public Action<SkillActionBase> OnCreateSkillAction;
        public Action<EffectModelBase> OnCreateEffect;
        public Action<PlayerModel> OnDeath;
        public Action<int> OnGetDamage;
        public Action<int> OnHeal;
        public Action<PlayerModel> OnChangeTarget;
        public Action<PlayerModel> OnSwitchToAI;

        /// <summary>
        /// Action types this player is currently barred from. CheckBlockers is a plain Contains, so
        /// one entry is enough to block, and duplicate entries change nothing.
        /// </summary>
        public List<PlayerActionType> Blockers = new List<PlayerActionType>();

        /// <summary>
        /// One counter shared by every PlayerModel. Each constructor takes the current value as its
        /// Id and then increments it, so ids keep rising and nothing here resets them.
        /// </summary>
        public static int _id;

        /// <summary>
        /// Scratch list reused by Update. Finished effects are collected here and removed after the
        /// loop, not while Effects is being iterated.
        /// </summary>
        private readonly List<EffectModelBase> _effectsRemove;
        private readonly GameManager _manager;
        public readonly BattleModel BattleModel;

        /// <summary>
        /// Countdown used only while `_canDisconect` is true. It is reduced by the deltaTime passed
        /// to Update.
        /// </summary>
        private float _disconectTime;
        private bool _canDisconect;
        
        public PlayerModel(GameManager manager, BattleModel battleModel, Player user)
        {
            Id = _id++;

            _manager = manager;
            BattleModel = battleModel;
            // A player counts as a bot whenever it is not the very same object as manager.Player.
            IsBot = !ReferenceEquals(user, manager.Player);

            User = user;
            Character = User.CurrentCharacter;
            CharacterView = _manager.References.CharacterViews[Character.Id];

            Effects = new List<EffectModelBase>();
            _effectsRemove = new List<EffectModelBase>();

            SkillModels = new SkillModels(manager, this);
            // Passes SkillModels' skill actions out through this model's own event. Dispose
            // removes this subscription.
            SkillModels.OnCreateSkillAction += OnCreateSkill;

            var levelView = CharacterView.Levels[Character.CurrentLevel];

            MaxHealth = user.GetHealth(CharacterView.Id);
            Health = MaxHealth;
            Attack = user.GetAttack(CharacterView.Id);
            AttackSpeed = levelView.Speed;

            if (IsBot)
            {
                // Integer Random.Range excludes the upper bound, so it yields 0..99, and the test
                // passes for 5 of those 100 values.
                _canDisconect = UnityEngine.Random.Range(0, 100) < 5;
                if (_canDisconect)
                {
                    // Integer range 10..299, in the same units as the deltaTime given to Update.
                    _disconectTime = UnityEngine.Random.Range(10, 300);
                }
            }
        }

        public int Attack { get; private set; }
        public int Health { get; private set; }
        public int MaxHealth { get; private set; }
        public float AttackSpeed { get; private set; }

        public bool IsBot { get; private set; }
        public bool IsDead { get; private set; }
        public bool IsBusy { get; private set; }

        public PlayerModel CurrentTarget { get; private set; }
        public PlayerModel TeamLeader { get; set; }

        public List<PlayerModel> SelfTeam { get; private set; }
        public List<PlayerModel> OtherTeam { get; private set; }

        public CharacterModel Character { get; private set; }
        public CharacterView CharacterView { get; private set; }

        public SkillModels SkillModels { get; private set; }

        public List<EffectModelBase> Effects { get; private set; }
        public Player User { get; private set; }

        public bool IsAI { get; private set; }
        public int Id { get; set; }

        /// <summary>
        /// Starts from AttackSpeed and lets each effect rewrite the value in list order. For
        /// example, 2.0 passed through an effect that halves its input becomes 1.0, and the next
        /// effect sees 1.0.
        /// </summary>
        public float GetAttackCooldown()
        {
            float cooldown = AttackSpeed;
            for (int i = 0; i < Effects.Count; i++)
            {
                cooldown = Effects[i].ChangeDuration(cooldown);
            }
            return cooldown;
        }

        public bool CheckBlockers(PlayerActionType type)
        {
            return Blockers.Contains(type);
        }

        public void ActivateSkillAction(string skillId)
        {
            for (int i = 0; i < Effects.Count; i++)
            {
                Effects[i].ActivateSkillAction(skillId);
            }
        }

        /// <summary>
        /// Returns only the first effect with this id, or null when none matches.
        /// </summary>
        public EffectModelBase GetEffect(string id)
        {
            foreach (EffectModelBase effect in Effects)
            {
                if (effect.Id == id)
                {
                    return effect;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null without building anything when the player is dead or holds the
        /// SetDebuff/SetBuff blocker that matches the view type, so callers must accept null. Only
        /// the view types "debuff" and "buff" are checked against blockers.
        /// </summary>
        public EffectModelBase SetEffect(string id, PlayerModel sourceModel, float duration)
        {
            EffectView view = _manager.References.EffectViews[id];
            if (IsDead ||
                (CheckBlockers(PlayerActionType.SetDebuff) && view.Type == "debuff") ||
                (CheckBlockers(PlayerActionType.SetBuff) && view.Type == "buff"))
            {
                return null;
            }

            EffectModelBase effect = Factory.FactoryManager.Factory.Build<EffectModelBase>(id);
            effect.Init(id, _manager, sourceModel, this, duration);
            // The effect is initialised, played and announced through OnCreateEffect before it is
            // added to Effects, so listeners do not yet find it in the list.
            effect.Play();

            if (OnCreateEffect != null)
            {
                OnCreateEffect(effect);
            }

            Effects.Add(effect);

            return effect;
        }

        public bool ContainsEffect(string effectId)
        {
            for (int i = 0; i < Effects.Count; i++)
            {
                if (Effects[i].Id == effectId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A count can exceed one because SetEffect adds a new instance on every call, even for an
        /// id that is already present.
        /// </summary>
        public int CountEffect(string effectId)
        {
            int result = 0;
            for (int i = 0; i < Effects.Count; i++)
            {
                if (Effects[i].Id == effectId)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// The target must be non-null, and SelfTeam must already be set by SetTeams. The call does
        /// nothing when this player holds the ChangeTarget blocker, when the target holds
        /// SetTarget, or when the target is an ally. OnChangeTarget fires only when the target
        /// actually changes.
        /// </summary>
        public void SetTarget(PlayerModel target)
        {
            if (!CheckBlockers(PlayerActionType.ChangeTarget) &&
                !target.CheckBlockers(PlayerActionType.SetTarget) &&
                !SelfTeam.Contains(target))
            {
                CurrentTarget = target;

                if (OnChangeTarget != null)
                {
                    OnChangeTarget(CurrentTarget);
                }
            }
        }

        /// <summary>
        /// Ignores blockers and always raises OnChangeTarget with null.
        /// </summary>
        public void ClearTarget()
        {
            CurrentTarget = null;

            if (OnChangeTarget != null)
            {
                OnChangeTarget(CurrentTarget);
            }
        }

        public void SetBusy(bool busy)
        {
            IsBusy = busy;
        }

        private void OnCreateSkill(SkillActionBase skillAction)
        {
            if (OnCreateSkillAction != null)
            {
                OnCreateSkillAction(skillAction);
            }
        }

        /// <summary>
        /// Stores the given lists themselves, so later changes to them made elsewhere are visible
        /// here. Bots refresh their skill timing once the teams are known.
        /// </summary>
        public void SetTeams(List<PlayerModel> self, List<PlayerModel> other)
        {
            SelfTeam = self;
            OtherTeam = other;

            if (IsBot)
            {
                SkillModels.UpdateTimeBot();
            }
        }

        /// <summary>
        /// Attacker effects adjust the outgoing amount. target.Damage then applies the target's own
        /// rules and returns the health actually lost. Finally, the attacker's effects receive both
        /// the final and the original amounts. Example: amount 100, an attacker effect adds 20 to
        /// make 120, and a target at 50 health loses 50, so the AttackPlayer hooks get 50 and 100.
        /// </summary>
        public void AttackPlayer(PlayerModel target, int amount, AttackType type = AttackType.Spell)
        {
            int fullAttack = amount;
            for (int i = 0; i < Effects.Count; i++)
            {
                fullAttack = Effects[i].ChangeAttackPlayer(target, fullAttack, type);
            }

            fullAttack = target.Damage(fullAttack, this);

            for (int i = 0; i < Effects.Count; i++)
            {
                Effects[i].AttackPlayer(target, fullAttack, amount, type);
            }

            Debug.Log($"Class = {Character.Id} AttackerId = {Id}  Class = {target.Character.Id} targetId = {target.Id} Attack = {fullAttack}");
        }

        /// <summary>
        /// Returns 0, with no effect hooks run, when the player is dead or holds the GetDamage
        /// blocker. Otherwise it returns the health actually lost, which is capped by current
        /// health. Example: at 30 health, a 50 hit returns 30 and kills.
        /// </summary>
        public int Damage(int amount, PlayerModel sourceModel)
        {
            if (IsDead || CheckBlockers(PlayerActionType.GetDamage))
            {
                return 0;
            }

            int fullDamage = amount;

            for (int i = 0; i < Effects.Count; i++)
            {
                fullDamage = Effects[i].ChangeGetDamagePlayer(fullDamage, sourceModel);
            }

            // The amount is negated so that ChangeHealth subtracts it. The result is the clamped
            // loss.
            fullDamage = ChangeHealth(-fullDamage);

            for (int i = 0; i < Effects.Count; i++)
            {
                Effects[i].GetDamagePlayer(amount, fullDamage, sourceModel);
            }

            return fullDamage;
        }

        /// <summary>
        /// Clamps health to 0..MaxHealth and returns old minus new health: positive for damage,
        /// negative for healing, and 0 when nothing changed. Example: 90/100 with +30 becomes 100
        /// and returns -10, so OnHeal receives 10. CallDead runs whenever Health ends at 0, so
        /// Damage and Heal check IsDead first.
        /// </summary>
        public int ChangeHealth(int amount)
        {
            int oldHealth = Health;

            Health = Mathf.Clamp(oldHealth + amount, 0, MaxHealth);

            int result = oldHealth - Health;
            if (result != 0)
            {
                if (amount > 0)
                {
                    if (OnHeal != null)
                    {
                        OnHeal(-result);
                    }
                }
                else
                {
                    if (OnGetDamage != null)
                    {
                        OnGetDamage(result);
                    }
                }
            }

            Debug.Log($"Class = {Character.Id} playerId = {Id} Health = {Health}/{MaxHealth}");

            if (Health == 0)
            {
                CallDead();
            }

            return result;
        }

        /// <summary>
        /// Works like Damage. It returns early when the player is dead or holds the Heal blocker,
        /// and effects adjust the amount. HealPlayer hooks then receive the original amount and
        /// ChangeHealth's result, which for a heal is zero or negative. sourceModel is read for the
        /// log line, so it must not be null.
        /// </summary>
        public void Heal(int amount, PlayerModel sourceModel)
        {
            if (IsDead || CheckBlockers(PlayerActionType.Heal))
            {
                return;
            }

            int fullHeal = amount;
            for (int i = 0; i < Effects.Count; i++)
            {
                fullHeal = Effects[i].ChangeHealPlayer(fullHeal, sourceModel);
            }

            fullHeal = ChangeHealth(fullHeal);

            for (int i = 0; i < Effects.Count; i++)
            {
                Effects[i].HealPlayer(amount, fullHeal, sourceModel);
            }

            Debug.Log($"Class = {Character.Id} TargetId = {Id}  Class = {sourceModel.Character.Id} AttackerId = {sourceModel.Id} Heal = {fullHeal}");
        }

        /// <summary>
        /// Sets IsDead first, destroys and clears every effect, and only then raises OnDeath, so
        /// listeners see an empty Effects list.
        /// </summary>
        private void CallDead()
        {
            IsDead = true;
            Debug.Log($"Class = {Character.Id} playerId = {Id} DEAD");

            for (int i = 0; i < Effects.Count; i++)
            {
                Effects[i].Destroy();
            }
            Effects.Clear();

            if (OnDeath != null)
            {
                OnDeath(this);
            }
        }

        public void AddAttackBonus()
        {
            // Adds 10 percent and truncates. For example, 100 becomes 110, but 9 stays 9 because
            // 9.9 truncates to 9.
            Attack = (int)(Attack * 1.1f);
        }

        /// <summary>
        /// Adds 10 percent of MaxHealth, truncated, to both MaxHealth and Health. Health therefore
        /// stays within MaxHealth and the missing amount is unchanged, e.g. 80/200 becomes 100/220.
        /// </summary>
        public void AddDefenceBonus()
        {
            int add = (int)(MaxHealth * 0.1f);
            MaxHealth += add;
            Health += add;
        }

        public void Update(float deltaTime)
        {
            // Dead players skip everything, including skill timers and the AI countdown.
            if (IsDead)
            {
                return;
            }

            for (int i = 0; i < Effects.Count; i++)
            {
                EffectModelBase effect = Effects[i];
                effect.Update(deltaTime);

                if (!effect.IsPlaying)
                {
                    _effectsRemove.Add(effect);
                }
            }

            if(_effectsRemove.Count > 0)
            {
                for (int i = 0; i < _effectsRemove.Count; i++)
                {
                    Effects.Remove(_effectsRemove[i]);
                }
                _effectsRemove.Clear();
            }

            // Skills update only after expired effects have been pruned.
            SkillModels.Update(deltaTime);

            if (_canDisconect)
            {
                _disconectTime -= deltaTime;
                if(_disconectTime < 0f)
                {
                    // `_canDisconect` is cleared before SwitchToAI is called, so OnSwitchToAI
                    // fires at most once per player.
                    _canDisconect = false;
                    SwitchToAI();
                }
            }
        }

        private void SwitchToAI()
        {
            IsAI = true;
            if(OnSwitchToAI != null)
            {
                OnSwitchToAI(this);
            }
        }

        /// <summary>
        /// After Dispose, Effects is null, so Update and the damage, heal and effect methods must
        /// not be called on this model again.
        /// </summary>
        public void Dispose()
        {
            SkillModels.OnCreateSkillAction -= OnCreateSkill;
            SkillModels.Dispose();
            Effects.Clear();
            Effects = null;
        }
    }
}
