/*
 * Taunt variant that targets every living player of the caster's opposing team instead of the
 * current target; the taunt itself still lands in the inherited OnDestroy.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class TauntModSkillAction : TauntSkillAction
  {
    protected override List<PlayerModel> GetTargets()
    {
      List<PlayerModel> targets = new List<PlayerModel>();
      CacheTargets.Clear();

      foreach (PlayerModel playerModel in PlayerModel.OtherTeam)
      {
        if (!playerModel.IsDead)
        {
          CacheTargets.Add(playerModel);
          targets.Add(playerModel);
        }
      }

      return targets;
    }
  }
}
