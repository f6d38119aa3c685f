/*
 * Cleanse variant that destroys every non-buff effect on each living target. It then heals each of
 * them by the level heal, whether or not anything was removed.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class ClearMod2SkillAction : ClearSkillAction
    {
        /// <summary>
        /// Replaces ClearSkillAction's OnDestroy without calling it, so the cleanse runs only once.
        /// </summary>
        protected override void OnDestroy()
        {
            CacheTargets.Clear();
            int heal = SkillView.GetHeal(PlayerModel.Character.CurrentLevel);
            foreach (PlayerModel playerModel in Targets)
            {
                if (playerModel.IsDead)
                {
                    continue;
                }

                foreach (EffectModelBase effect in playerModel.Effects)
                {
                    if (!effect.IsBuff)
                    {
                        effect.Destroy();
                    }
                }

                playerModel.Heal(heal, PlayerModel);

                SpecialTargets.Add(playerModel);
                CacheTargets.Add(playerModel);
            }
        }
    }
}
