/*
 * On destroy, heals the living ally with the lowest health ratio, searched fresh from SelfTeam at
 * that moment, then damages the action's targets through the base.
 */
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class InnerFireSkillAction : DamageSkillActionBase
    {
        public int Heal { get; protected set; }
        public PlayerModel HealTarget { get; protected set; }

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);

            Heal = SkillView.GetHeal(PlayerModel.Character.CurrentLevel);
        }

        protected override void OnDestroy()
        {
            CacheTargets.Clear();

            // A copy, so the loop indexes a fixed snapshot of the team.
            List<PlayerModel> team = new List<PlayerModel>();
            team.AddRange(PlayerModel.SelfTeam);

            int index = -1;
            float minHealth = float.MaxValue;
            for (int i = 0; i < team.Count; i++)
            {
                float healthRatio;
                PlayerModel playerModel = team[i];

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
                HealTarget = team[index];
                HealTarget.Heal(Heal, PlayerModel);
                CacheTargets.Add(HealTarget);
            }

            // DamageTargets clears CacheTargets first, so afterwards CacheTargets holds only the
            // damaged players. The healed player remains reachable through HealTarget.
            base.OnDestroy();
        }
    }
}
