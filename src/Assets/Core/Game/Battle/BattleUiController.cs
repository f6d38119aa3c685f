/*
 * Builds and drives the battle HUD for the local player. Init spawns one skill button per skill,
 * ordered by each skill's GetOrder value. It also wires the attack and defence stance buttons,
 * which play a stance animation and add the matching bonus to the local player's model. Update
 * shows the bad-connection marker while the request manager reports failures, and opens the
 * close-app dialog on Escape. Dispose unhooks the buttons and disposes the skill buttons.
 */
using UnityEngine;
using Assets.Core.Game.Battle.Skills;
using Assets.Core.Game.Containers;
using Assets.Core.Manager;
using Assets.Core.Models.Battle;
using Assets.Core.Models.Battle.Skills;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Core.Game.Battle
{
    public class BattleUiController : ControllerBase
    {
		#region Properties

        public BattleUiContainer Container;

		#endregion

		#region Fields
        
	    private GameManager _manager;
		private BattleModel _battleModel;
		/// <summary>
		/// Keeps the spawned skill controllers so Dispose can reach them.
		/// </summary>
		private Dictionary<SkillModel, SkillController> _skills = new Dictionary<SkillModel, SkillController>();

	    private int _attackHash;
	    private int _defenceHash;
	    
		#endregion

		#region Methods

		public void Init(GameManager manager, BattleModel battleModel)
        {
            _manager = manager;
            _battleModel = battleModel;

		    Container.CounterController.Init(_manager);

			// Copies the dictionary values into a list, because dictionary order is not defined
			// and the buttons need a stable sorted order.
			var skills = _battleModel.PlayerModel.SkillModels.Skills.Values.ToList();
            skills.Sort(Comparison);
            for (int i = 0; i < skills.Count; i++)
            {
                var skill = skills[i];
                // The sorted index picks the placer, so SkillPlacers needs at least as many
                // entries as the player has skills.
                var go = Instantiate(Container.SkillViewPrefab);
                var skillController = go.GetComponent<SkillController>();
                // Fills the cached transform before it is used for parenting on the next line.
                skillController.UpdateCachedFields();
                skillController.CachedTransform.SetParent(Container.SkillPlacers[i], false);
                skillController.Init(_manager, skill);
                _skills[skill] = skillController;
            }
		    
		    Container.StanceAttackButton.onClick.AddListener(OnStanceAttackButtonClick);
		    Container.StanceDefenceButton.onClick.AddListener(OnStanceDefenceButtonClick);
		    
		    // The trigger hashes are computed after the listeners are attached. This works because
		    // a click can only arrive after Init returns.
		    _attackHash = Animator.StringToHash("Attack");
		    _defenceHash = Animator.StringToHash("Defence");
        }

	    private void OnStanceAttackButtonClick()
	    {
		    Container.StanceAnimator.SetTrigger(_attackHash);
		    _manager.SoundManager.PlaySound("click");
		    _battleModel.PlayerModel.AddAttackBonus();
	    }
	    
	    private void OnStanceDefenceButtonClick()
	    {
		    Container.StanceAnimator.SetTrigger(_defenceHash);
		    _battleModel.PlayerModel.AddDefenceBonus();
		    _manager.SoundManager.PlaySound("click");
	    }
	    
        /// <summary>
        /// Sorts in ascending order of GetOrder. For example, orders 3, 1, 2 place the skills in
        /// slots 0, 1, 2 as 1, 2, 3.
        /// </summary>
        private int Comparison(SkillModel skillModel1, SkillModel skillModel2)
        {
            if (skillModel1.GetOrder() == skillModel2.GetOrder())
                return 0;

            if (skillModel1.GetOrder() > skillModel2.GetOrder())
                return 1;

            return -1;
        }

        public void Update()
        {
            var isActive = _manager.RequestManager.CountFail > 0;
            // Calls SetActive only when the state actually changes, rather than every frame.
            if (Container.BadConnectionGo.activeSelf != isActive)
            {
                Container.BadConnectionGo.SetActive(isActive);
            }
	        
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                _manager.ModalDialogsManager.CloseAppDialog.Show();
            }
        }

        public override void Dispose()
        {
			Container.StanceAttackButton.onClick.RemoveListener(OnStanceAttackButtonClick);
			Container.StanceDefenceButton.onClick.RemoveListener(OnStanceDefenceButtonClick);
			
			foreach (var item in _skills)
			{
				item.Value.Dispose();
			}
			_skills.Clear();
			_skills = null;
        }

		#endregion
	}
}
