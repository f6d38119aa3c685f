/*
 * Hits every living enemy once, then gives the skill's effect to each target that survived.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class IceWaveSkillAction : DamageSkillActionBase
    {
        /// <summary>
        /// Replaces the base OnDestroy without calling it, because that would run DamageTargets a
        /// second time.
        /// </summary>
        protected override void OnDestroy()
        {
            DamageTargets();
            foreach (PlayerModel playerModel in Targets)
            {
                // Checking IsDead after the damage keeps the effect off players this wave killed.
                if (!playerModel.IsDead)
                {
                    playerModel.SetEffect(SkillView.EffectId, PlayerModel, SkillView.EffectDuration);
                }
            }
        }

        protected override List<PlayerModel> GetTargets()
        {
            CacheTargets.Clear();
            List<PlayerModel> result = new List<PlayerModel>();
            foreach (PlayerModel playerModel in PlayerModel.OtherTeam)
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
