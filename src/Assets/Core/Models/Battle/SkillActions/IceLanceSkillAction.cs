/*
 * Damages each living target and multiplies Damage by DamageModifer when the target carries
 * EffectId.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class IceLanceSkillAction : DamageSkillActionBase
    {
        public string EffectId { get; protected set; }

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            EffectId = skillView.EffectId;
        }

        /// <summary>
        /// Replaces the base OnDestroy without calling it, so DamageTargets does not deal a second
        /// hit.
        /// </summary>
        protected override void OnDestroy()
        {
            CacheTargets.Clear();
            foreach (PlayerModel playerModel in Targets)
            {
                if (playerModel.IsDead)
                {
                    continue;
                }

                CacheTargets.Add(playerModel);
                bool withEffect = playerModel.ContainsEffect(EffectId);
                // Example: Damage 80 with modifier 1.5 deals 120 to an affected target and 80
                // otherwise. The product is truncated, and the attack type is always Spell.
                PlayerModel.AttackPlayer(playerModel, (int)(Damage * (withEffect ? SkillView.DamageModifer : 1f)), AttackType.Spell);
            }
        }
    }
}
