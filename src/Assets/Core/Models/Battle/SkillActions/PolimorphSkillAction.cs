/*
 * Applies EffectId for EffectDuration to every target still alive on destroy. Subclasses change
 * only who the targets are.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class PolimorphSkillAction : SkillActionBase
    {
        public string EffectId { get; protected set; }

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            EffectId = SkillView.EffectId;
        }

        protected override void OnDestroy()
        {
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                // SetEffect can refuse and return null, but the player is still recorded in
                // CacheTargets.
                if (!playerModel.IsDead)
                {
                    CacheTargets.Add(playerModel);
                    playerModel.SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
                }
            }
        }
    }
}
