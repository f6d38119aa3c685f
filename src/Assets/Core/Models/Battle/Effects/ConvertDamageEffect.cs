/*
 * For its duration, reduces the damage the target takes to zero through the change hook and
 * instead heals the target by the sourceAmount passed to GetDamagePlayer.
 */
namespace Assets.Core.Models.Battle.Effects
{
	public class ConvertDamageEffect : EffectModelBase
	{
		private float _counter;

		public override void Init(string id, Manager.GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
		{
			base.Init(id, manager, sourceModel, targetModel, duration);
			_counter = Duration;
		}

		public override int ChangeGetDamagePlayer(int resultAmount, PlayerModel sourceModel)
		{
			return 0;
		}

		public override void GetDamagePlayer(int sourceAmount, int resultAmount, PlayerModel sourceModel)
		{
			// Once the target has died, the effect ends instead of healing.
			if (TargetModel.IsDead)
				Destroy();
			else
				TargetModel.ChangeHealth(sourceAmount);
		}

		protected override void OnUpdate(float delta)
		{
			_counter -= delta;
			if (_counter <= 0)
				Destroy();
		}
	}
}
