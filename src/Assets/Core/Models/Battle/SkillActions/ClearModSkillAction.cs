/*
 * Cleanse that heals only the living targets that actually lost at least one non-buff effect. Only
 * those players are added to SpecialTargets and CacheTargets.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class ClearModSkillAction : ClearSkillAction
    {
        protected override void OnDestroy()
        {
            int heal = SkillView.GetHeal(PlayerModel.Character.CurrentLevel);
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                if (playerModel.IsDead)
                {
                    continue;
                }

                // Example: a target with one debuff and two buffs loses the debuff and is healed,
                // while a target with only buffs gets nothing.
                bool destroyed = false;

                foreach (EffectModelBase effect in playerModel.Effects)
                {
                    if (!effect.IsBuff)
                    {
                        effect.Destroy();
                        destroyed = true;
                    }
                }

                if (destroyed)
                {
                    playerModel.Heal(heal, PlayerModel);

                    SpecialTargets.Add(playerModel);
                    CacheTargets.Add(playerModel);
                }
            }
        }
    }
}
