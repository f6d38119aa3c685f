/*
 * Targets the owner plus one random living ally other than the owner, or only the owner when no
 * such ally exists.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class ResetModSkillAction : ResetSkillAction
    {
        protected override List<PlayerModel> GetTargets()
        {
            // ToList makes a copy, so the removals below leave SelfTeam untouched.
            List<PlayerModel> team = PlayerModel.SelfTeam.ToList();
            team.Remove(PlayerModel);
            
            CacheTargets.Clear();
            foreach(PlayerModel playerModel in PlayerModel.SelfTeam)
            {
                if (playerModel.IsDead)
                {
                    team.Remove(playerModel);
                }
            }

            if (team.Count > 0)
            {
                // Integer Random.Range excludes the upper bound, so the index is always in
                // 0..Count-1.
                int index = UnityEngine.Random.Range(0, team.Count);
                CacheTargets.Add(PlayerModel);
                CacheTargets.Add(team[index]);
                return new List<PlayerModel> { PlayerModel, team[index] };
            }
            else
            {
                CacheTargets.Add(PlayerModel);
                return new List<PlayerModel> { PlayerModel };
            }
        }
    }
}
