/*
 * A timed buff that scales the healing the target receives and the damage it takes by the two
 * modifiers from the effect's description, then removes itself when the duration runs out.
 */
namespace Assets.Core.Models.Battle.Effects
{
    public class BlessEffect : EffectModelBase
    {
        private float _defenceModifer;
        private float _healModifer;

        private float _counter;
		
        public override void Init(string id, Manager.GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
        {
            base.Init(id, manager, sourceModel, targetModel, duration);

            _healModifer = EffectView.HealModifer;
            _defenceModifer = EffectView.DefenceModifer;

            _counter = Duration;
        }
		
        public override int ChangeHealPlayer(int resultAmount, PlayerModel sourceModel)
        {
            // The int cast truncates toward zero: with a modifier of 0.5, a heal of 25 becomes 12.
            resultAmount = (int) (resultAmount * _healModifer);
			
            return resultAmount;
        }
		
        public override int ChangeGetDamagePlayer(int resultAmount, PlayerModel sourceModel)
        {
            // Incoming damage is scaled the same way, so a modifier below 1 reduces it.
            resultAmount = (int) (resultAmount * _defenceModifer);
			
            return resultAmount;
        }
		
        protected override void OnUpdate(float delta)
        {
            _counter -= delta;

            if (_counter <= 0)
            {
                Destroy();
            }
        }
    }
}
