/*
 * Deals damage to the target at a fixed interval until its duration runs out, with the per-tick
 * damage taken once from the source's character level.
 */
namespace Assets.Core.Models.Battle.Effects
{
    public class BleedingEffect : EffectModelBase
    {
        private float _counter;
        private float _interval;
        
        public int Damage { get; protected set; }

        public override void Init(string id, Manager.GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
        {
            base.Init(id, manager, sourceModel, targetModel, duration);
            
            Damage = EffectView.GetDamage(SourceModel.Character.CurrentLevel);

            // A zero interval makes the first tick happen on the first update; for example,
            // duration 3, interval 1 and 0.5 s frames tick at 0.5, 1.5 and 2.5 s, then end at 3 s.
            _interval = 0;
            _counter = Duration;
        }
		
        protected override void OnUpdate(float delta)
        {
            _counter -= delta;

            _interval -= delta;

            if (_interval <= 0)
            {
                if (TargetModel.IsDead)
                {
                    Destroy();
                    return;
                }
                
                // A blocked tick deals no damage and fires no OnTick, but the interval still
                // restarts.
                if (!TargetModel.CheckBlockers(PlayerActionType.GetDamage))
                {
                    TargetModel.ChangeHealth(-Damage);

                    if (OnTick != null)
                        OnTick();
                }

                _interval = EffectView.Interval;
            }

            if (_counter <= 0)
            {
                Destroy();
            }
        }
    }
}
