/*
 * RapidShot where every shot may also stun. Each living target is attacked, and a survivor is
 * stunned when a roll of 0..99 is below SkillView.Chance.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class RapidShotModSkillAction : RapidShotSkillAction
    {
        protected override void OnShot()
        {
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                if (playerModel.IsDead)
                {
                    continue;
                }

                CacheTargets.Add(playerModel);

                PlayerModel.AttackPlayer(playerModel, Damage, AttackType);

                if(!playerModel.IsDead && Random.Range(0,100) < SkillView.Chance)
                {
                    playerModel.SetEffect("stun", PlayerModel, SkillView.EffectDuration);
                }
            }
        }
    }
}
