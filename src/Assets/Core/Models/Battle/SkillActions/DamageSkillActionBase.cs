/*
 * Base for damaging actions. Damage comes from the skill view for the character's level at Init.
 * On destroy, each still-living target is attacked through the owner's AttackPlayer, so both
 * sides' effects apply.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public abstract class DamageSkillActionBase : SkillActionBase
    {
        public int Damage { get; protected set; }

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            Damage = SkillView.GetDamage(PlayerModel.Character.CurrentLevel);
        }

        protected virtual void DamageTargets()
        {
            // Targets that died after being chosen are skipped, and CacheTargets keeps only the
            // players actually attacked.
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                if (playerModel.IsDead)
                {
                    continue;
                }

                PlayerModel.AttackPlayer(playerModel, Damage, AttackType);

                CacheTargets.Add(playerModel);
            }
        }

        protected override void OnDestroy()
        {
            DamageTargets();
            base.OnDestroy();
        }
    }
}
