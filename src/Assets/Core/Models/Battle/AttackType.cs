/*
 * Two kinds of attack: a spell or an auto attack.
 */
namespace Assets.Core.Models.Battle
{
    public enum AttackType
    {
        Spell,
        AutoAttack
    }
}
