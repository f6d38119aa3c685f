/*
 * Skill action base that adds a public player list, SpecialTargets, which starts empty.
 */
using System.Collections.Generic;

namespace Assets.Core.Models.Battle.SkillActions
{
  public abstract class SpecialTargetsSkillAction : SkillActionBase
  {
    public List<PlayerModel> SpecialTargets = new List<PlayerModel>();
  }
}
