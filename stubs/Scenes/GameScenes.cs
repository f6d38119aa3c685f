// Stand-in for the game's Unity scenes and prefabs, which are editor files and are not here: each is
// built in code as a blank placeholder, its objects carrying the project's components with their
// inspector fields set, and handed to the engine stand-in for SceneManager.LoadScene and
// Resources.Load<GameObject>. The prefabs are those that the game data and the containers name.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Core.Any;
using Assets.Core.Extensions;
using Assets.Core.Game.Battle;
using Assets.Core.Game.Battle.Effects;
using Assets.Core.Game.Battle.Players;
using Assets.Core.Game.Battle.SkillActions;
using Assets.Core.Game.Battle.Skills;
using Assets.Core.Game.Containers;
using Assets.Core.Game.Dialogs;
using Assets.Core.Manager;
using assets.platform;
using Assets.Core.SocialAuth.Auth;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    public static class GameScenes
    {
        public static void Register()
        {
            Host.Scenes["boot"] = Boot;
            Host.Scenes["menu"] = () => new GameObject("Menu");
            Host.Scenes["battle"] = Battle;

            var data = (Dictionary<string, object>)fastJSON.JSON.Parse(Resources.Load<TextAsset>("references").text);
            foreach (var character in data.GetNode("characters"))
            {
                Host.Prefabs[((Dictionary<string, object>)character.Value).GetString("prefab", string.Empty)] = () => Fighter(character.Key);
            }
            foreach (var skill in data.GetNode("skills").Values)
            {
                Host.Prefabs[((Dictionary<string, object>)skill).GetString("prefab", string.Empty)] = () => Add<SkillActionController>("SkillAction").gameObject;
            }
            foreach (var effect in data.GetNode("effects"))
            {
                Host.Prefabs[((Dictionary<string, object>)effect.Value).GetString("prefab", string.Empty)] = () => Effect(effect.Key).gameObject;
            }
        }

        private static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        private static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }

        /// <summary>The GameManager object with its managers set, as the boot scene holds it.</summary>
        private static void Boot()
        {
            var go = new GameObject("GameManager");
            var manager = go.AddComponent<GameManager>();
            manager.LogEnabled = false;
            manager.AuthenticationManager = go.AddComponent<AuthenticationManager>();
            manager.RequestManager = go.AddComponent<RequestManager>();
            manager.GameSceneManager = go.AddComponent<GameSceneManager>();
            manager.SoundManager = go.AddComponent<SoundManager>();
            manager.AnalyticsManager = go.AddComponent<AnalyticsManager>();
            manager.BattleManager = go.AddComponent<BattleManager>();
            manager.CacheManager = go.AddComponent<ObjectsCacheManager>();
            manager.LoadManager = go.AddComponent<LoadManager>();
            manager.CryptoManager = go.AddComponent<CryptoManager>();
            manager.ModalDialogsManager = go.AddComponent<ModalDialogsManager>();
            manager.TransactionManager = go.AddComponent<TransactionManager>();
            manager.PaymentsManager = go.AddComponent<PaymentsManager>();

            var closeApp = Add<CloseAppDialog>("CloseAppDialog", go.transform);
            closeApp.ConfirmButton = Add<Button>("Confirm", closeApp.transform);
            closeApp.CancelButton = Add<Button>("Cancel", closeApp.transform);
            manager.ModalDialogsManager.CloseAppDialog = closeApp;
        }

        /// <summary>The arena with its placers and crowd, the battle UI and the result dialogs.</summary>
        private static void Battle()
        {
            var arena = Go("Arena");
            var container = arena.AddComponent<BattleContainer>();
            container.EnemyesRootTransform = Go("Fighters", arena.transform).transform;
            container.FirstTeamPlacer = Placers("First", arena.transform, -4, 0);
            container.FirstTeamHealthPlacer = Placers("FirstHealth", arena.transform, -4, 2.5f);
            container.SecondTeamPlacer = Placers("Second", arena.transform, 4, 0);
            container.SecondTeamHealthPlacer = Placers("SecondHealth", arena.transform, 4, 2.5f);
            container.CrowdController = Crowd(arena.transform);

            var canvas = Add<Canvas>("Canvas");
            var ui = canvas.gameObject.AddComponent<BattleUiController>();
            var uiContainer = ui.Container = canvas.gameObject.AddComponent<BattleUiContainer>();
            uiContainer.CounterController = Counter(canvas.transform);
            uiContainer.SkillViewPrefab = Host.Prefab(SkillButton);
            uiContainer.SkillPlacers = Enumerable.Range(0, 4).Select(i => Go("SkillPlacer" + i, canvas.transform, i * 120).transform).ToList();
            uiContainer.StanceGo = Go("Stance", canvas.transform);
            uiContainer.StanceAnimator = uiContainer.StanceGo.AddComponent<Animator>();
            uiContainer.StanceAttackButton = Add<Button>("Attack", uiContainer.StanceGo.transform);
            uiContainer.StanceDefenceButton = Add<Button>("Defence", uiContainer.StanceGo.transform);
            uiContainer.BadConnectionGo = Go("BadConnection", canvas.transform);
            uiContainer.BadConnectionGo.SetActive(false);
            uiContainer.EnemyTargetPrefab = Host.Prefab(() => Selector<TargetController>("EnemySelector", c => c.TargetRenderers = new List<Renderer>()));
            uiContainer.TargetLinePrefab = Host.Prefab(TargetLine);
            uiContainer.SelfTargetPrefab = Host.Prefab(() => Add<MeshRenderer>("FriendSelector").gameObject);
            uiContainer.HealthBarPrefab = Host.Prefab(() => Selector<HealthBarController>("HealthBar", c => c.Fill = Add<Image>("Fill", c.transform)));
            uiContainer.HealthRoot = Go("Health", canvas.transform).transform;
            uiContainer.LeaverNotifLabel = Add<Text>("Leaver", canvas.transform);
            uiContainer.LeaverNotifAnimation = uiContainer.LeaverNotifLabel.gameObject.AddComponent<Animation>();

            var dialogs = Add<DialogsController>("Dialogs", canvas.transform);
            dialogs.Dialogs = new List<DialogController> { Gameover<VictoryController>("Victory", dialogs.transform), Gameover<DefeatController>("Defeat", dialogs.transform) };

            var battle = arena.AddComponent<BattleController>();
            battle.Container = container;
            battle.BattleUiController = ui;
            battle.DialogsController = dialogs;
        }

        private static List<Transform> Placers(string name, Transform parent, float z, float y)
        {
            return Enumerable.Range(0, 3).Select(i => Go(name + i, parent, (i - 1) * 3, y, z).transform).ToList();
        }

        private static CrowdController Crowd(Transform parent)
        {
            var crowd = Add<CrowdController>("Crowd", parent);
            var row = Add<CrowdPositions>("Row", crowd.transform);
            row.amount = 12;
            row.distance = 15;
            row.angle = 180;
            crowd.PositionObjects = new List<CrowdPositions> { row };
            crowd.CrowdObjAmount = 2;
            crowd.MeshSize = new Vector2(1, 2);
            crowd.Textures = crowd.Masks = new List<Texture2D> { new Texture2D(), new Texture2D() };
            crowd.TileX = crowd.TileY = new List<int> { 4 };
            crowd.StartFrame = new List<int> { 0, 8 };
            crowd.EndFrame = new List<int> { 7, 15 };
            crowd.Fps = 10;
            return crowd;
        }

        private static CounterController Counter(Transform parent)
        {
            var counter = Add<CounterController>("Counter", parent);
            var container = counter.Container = counter.gameObject.AddComponent<CounterContainer>();
            container.Root = Go("Root", counter.transform);
            container.NemberImage = Add<Image>("Number", container.Root.transform);
            container.NemberTransform = container.NemberImage.transform;
            container.NumberSprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = "counter_" + i }).ToList();
            return counter;
        }

        private static GameObject SkillButton()
        {
            var skill = Add<SkillController>("SkillButton");
            skill.Button = skill.gameObject.AddComponent<Button>();
            skill.CooldownImage = Add<Image>("Cooldown", skill.transform);
            return skill.gameObject;
        }

        private static GameObject Selector<T>(string name, Action<T> set) where T : Component
        {
            var selector = Add<T>(name);
            set(selector);
            return selector.gameObject;
        }

        private static GameObject TargetLine()
        {
            var line = Add<TargetLineController>("TargetLine");
            line.TargetLine = Go("Line", line.transform).transform;
            line.TargetRenderers = new List<Renderer> { line.TargetLine.gameObject.AddComponent<MeshRenderer>() };
            return line.gameObject;
        }

        private static T Gameover<T>(string name, Transform parent) where T : GameoverController
        {
            var dialog = Add<T>(name, parent);
            var container = dialog.Container = dialog.gameObject.AddComponent<GameoverContainer>();
            container.BackgroundButton = Add<Button>("Background", dialog.transform);
            container.ChestItemAnimator = Add<Animator>("Chest", dialog.transform);
            container.RewardPlacer = Go("RewardPlacer", dialog.transform).transform;
            container.RewardItemPrefab = Host.Prefab(() => Selector<GameoverRewardController>("Reward", c => c.Label = Add<Text>("Label", c.transform)));
            return dialog;
        }

        /// <summary>A fighter: its model with an animator, a body and a weapon.</summary>
        private static GameObject Fighter(string id)
        {
            var fighter = Add<PlayerController>(id);
            var model = fighter.CharacterController = Add<CustomCharacterController>("Model", fighter.transform);
            model.Animator = model.gameObject.AddComponent<Animator>();
            model.BodyRenderers = new List<Renderer> { Add<SkinnedMeshRenderer>("Body", model.transform) };
            model.WeaponRenderers = new List<Renderer> { Add<MeshRenderer>("Weapon", model.transform) };
            model.BodyRenderers[0].sharedMaterial = new Material((Shader)null) { name = id };
            model.WeaponRenderers[0].sharedMaterial = new Material((Shader)null) { name = id + "_weapon" };
            return fighter.gameObject;
        }

        /// <summary>A visual that ends by itself after a second, or loops until stopped.</summary>
        private static GameObject Visual(string name, float deadTime)
        {
            var visual = Add<AutoDestruct>(name);
            visual.DeadTime = deadTime;
            Add<ParticleSystem>("Particles", visual.transform);
            return visual.gameObject;
        }

        private static EffectController Effect(string id)
        {
            switch (id)
            {
                case "ice_block":
                    var ice = Add<IceBlockEffectController>(id);
                    ice.EffectPrefab = Host.Prefab(() => Add<IceRockController>("IceRock").gameObject);
                    return ice;
                case "invisibility":
                    var invisibility = Add<InvisibilityEffectController>(id);
                    invisibility.NewMaterial = new Material((Shader)null) { name = "invisible" };
                    invisibility.NewWeaponMaterial = new Material((Shader)null) { name = "invisible_weapon" };
                    return invisibility;
                case "polymorph":
                case "werebear":
                    var morph = Add<PolimorphEffectController>(id);
                    morph.EffectPrefab = Host.Prefab(() => Visual("Puff", 1));
                    morph.MorfPrefab = Host.Prefab(() => Fighter(id == "werebear" ? "bear" : "sheep"));
                    return morph;
                case "bleeding":
                case "healing_touch":
                    var tick = Add<TickEffectController>(id);
                    tick.TickEffectPrefab = Host.Prefab(() => Visual("Tick", 1));
                    return tick;
                default:
                    var simple = Add<SimpleEffectController>(id);
                    simple.EffectPrefab = Host.Prefab(() => Visual("Loop", 100));
                    simple.EffectAnimatinBool = id == "stun" ? "Stun" : string.Empty;
                    return simple;
            }
        }
    }
}
