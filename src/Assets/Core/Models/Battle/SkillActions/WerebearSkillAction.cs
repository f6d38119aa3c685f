/*
 * IceBlock variant whose cast only frees the caster, and whose destroy and cancel just destroy
 * Effect when it is set, without running the base versions.
 */
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class WerebearSkillAction : IceBlockSkillAction
  {
    protected override void OnCastSkill()
    {
      PlayerModel.SetBusy(false);
    }

    protected override void OnDestroy()
    {
      if (Effect != null)
      {
        Effect.Destroy();
      }
    }
    protected override void OnCancel()
    {
      if (Effect != null)
      {
        Effect.Destroy();
      }
    }
  }
}
