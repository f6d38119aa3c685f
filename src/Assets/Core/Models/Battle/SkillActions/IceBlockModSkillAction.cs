/*
 * Adds periodic self-healing to IceBlock: every Interval, starting with the first update, the
 * owner gains the level heal.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Skills;

namespace Assets.Core.Models.Battle.SkillActions
{
    public class IceBlockModSkillAction : IceBlockSkillAction
    { 
        private float _interval;
        private int _heal;

        public override void Init(string id, GameManager manager, PlayerModel playerModel, SkillView skillView)
        {
            base.Init(id, manager, playerModel, skillView);
            _heal = SkillView.GetHeal(PlayerModel.Character.CurrentLevel);
            _interval = 0f;
        }

        protected override void OnUpdate(float delta)
        {
            _interval -= delta;
            if (_interval <= 0f && !PlayerModel.IsDead)
            {
                // ChangeHealth is called directly, skipping Heal's blockers and effect
                // adjustments. It has no IsDead check of its own, hence the guard above.
                PlayerModel.ChangeHealth(_heal);
                _interval = SkillView.Interval;
            }
        }
    }
}
