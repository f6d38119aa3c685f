/*
 * IceWave variant that first strips an invisibility effect from each living target, then attacks
 * it and applies the wave's effect if it survives.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class IceWaveModSkillAction : IceWaveSkillAction
    {
        protected override void OnDestroy()
        {
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                if(playerModel.IsDead)
                {
                    continue;
                }

                if (playerModel.ContainsEffect("invisibility"))
                {
                    // GetEffect returns the first match, so only one such effect is destroyed per
                    // target.
                    playerModel.GetEffect("invisibility").Destroy();
                }

                PlayerModel.AttackPlayer(playerModel, Damage, AttackType);
                CacheTargets.Add(playerModel);

                if(!playerModel.IsDead)
                {
                    playerModel.SetEffect(SkillView.EffectId, PlayerModel, SkillView.EffectDuration);
                }
            }
        }
    }
}
