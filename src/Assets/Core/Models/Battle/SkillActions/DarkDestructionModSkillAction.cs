/*
 * IceLance behaviour aimed at every living enemy, so each enemy takes the damage, multiplied when
 * it carries EffectId.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class DarkDestructionModSkillAction : IceLanceSkillAction
    {
        protected override List<PlayerModel> GetTargets()
        {
            List<PlayerModel> result = new List<PlayerModel>();
            CacheTargets.Clear();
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
