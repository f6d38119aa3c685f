namespace Assets.Core.Models.Battle
{
    /// <summary>
    /// What a blocker on a fighter forbids: taking a debuff or buff, changing its own target, being
    /// targeted, taking damage or heals, taking invisibility, using skills.
    /// </summary>
    public enum PlayerActionType
    {
        SetDebuff,
        SetBuff,
        ChangeTarget,
        SetTarget,
        GetDamage,
        Heal,
        Invisibility,
        UseSkill
    }
}
