using System.Collections.Generic;

namespace Assets.Core.Models.Battle.SkillActions
{
    /// <summary>
    /// Puts the polymorph effect on every living ally instead of the base target list.
    /// </summary>
    public class HealingTouchModSkillAction : PolimorphSkillAction
    {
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
