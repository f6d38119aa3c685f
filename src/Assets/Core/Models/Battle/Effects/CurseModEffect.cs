/*
 * For its duration, cancels heals the target receives by returning zero from the change hook, and
 * HealPlayer instead damages the target by sourceAmount.
 */
namespace Assets.Core.Models.Battle.Effects
{
	public class CurseModEffect : EffectModelBase
	{
		private float _counter;

		public override void Init(string id, Manager.GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
		{
			base.Init(id, manager, sourceModel, targetModel, duration);
			_counter = Duration;
		}

		public override int ChangeHealPlayer(int resultAmount, PlayerModel sourceModel)
		{
			return 0;
		}

		public override void HealPlayer(int sourceAmount, int resultAmount, PlayerModel sourceModel)
		{
			// A dead target ends the effect rather than taking more damage.
			if (TargetModel.IsDead)
				Destroy();
			else
				TargetModel.ChangeHealth(-sourceAmount);
		}

		protected override void OnUpdate(float delta)
		{
			_counter -= delta;
			if (_counter <= 0)
				Destroy();
		}
	}
}
