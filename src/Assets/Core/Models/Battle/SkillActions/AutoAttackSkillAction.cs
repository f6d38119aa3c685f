/*
 * Basic attack that deals the owner's current Attack stat, is tagged AutoAttack for effect hooks,
 * and clears the owner's busy flag when played.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class AutoAttackSkillAction : DamageSkillActionBase
    {
        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            AttackType = Battle.AttackType.AutoAttack;

            // Replaces the level-based damage that base Init set, so any attack bonus applied
            // before Init is included.
            Damage = PlayerModel.Attack;
        }

        protected override void OnCastSkill()
        {
            //do nothing
        }

        protected override void OnPlay()
        {
            base.OnPlay();
            PlayerModel.SetBusy(false);
        }
    }
}
