/*
 * Bless variant whose own choice of the lowest-health-ratio ally skips anyone holding the
 * Invisibility blocker.
 */
namespace Assets.Core.Models.Battle.SkillActions
{
    public class InvisibilityModSkillAction : BlessSkillAction
    {
        protected override void OnDestroy()
        {
            int index = -1;
            float minHealth = float.MaxValue;
            for (int i = 0; i < Targets.Count; i++)
            {
                float healthRatio;
                PlayerModel playerModel = Targets[i];

                // Example: allies at ratio 0.2 (blocked) and 0.6 (not blocked) lead to the 0.6
                // ally being chosen.
                if (playerModel.IsDead || playerModel.CheckBlockers(PlayerActionType.Invisibility))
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

            CacheTargets.Clear();

            if (index != -1)
            {
                Targets[index].SetEffect(EffectId, PlayerModel, SkillView.EffectDuration);
                CacheTargets.Add(Targets[index]);
            }

            base.OnDestroy();
        }
    }
}
