/*
 * Damage action whose hits grow as the caster's health drops, applied to each living target
 * through the caster's AttackPlayer.
 */
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
  public class RevengeSkillAction : DamageSkillActionBase
  {
    protected override void DamageTargets()
    {
      CacheTargets.Clear();
      foreach (PlayerModel targetModel in Targets)
      {
        if (targetModel.IsDead)
          continue;

        // E.g. Damage 100, DamageModifer 2, health 25 of 100: 100 * (1 + 2 * 0.75) = 250; the int
        // cast drops any fraction.
        float damage = Damage * (1 + SkillView.DamageModifer * (1.0f - (float)this.PlayerModel.Health / this.PlayerModel.MaxHealth));
        this.PlayerModel.AttackPlayer(targetModel, (int) damage, this.AttackType);
        CacheTargets.Add(targetModel);
      }
    }
  }
}
