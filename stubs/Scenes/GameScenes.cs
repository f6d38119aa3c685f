// Stand-in for the game's Unity scenes, which are editor files and are not here: each is built in
// code as a blank placeholder, its objects carrying the project's components with their inspector
// fields set, and handed to the engine stand-in for SceneManager.LoadScene.
using Assets.Core.Manager;
using assets.platform;
using Assets.Core.SocialAuth.Auth;
using UnityEngine;

namespace Scenes
{
    public static class GameScenes
    {
        public static void Register()
        {
            Host.Scenes["boot"] = Boot;
            Host.Scenes["menu"] = () => new GameObject("Menu");
            Host.Scenes["battle"] = () => new GameObject("Battle");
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
        }
    }
}
