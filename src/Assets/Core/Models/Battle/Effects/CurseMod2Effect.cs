/*
 * Behaves as CurseModEffect; its heal hook also returns zero.
 */
namespace Assets.Core.Models.Battle.Effects
{
	public class CurseMod2Effect : CurseModEffect
	{
		public override int ChangeHealPlayer(int resultAmount, PlayerModel sourceModel)
		{
			return 0;
		}
	}
}
