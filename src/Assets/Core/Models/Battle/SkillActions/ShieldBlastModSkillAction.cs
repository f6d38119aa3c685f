/*
 * Shield blast variant: on destroy the targets are damaged first, then each one still alive gets
 * either a stun or the configured effect for EffectDuration.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class ShieldBlastModSkillAction : DamageSkillActionBase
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
        if (!target.IsDead)
        {
          // Chance acts as a percentage: Chance 30 stuns on rolls 0 to 29 out of 0 to 99.
          string effectId = UnityEngine.Random.Range(0, 100) < SkillView.Chance
            ? "stun"
            : EffectId;
          target.SetEffect(effectId, PlayerModel, SkillView.EffectDuration);
        }
      }
    }
  }
}
