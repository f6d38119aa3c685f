/*
 * On destroy, makes each living target target the caster and gives it the configured effect for
 * EffectDuration. The targets come from the base GetTargets, which returns the caster's current
 * target.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class TauntSkillAction : SkillActionBase
  {
    public string EffectId { get; protected set; }

    public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
    {
      base.Init(id, manager, playerModel, skillView);

      EffectId = skillView.EffectId;
    }

    protected override void OnDestroy()
    {
      // CacheTargets ends up listing exactly the players who were taunted.
      CacheTargets.Clear();

      foreach (PlayerModel target in Targets)
      {
        if (target.IsDead)
          continue;
        
        CacheTargets.Add(target);
        target.SetTarget(PlayerModel);
        target.SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
      }
    }
  }
}
