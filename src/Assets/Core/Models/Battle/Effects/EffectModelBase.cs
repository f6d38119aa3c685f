using System;
using Assets.Core.Manager;
using Assets.Core.Models.Effects;

namespace Assets.Core.Models.Battle.Effects
{
    /// <summary>
    /// Base for timed effects; the Change hooks return the amount unchanged and the other hooks do
    /// nothing unless overridden.
    /// </summary>
    public class EffectModelBase
    {
        // Событие срабатывания хода
        public Action OnTick;

        // Событие уничтожения эффекта
        public Action OnDestroyEffect;

        /// <summary>
        /// Идентификатор
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Менежер игровой сцены
        /// </summary>
        public GameManager Manager;

        /// <summary>
        /// Модель игрока, который использовал навык
        /// </summary>
        public PlayerModel SourceModel;

        /// <summary>
        /// Модель игрока, на которого действует навык
        /// </summary>
        public PlayerModel TargetModel;

        /// <summary>
        /// Флаг проигрывания
        /// </summary>
        public bool IsPlaying { get; private set; }

        public bool IsBuff { get; private set; }

        /// <summary>
        /// Описание эффекта
        /// </summary>
        public EffectView EffectView;

        /// <summary>
        /// время жизни эффекта
        /// </summary>
        public float Duration { get; private set; }

        protected AttackType _type;

        public virtual void Init(string id, GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
        {
            Id = id;

            Manager = manager;

            SourceModel = sourceModel;
            TargetModel = targetModel;

            // Id must be a key in EffectViews.
            EffectView = Manager.References.EffectViews[Id];

            // Only the exact type string "buff" marks a buff.
            IsBuff = EffectView.Type == "buff";

            // Stored as given; ChangeDuration is not applied here.
            Duration = duration;
        }

        /// <summary>
        /// Repeated calls do nothing, so OnPlay runs at most once.
        /// </summary>
        public void Play()
        {
            if (IsPlaying)
                return;

            IsPlaying = true;

            OnPlay();
        }

        protected virtual void OnPlay()
        {
        }

        /// <summary>
        /// Before Play and after Destroy the effect ignores updates.
        /// </summary>
        public void Update(float delta)
        {
            if (IsPlaying)
                OnUpdate(delta);
        }

        protected virtual void OnUpdate(float delta)
        {
        }

        /// <summary>
        /// An effect never played is never destroyed here and never raises OnDestroyEffect.
        /// </summary>
        public void Destroy()
        {
            if (!IsPlaying)
                return;

            IsPlaying = false;

            OnDestroy();

            // Raised after OnDestroy, so subclass cleanup is done before listeners react.
            if (OnDestroyEffect != null)
                OnDestroyEffect();
        }

        /// <summary>
        /// Overrides must call base to keep OnTick cleared after destruction.
        /// </summary>
        protected virtual void OnDestroy()
        {
            OnTick = null;
        }

        public virtual void ActivateSkillAction(string skillId)
        {
        }

        public virtual void AttackPlayer(PlayerModel target, int resultAmount, int sourceAmount, AttackType type)
        {
        }

        /// <summary>
        /// Пересчитывает урон, с учетом всех эффектов и баффов
        /// </summary>
        public virtual int ChangeGetDamagePlayer(int resultAmount, PlayerModel sourceModel)
        {
            return resultAmount;
        }

        public virtual void GetDamagePlayer(int sourceAmount, int resultAmount, PlayerModel sourceModel)
        {
        }

        /// <summary>
        /// Пересчитывает хил, с учетом всех эффектов и баффов
        /// </summary>
        public virtual int ChangeHealPlayer(int resultAmount, PlayerModel sourceModel)
        {
            return resultAmount;
        }

        public virtual void HealPlayer(int sourceAmount, int resultAmount, PlayerModel sourceModel)
        {
        }

        public virtual int ChangeAttackPlayer(PlayerModel target, int resultAmount, AttackType type)
        {
            return resultAmount;
        }
        
        /// <summary>
        /// Пересчитывает время жизни эффекта, с учетом всех эффектов и баффов
        /// </summary>
        public virtual float ChangeDuration(float resultAmount)
        {
            return resultAmount;
        }
    }
}
