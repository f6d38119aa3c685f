/*
 * Damages each living target and multiplies Damage by DamageModifer when the target carries
 * EffectId. Killing a target with this hit resets this skill's cooldown.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class HeadShotModSkillAction : DamageSkillActionBase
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

                bool withEffect = playerModel.ContainsEffect(EffectId);
                // The product is truncated, e.g. Damage 99 with modifier 1.25 gives 123.75, which
                // becomes 123. The attack type is always Spell, not the AttackType property.
                PlayerModel.AttackPlayer(playerModel, (int)(Damage * (withEffect ? SkillView.DamageModifer : 1f)), AttackType.Spell);
                CacheTargets.Add(playerModel);

                if (playerModel.IsDead)
                {
                    PlayerModel.SkillModels.ResetCooldown(SkillView.Id);
                }
            }
        }
    }
}
