namespace Assets.Core.Models.Battle.Skills.UseRequirement
{
    /// <summary>
    /// For skills aimed at the fighter's target: it needs a living one.
    /// </summary>
    public class TargetRequirement : SkillRequirementBase
    {
        public override bool Check()
        {
            return base.Check() && PlayerModel.CurrentTarget != null && !PlayerModel.CurrentTarget.IsDead;
        }
    }
}
