/*
 * Runs one battle between two teams of player models. Init builds the models and picks leaders,
 * Start enables play, and Update advances players and active skill actions each frame until one
 * team is wiped out. Each team's count of living members is kept in a counter that death events
 * decrement, and zero on either side ends the match through GameOver, which reports the result via
 * OnGameOver. Skill actions and effects created by players are forwarded to this model's own
 * events.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Manager;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Battle.SkillActions;
using UnityEngine;

namespace Assets.Core.Models.Battle
{
	public class BattleModel
	{
		// событие при старте игры
		public Action OnStartGame;
		// событие при конце игры, возвращает результат матча
		public Action<bool> OnGameOver;
		// событие при действии в бою
		public Action<SkillActionBase> OnCreateSkillAction;
        // событие при создании нового эффекта
        public Action<EffectModelBase> OnCreateEffect;

        private readonly GameManager _manager;
        private readonly View.BattleView _battleView;

		/// <summary>
		/// Модель играющего игрока
		/// </summary>
		public PlayerModel PlayerModel { get; private set; }

		/// <summary>
		/// Команда игрока
		/// </summary>
		public List<PlayerModel> FirstTeam { get; private set; }

		/// <summary>
		/// Команда игрока соперника
		/// </summary>
		public List<PlayerModel> SecondTeam { get; private set; }

		/// <summary>
		/// Флаг окончания боя
		/// </summary>
		public bool IsGameover { get; private set; }

		/// <summary>
		/// Флаг победы
		/// </summary>
		public bool IsWin { get; private set; }
		
		// список скилл действий в бою
		private List<SkillActionBase> _activeSkillActions = new List<SkillActionBase>();
		// список удаляемых скилл действий в бою
		private List<SkillActionBase> _removedSkillActions = new List<SkillActionBase>();
		
		// флаг логики проигрывания
		private bool _isPlaying;

		// счетчик первой команды
		private int _firstCounter;
		// счетчик второй команды
		private int _secondCounter;

		public BattleModel(GameManager manager, View.BattleView battleView)
		{
			_manager = manager;
			_battleView = battleView;

			FirstTeam = new List<PlayerModel>();
			SecondTeam = new List<PlayerModel>();
		}

		public void Init(List<Player> firstTeam, List<Player> secondTeam)
		{
			foreach (Player player in firstTeam)
			{
			    // _firstCounter and _secondCounter start as the team sizes and count living
			    // members from then on.
			    _firstCounter++;
				CreatePlayerModel(player, FirstTeam, SecondTeam);
			}
			
			foreach (Player player in secondTeam)
			{
			    _secondCounter++;
				CreatePlayerModel(player, SecondTeam, FirstTeam);
			}
			
			SetTeamsLeaders();

            foreach (PlayerModel playerModel in FirstTeam)
            {
                // Init sets a one-second cooldown on all skills; Start may shorten it to half a
                // second, so Init must run first.
                playerModel.SkillModels.SetCooldown(1f);
            }

            foreach (PlayerModel playerModel in SecondTeam)
            {
                playerModel.SkillModels.SetCooldown(1f);
            }
        }

		private void SetTeamsLeaders()
		{
			// Range with int arguments excludes the maximum, so values 0 to 49 give a 50% chance
			// that the first team's leader is the local player's model.
			bool isPlayer = UnityEngine.Random.Range(0, 100) < 50;

			PlayerModel leaderModel;
			if (isPlayer)
			{
				leaderModel = PlayerModel;
			}
			else
			{
				// Both random picks index into a team, so each team must be non-empty here.
				int rand = UnityEngine.Random.Range(0, FirstTeam.Count);
				leaderModel = FirstTeam[rand];
			}

			foreach (PlayerModel playerModel in FirstTeam)
			{
				playerModel.TeamLeader = leaderModel;
			}

			int index = UnityEngine.Random.Range(0, SecondTeam.Count);
			leaderModel = SecondTeam[index];

			foreach (PlayerModel playerModel in SecondTeam)
			{
				playerModel.TeamLeader = leaderModel;
			}
		}

		private void CreatePlayerModel(Player player, List<PlayerModel> self, List<PlayerModel> other)
		{
			PlayerModel playerModel = new PlayerModel(_manager, this, player);
			playerModel.OnDeath += OnDeathPlayer;
			playerModel.OnCreateSkillAction += OnCreateAction;
		    playerModel.OnCreateEffect += CallCreateEffect;
            // The same list objects are handed over before the add, so each model also sees itself
            // and later members in its own team.
            playerModel.SetTeams(self, other);

			self.Add(playerModel);

			// PlayerModel is set only for the model built from the manager's own player.
			if (player == _manager.Player)
				PlayerModel = playerModel;
		}

		private void OnCreateAction(SkillActionBase skillActionBase)
		{
			// The action is registered before listeners are told and before Play starts it, so it
			// is updated from the next Update on.
			_activeSkillActions.Add(skillActionBase);
			
			if(OnCreateSkillAction != null)
				OnCreateSkillAction(skillActionBase);
			
			skillActionBase.Play();
		}

        private void CallCreateEffect(EffectModelBase effectModel)
        {
            if (OnCreateEffect != null)
                OnCreateEffect(effectModel);
        }

		private void OnDeathPlayer(PlayerModel playerModel)
		{
			// The team is found by list identity, so any model whose SelfTeam is not FirstTeam
			// counts against the second team.
			if (playerModel.SelfTeam == FirstTeam)
			{
				_firstCounter--;
			}
			else
			{
				_secondCounter--;
			}

			if (_firstCounter == 0 || _secondCounter == 0)
			{
				GameOver();
			}
		}

		/// <summary>
		/// Запуск матча
		/// </summary>
		public void Start()
		{
			if (OnStartGame != null)
				OnStartGame();

			// если не сброшен КД заклинаний при старте боя
            if (!_manager.BattleManager.StartCooldownReset)
            {
                // оставляем полусекундное перезаряжение заклинаний при старте боя
                foreach (PlayerModel playerModel in FirstTeam)
                {
                    playerModel.SkillModels.SetCooldown(0.5f);
                }

                foreach (PlayerModel playerModel in SecondTeam)
                {
                    playerModel.SkillModels.SetCooldown(0.5f);
                }
            }

			_isPlaying = true;
		}

		public void Pause()
		{
			_isPlaying = false;
		}

		public void Update(float deltaTime)
		{
			// Nothing advances before Start, after Pause, or once the match is over.
			if (!_isPlaying)
				return;

			if (IsGameover)
				return;

			foreach (PlayerModel playerModel in FirstTeam)
			{
				playerModel.Update(deltaTime);
			}

			foreach (PlayerModel playerModel in SecondTeam)
			{
				playerModel.Update(deltaTime);
			}
			
			foreach (SkillActionBase actionBase in _activeSkillActions)
			{
				actionBase.Update(deltaTime);
				if (!actionBase.IsPlaying)
					_removedSkillActions.Add(actionBase);
			}

			// Finished actions are removed after the loop because changing _activeSkillActions
			// inside its foreach would throw.
			if (_removedSkillActions.Count > 0)
			{
				foreach (SkillActionBase actionBase in _removedSkillActions)
				{
					_activeSkillActions.Remove(actionBase);
				}

				_removedSkillActions.Clear();
			}
		}

		public void GameOver()
		{
			if (IsGameover)
				return;

			IsGameover = true;
			
			foreach (SkillActionBase actionBase in _activeSkillActions)
			{
				// Running actions are stopped but stay in the list; Update returns early from now
				// on, so they are not visited again.
				actionBase.Destroy();
			}

			// A first-team counter of zero is a loss even if the second team was emptied too;
			// otherwise it is a win.
			IsWin = !(_firstCounter == 0);

			if (OnGameOver != null)
				OnGameOver(IsWin);
		}

		public void Dispose()
		{
			DisposePlayers(FirstTeam);
			FirstTeam.Clear();
			// After Dispose the team and action lists are null, so Init, Update and GameOver must
			// not run again.
			FirstTeam = null;

			DisposePlayers(SecondTeam);
			SecondTeam.Clear();
			SecondTeam = null;

			_activeSkillActions.Clear();
			_activeSkillActions = null;

			_removedSkillActions.Clear();
			_removedSkillActions = null;

			OnGameOver = null;
			OnCreateSkillAction = null;
		}

		private void DisposePlayers(List<PlayerModel> team)
		{
			foreach (PlayerModel player in team)
			{
				player.OnCreateSkillAction -= OnCreateAction;
                player.OnCreateEffect -= CallCreateEffect;
                player.Dispose();
			}
		}
	}
}
