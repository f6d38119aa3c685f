/*
 * Chooses every living ally when targets are gathered. On destroy, it removes each non-buff effect
 * from those still alive. Players who lost at least one effect are recorded in SpecialTargets and
 * CacheTargets.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class ClearSkillAction : SpecialTargetsSkillAction
    {
        protected override void OnDestroy()
        {
            CacheTargets.Clear();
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

                        // The Contains check means a player with several debuffs appears only once
                        // in SpecialTargets and CacheTargets.
                        if (!SpecialTargets.Contains(playerModel))
                        {
                            SpecialTargets.Add(playerModel);
                            CacheTargets.Add(playerModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CacheTargets mirrors the returned list here. OnDestroy later narrows it to the players
        /// actually cleansed.
        /// </summary>
        protected override List<PlayerModel> GetTargets()
        {
            List<PlayerModel> result = new List<PlayerModel>();
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in PlayerModel.SelfTeam)
            {
                if (!playerModel.IsDead)
                {
                    CacheTargets.Add(playerModel);
                    result.Add(playerModel);
                }
            }
            return result;
        }
    }
}
