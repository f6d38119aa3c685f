/*
 * Heals the target like its base class and also takes the same amount from the attacker while the
 * attacker is alive.
 */
namespace Assets.Core.Models.Battle.Effects
{
	public class ConvertDamageModEffect : ConvertDamageEffect
	{
		public override void GetDamagePlayer(int sourceAmount, int resultAmount, PlayerModel sourceModel)
		{
			if (TargetModel.IsDead)
				Destroy();
			else
			{
				TargetModel.ChangeHealth(sourceAmount);
				if(!sourceModel.IsDead)
				sourceModel.ChangeHealth(-sourceAmount);
			}
		}
	}
}
