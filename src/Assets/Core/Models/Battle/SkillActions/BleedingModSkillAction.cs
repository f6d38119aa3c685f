/*
 * Reuses PolimorphSkillAction's effect application but aims it at every living member of the
 * opposing team, with CacheTargets kept equal to the returned list.
 */
using System.Collections.Generic;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class BleedingModSkillAction : PolimorphSkillAction
    {
        protected override List<PlayerModel> GetTargets()
        {
            List<PlayerModel> result = new List<PlayerModel>();
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in PlayerModel.OtherTeam)
            {
                if (!playerModel.IsDead)
                {
                    result.Add(playerModel);
                    CacheTargets.Add(playerModel);
                }
            }
            return result;
        }
    }
}
