/*
 * Heal that also heals the same target a second time when a roll of 0..99 is below
 * SkillView.Chance.
 */
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class HealModSkillAction : HealSkillAction
    {
        protected override void OnHeal(int index)
        {
            base.OnHeal(index);

            if (Random.Range(0, 100) < SkillView.Chance)
            {
                Targets[index].Heal(Heal, PlayerModel);
            }
        }
    }
}
