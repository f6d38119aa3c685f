/*
 * Puts EffectId on the owner when played and destroys it when the action is destroyed or
 * cancelled, so the effect lasts only while the action does. Both exits also clear the owner's
 * busy flag.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class IceBlockSkillAction : SkillActionBase
    {
        public string EffectId { get; protected set; }
        protected EffectModelBase Effect;

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            EffectId = skillView.EffectId;
        }

        protected override void OnCastSkill()
        {
            //do nothing
        }

        protected override void OnPlay()
        {
            // Null when the owner is dead or blocks this effect type, which is why the later exits
            // check for null.
            Effect = PlayerModel.SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
            base.OnPlay();
        }

        protected override void OnDestroy()
        {
            PlayerModel.SetBusy(false);
            if (Effect != null)
            {
                Effect.Destroy();
            }
        }

        protected override void OnCancel()
        {
            PlayerModel.SetBusy(false);
            if (Effect != null)
            {
                Effect.Destroy();
            }
        }
    }
}
