using Assets.Core.Manager;
using Assets.Core.Models.Battle.Skills;
using UnityEngine.UI;

namespace Assets.Core.Game.Battle.Skills
{
    /// <summary>
    /// A skill button: a click uses the skill, or cancels it while it can be cancelled; the fill
    /// shows the cooldown left. A skill above the fighter's level can't be used.
    /// </summary>
    public class SkillController : ControllerBase
    {
        #region Properties

        public Button Button;
        public Image CooldownImage;

        public SkillModel SkillModel { get; private set; }

        #endregion

        #region Fields

        private GameManager _manager;

        #endregion

        #region Methods

        public void Init(GameManager manager, SkillModel skillModel)
        {
            _manager = manager;
            SkillModel = skillModel;
            // IsUnlocked is true when the fighter's level reaches the skill's: only then is the button joined.
            if (SkillModel.IsUnlocked()) Button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            _manager.SoundManager.PlaySound("click");
            if (SkillModel.CheckCancel())
            {
                SkillModel.Deactivate();
            }
            else
            {
                SkillModel.Activate();
            }
        }

        public void Update()
        {
            if (SkillModel != null)
            {
                CooldownImage.fillAmount = SkillModel.Cooldown > 0 ? SkillModel.CurrentCooldown / SkillModel.Cooldown : 0f;
            }
        }

        public override void Dispose()
        {
            Button.onClick.RemoveListener(OnClick);
            Destroy(CachedGo);
        }

        #endregion
    }
}
