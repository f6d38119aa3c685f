using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.Skills.UseRequirement
{
    /// <summary>
    /// Whether a fighter may use a skill now: never while it has the UseSkill blocker.
    /// </summary>
    public class SkillRequirementBase
    {
        protected string SkillActionId;
        protected GameManager Manager;
        protected PlayerModel PlayerModel;
        protected SkillView SkillView;

        public void Init(string skillActionId, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            SkillActionId = skillActionId;
            Manager = manager;
            PlayerModel = playerModel;
            SkillView = skillView;
        }

        public virtual bool Check()
        {
            return !PlayerModel.CheckBlockers(PlayerActionType.UseSkill);
        }
    }
}
