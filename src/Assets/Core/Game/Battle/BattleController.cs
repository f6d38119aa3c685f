/*
 * Runs the battle scene. Init builds the battle model from the two teams held by the battle
 * manager, spawns a player object and a health bar for each fighter, then subscribes to the
 * model's skill-action and effect events so their visual controllers are spawned on demand. Each
 * frame, Update advances the model while the battle manager allows it. The start countdown and the
 * looping crowd sound run as coroutines. When the model reports game over, the controller grants
 * the reward, stops those coroutines and, after a short pause, opens the victory or defeat dialog
 * with the reward attached. Dispose tears the player objects down and destroys the scene object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Core.Any;
using Assets.Core.Game.Battle.Effects;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Game.Battle.SkillActions;
using Assets.Core.Game.Containers;
using Assets.Core.Game.Dialogs;
using Assets.Core.Manager;
using Assets.Core.Models.Battle;
using Assets.Core.Models.Battle.Effects;
using Assets.Core.Models.Battle.SkillActions;
using Assets.Core.Models.Battle.View;
using Assets.Core.Models.Reward;

namespace Assets.Core.Game.Battle
{
    public class BattleController : ControllerBase
    {
        #region Properties

        public BattleContainer Container;
        public DialogsController DialogsController;
        public BattleUiController BattleUiController;

        /// <summary>
        /// Created in Init; other controllers read it through this reference once Init has run.
        /// </summary>
        public BattleModel BattleModel;
        /// <summary>
        /// Maps each fighter's model to its spawned controller. Effect controllers look up their
        /// target here, so every fighter must be registered before the first effect is spawned.
        /// </summary>
        public Dictionary<PlayerModel, PlayerController> Players { get; private set; }

        #endregion

        #region Fields

        private BattleView _battleView;
        private GameManager _manager;
        /// <summary>
        /// Stays false until the players exist and the model events are wired, so Update cannot
        /// advance the model too early.
        /// </summary>
        private bool _isInitialized;
        private const string _leaverStr = " has left the battle!";

        #endregion

        #region Methods
        
        public void Init(GameManager manager, BattleView battleView)
        {
            _manager = manager;
            _battleView = battleView;
            // The game-over handler is attached before the model's own Init runs, so an early end
            // of battle is still caught.
            BattleModel = new BattleModel(manager, _battleView);

            _manager.AnalyticsManager.SendBattleStart(_manager.Player.CurrentCharacter.Id, System.Convert.ToInt32(_manager.Player.CurrentCharacter.CurrentLevel));
            BattleModel.OnGameOver += OnGameOver;
            // The dictionary must exist before CreatePlayerObject fills it.
            Players = new Dictionary<PlayerModel, PlayerController>();
            BattleModel.Init(_manager.BattleManager.FirstTeam, _manager.BattleManager.SecondTeam);
            DialogsController.Init(_manager);
            BattleUiController.Init(_manager, BattleModel);

            // The placer lists are indexed by team slot, so each needs at least as many entries as
            // its team has fighters.
            for (int i = 0; i < BattleModel.FirstTeam.Count; i++)
            {
                var playerModel = BattleModel.FirstTeam[i];
                CreatePlayerObject(Container.FirstTeamPlacer[i], Container.FirstTeamHealthPlacer[i], playerModel);
            }

            for (int i = 0; i < BattleModel.SecondTeam.Count; i++)
            {
                var playerModel = BattleModel.SecondTeam[i];
                CreatePlayerObject(Container.SecondTeamPlacer[i], Container.SecondTeamHealthPlacer[i], playerModel);
            }

            // These subscriptions come after all fighters are registered, because the effect and
            // skill controllers they spawn index Players by target model.
            BattleModel.OnCreateSkillAction += OnCreateSkillAction;
            BattleModel.OnCreateEffect += OnCreateEffect;

            // Set before the selectors are built. Update can only run after Init returns, so this
            // ordering only matters to code called from here.
            _isInitialized = true;

            var enemySelectorGo = Instantiate(BattleUiController.Container.EnemyTargetPrefab, Container.EnemyesRootTransform.parent, false);
            var enemySelectorController = enemySelectorGo.GetComponent<TargetController>();

            var targetLineInstance = Instantiate(BattleUiController.Container.TargetLinePrefab, Container.EnemyesRootTransform.parent, false);
            var targetLineController = targetLineInstance.GetComponent<TargetLineController>();

            var friendSelectorGo = Instantiate(BattleUiController.Container.SelfTargetPrefab, Container.EnemyesRootTransform.parent, false);
            // Requires the local player's model to be a key in Players, which holds once it has
            // been spawned by one of the team loops above.
            friendSelectorGo.transform.position = Players[BattleModel.PlayerModel].CachedTransform.position;

            // The selector takes the target line's renderers as well, so the two are drawn and
            // handled as one target marker.
            enemySelectorController.TargetRenderers.AddRange(targetLineController.TargetRenderers);

            enemySelectorController.Init(this);
            targetLineController.SelectorEnemy = enemySelectorController.CachedTransform;
            targetLineController.SelectorFriend = friendSelectorGo.transform;

            // The countdown and the crowd loop both run until OnGameOver calls StopAllCoroutines.
            StartCoroutine(WaitStartBattle());
            StartCoroutine(SoundArena());
            _manager.SoundManager.PlayBattleSound("battle_music");

            RenderSettings.ambientSkyColor = new Color(0.7647059f, 0.6980074f, 0.5229239f);
        }

        public Canvas CurrentCanvas { get; set; }

        /// <summary>
        /// Shows the countdown and starts the model after six seconds, whatever the countdown's own
        /// length.
        /// </summary>
        private IEnumerator WaitStartBattle()
        {
            BattleUiController.Container.CounterController.Show();
            yield return new WaitForSeconds(6);
            BattleModel.Start();
        }

        /// <summary>
        /// Loops without end, toggling the crowd state twice in each 15-second cycle. Only
        /// StopAllCoroutines ends it.
        /// </summary>
        private IEnumerator SoundArena()
        {
            while (true)
            {
                _manager.SoundManager.PlaySound("arena_1");
                yield return new WaitForSeconds(10);
                Container.CrowdController.ChangeCrowdState();
                _manager.SoundManager.PlaySound("arena_2");
                yield return new WaitForSeconds(5);
                Container.CrowdController.ChangeCrowdState();
            }
        }

        private void CreateHealthBar(PlayerModel playerModel, Transform followTransform)
        {
            var go = Instantiate(BattleUiController.Container.HealthBarPrefab);
            var controller = go.GetComponent<HealthBarController>();
            controller.CachedTransform.SetParent(BattleUiController.Container.HealthRoot, false);
            controller.Init(this, playerModel, followTransform);
        }

        /// <summary>
        /// Loads the fighter's prefab from Resources by the path in its view data. The object is
        /// parented without keeping world position, so it sits exactly on its placer.
        /// </summary>
        private void CreatePlayerObject(Transform parent, Transform healthParent, PlayerModel playerModel)
        {
            var go = Instantiate(Resources.Load<GameObject>(playerModel.CharacterView.Prefab));
            var controller = go.GetComponent<PlayerController>();
            controller.CachedTransform.SetParent(parent, false);
            controller.Init(_manager, this, playerModel);
            Players[playerModel] = controller;

            CreateHealthBar(playerModel, healthParent);
            // Lets the UI show a notice when this fighter is switched to AI control.
            playerModel.OnSwitchToAI += OnSwitchToAi;
        }

        private void OnSwitchToAi(PlayerModel playerModel)
        {
            BattleUiController.Container.LeaverNotifLabel.text = playerModel.User.Name + _leaverStr;
            BattleUiController.Container.LeaverNotifAnimation.Play();
        }

        private void OnCreateSkillAction(SkillActionBase skillAction)
        {
            // Skill visuals are parented under the shared enemies root. Each controller manages
            // its own lifetime after Init.
            var go = Instantiate(Resources.Load<GameObject>(skillAction.SkillView.Prefab), Container.EnemyesRootTransform, false);
            var controller = go.GetComponent<SkillActionController>();
            controller.Init(_manager, skillAction, this);
        }

        private void OnCreateEffect(EffectModelBase effectModel)
        {
            // Effects are parented under the enemies root. Play starts at once, and the controller
            // waits its own Delay before the visual appears.
            var go = Instantiate(Resources.Load<GameObject>(effectModel.EffectView.Prefab));
            var controller = go.GetComponent<EffectController>();
            controller.CachedTransform.SetParent(Container.EnemyesRootTransform, false);
            controller.Init(_manager, effectModel, this);
            controller.Play();
        }

        private void OnGameOver(bool isWin)
        {
            BattleUiController.Container.StanceGo.SetActive(false);
            // The reward is computed right away, before the three-second pause, and is passed into
            // the dialog.
            var rewardResult = _manager.Player.BattleAward(isWin);

            _manager.AnalyticsManager.SendBattleFinish(_manager.Player.TimeNow, isWin);
            // Stops the countdown if it is still running and ends the infinite crowd-sound loop.
            StopAllCoroutines();
            StartCoroutine(WaitWin(isWin, rewardResult));
        }

        private IEnumerator WaitWin(bool isWin, RewardResult rewardResult)
        {
            yield return new WaitForSeconds(3);
            _manager.SoundManager.StopBattleSound();
            _manager.SoundManager.PlaySound(isWin ? "win_sound" : "lose_sound");
            // The reward travels under the "reward" key, which GameoverController.OnShow reads
            // back.
            DialogsController.ShowDialog(isWin ? "victory" : "defeat",
                new Dictionary<string, object>() { { "reward", rewardResult } });

        }

        private void Update()
        {
            // Skips the frame until Init has finished, and while the battle manager has paused
            // updates.
            if (!_isInitialized || !_manager.BattleManager.UpdateActive)
            {
                return;
            }

            BattleModel.Update(Time.deltaTime);
        }

        public override void Dispose()
        {
            _manager.CacheManager.Remove(CacheType.Object);

            BattleModel.OnCreateSkillAction -= OnCreateSkillAction;
            BattleModel.OnCreateEffect -= OnCreateEffect;

            if (Players != null)
            {
                // Each player controller is disposed before the dictionary is cleared and set to
                // null, so effect lookups made after this point will fail.
                foreach (var item in Players)
                {
                    item.Value.Dispose();
                }
                Players.Clear();
                Players = null;
            }
            
            Destroy(gameObject);
        }
        
        #endregion
    }
}
