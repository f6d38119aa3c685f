/*
 * Heals the living ally with the lowest health ratio among the targets chosen at start, using the
 * level-based Heal fixed at Init. OnHeal is the per-target hook that subclasses extend.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class HealSkillAction : SpecialTargetsSkillAction
    {
        protected int Heal;

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            Heal = SkillView.GetHeal(PlayerModel.Character.CurrentLevel);
        }

        protected override List<PlayerModel> GetTargets()
        {
            CacheTargets.Clear();
            List<PlayerModel> result = new List<PlayerModel>();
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

        protected override void OnDestroy()
        {
            // The strict < comparison sends ties to the earliest target. Dead targets are skipped,
            // and nobody is healed if all targets are dead. Example: 40/100 (0.4) wins over 90/200
            // (0.45).
            int index = -1;
            float minHealth = float.MaxValue;
            for (int i = 0; i < Targets.Count; i++)
            {
                float healthRatio;
                PlayerModel playerModel = Targets[i];

                if (playerModel.IsDead)
                {
                    continue;
                }

                healthRatio = (float)playerModel.Health / playerModel.MaxHealth;

                if (healthRatio < minHealth)
                {
                    minHealth = healthRatio;
                    index = i;
                }
            }

            if (index != -1)
            {
                OnHeal(index);
            }

            base.OnDestroy();
        }

        /// <summary>
        /// CacheTargets is reset to just the healed player, and SpecialTargets gains that player
        /// before the heal is applied.
        /// </summary>
        protected virtual void OnHeal(int index)
        {
            CacheTargets.Clear();

            PlayerModel playerModel = Targets[index];
            SpecialTargets.Add(playerModel);
            CacheTargets.Add(playerModel);

            playerModel.Heal(Heal, PlayerModel);
        }
    }
}
