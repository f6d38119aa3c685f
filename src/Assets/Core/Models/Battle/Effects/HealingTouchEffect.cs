/*
 * Heals the target at a fixed interval until the duration ends, with the heal amount fixed at Init
 * from the source's character level.
 */
namespace Assets.Core.Models.Battle.Effects
{
    public class HealingTouchEffect : EffectModelBase
    {
        private float _counter;
        private float _interval;

        private int _heal;

        public override void Init(string id, Manager.GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
        {
            base.Init(id, manager, sourceModel, targetModel, duration);
            _heal = EffectView.GetHeal(SourceModel.Character.CurrentLevel);
            _counter = Duration;
            // A zero interval makes the first heal land on the first update.
            _interval = 0;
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

                // Unlike bleeding, OnTick fires before the health change and no blocker is
                // checked; a dead target ends the effect.
                if (OnTick != null)
                    OnTick();

                TargetModel.ChangeHealth(_heal);
                _interval = EffectView.Interval;
            }

            if (_counter <= 0)
            {
                Destroy();
            }
        }
    }
}
