/*
 * A timed debuff that scales every heal the target receives by the description's heal modifier,
 * truncating the result to int, and ends when its duration runs out.
 */
namespace Assets.Core.Models.Battle.Effects
{
	public class CurseEffect : EffectModelBase
	{
		private float _healModifer;
		private float _counter;

		public override void Init(string id, Manager.GameManager manager, PlayerModel sourceModel, PlayerModel targetModel, float duration)
		{
			base.Init(id, manager, sourceModel, targetModel, duration);
			_healModifer = EffectView.HealModifer;
			_counter = Duration;
		}

		public override int ChangeHealPlayer(int resultAmount, PlayerModel sourceModel)
		{
			return (int)(resultAmount * _healModifer);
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
