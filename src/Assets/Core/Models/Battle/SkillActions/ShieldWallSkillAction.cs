/*
 * Self-only action that puts the configured effect on its caster for EffectDuration as soon as it
 * plays, instead of waiting for destroy.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class ShieldWallSkillAction : SkillActionBase
  {
    public string EffectId { get; protected set; }

    public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
    {
      base.Init(id, manager, playerModel, skillView);

      EffectId = skillView.EffectId;
    }

    protected override List<PlayerModel> GetTargets()
    {
      CacheTargets.Clear();
      CacheTargets.Add(PlayerModel);

      return new List<PlayerModel>(){PlayerModel};
    }

    protected override void OnPlay()
    {
      // Rebuilt here so CacheTargets lists only the players who actually received the effect.
      CacheTargets.Clear();

      foreach (PlayerModel target in Targets)
      {
        if (target.IsDead)
          continue;

        CacheTargets.Add(target);
        target.SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
      }
    }
  }
}
