/*
 * Places a visual at the caster's fighter view and destroys it when the skill action raises its
 * destroy or cancel event. Dispose unsubscribes both handlers, so the action keeps no reference to
 * the visual once it is gone.
 */
using Assets.Core.Manager;
using Assets.Core.Models.Battle.SkillActions;

namespace Assets.Core.Game.Battle.SkillActions
{
    /// <summary>
    /// A skill action's visual at its caster, gone when the action ends or is cancelled.
    /// </summary>
    public class SkillActionController : ControllerBase
    {
        #region Fields

        private GameManager _manager;
        private SkillActionBase _skillAction;

        #endregion

        #region Methods

        public void Init(GameManager manager, SkillActionBase skillAction, BattleController battleController)
        {
            _manager = manager;
            _skillAction = skillAction;
            // The position is copied once, so the visual does not follow the caster afterwards.
            CachedTransform.position = battleController.Players[skillAction.PlayerModel].CachedTransform.position;
            _skillAction.OnDestroySkillAction += Dispose;
            _skillAction.OnCancelSkillAction += Dispose;
        }

        public override void Dispose()
        {
            // Dispose needs Init to have run first; with no action set, these lines throw
            // NullReferenceException.
            _skillAction.OnDestroySkillAction -= Dispose;
            _skillAction.OnCancelSkillAction -= Dispose;
            Destroy(CachedGo);
        }

        #endregion
    }
}
