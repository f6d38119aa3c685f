/*
 * On destroy, damages the targets through DamageTargets, then puts the skill's configured effect
 * on each one for EffectDuration.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class ShieldBlastSkillAction : DamageSkillActionBase
  {
    public string EffectId { get; protected set; }

    public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
    {
      base.Init(id, manager, playerModel, skillView);

      EffectId = skillView.EffectId;
    }

    protected override void OnDestroy()
    {
      DamageTargets();

      foreach (PlayerModel target in Targets)
      {
        // Checked after the damage, so a target killed by the blast gets no effect.
        if (!target.IsDead)
        {
          target.SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
        }
      }
    }
  }
}
