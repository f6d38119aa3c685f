/*
 * Skill action aimed only at its caster. When the action is destroyed, it clears every skill
 * cooldown of that caster, unless the caster has died by then, and records the caster in
 * CacheTargets.
 */
using System.Collections.Generic;
using Assets.Core.Factory;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class ResetSkillAction : SkillActionBase
  {
    protected override List<PlayerModel> GetTargets()
    {
      return new List<PlayerModel>() {PlayerModel};
    }

    protected override void OnDestroy()
    {
      CacheTargets.Clear();

      foreach (PlayerModel playerModel in Targets)
      {
        if (playerModel.IsDead)
          continue;
        
        CacheTargets.Add(playerModel);
        playerModel.SkillModels.ResetCooldown();
      }
      base.OnDestroy();
    }
  }
}
