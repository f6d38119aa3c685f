/*
 * Boots the game as a scene-persistent singleton and runs its clock and saving. Awake sets engine
 * options and calls Init, which loads References. The load callback reads stored data through
 * CryptoManager, and CreatePlayer builds the Player and initializes the other managers, passing
 * this instance to each. A coroutine waits until UpdateShiftTs supplies a server timestamp, then
 * opens the "menu" level. From then on Update advances TsNow each frame, pushes it to the Player
 * and saves after the Player reports a change, while LoadProgressNew can rebuild the Player and
 * managers from server data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Factory;
using Assets.Core.Models;
using Assets.Core.Models.Characters;
using Assets.Core.Models.Items;
using Assets.Core.SocialAuth;
using Assets.Core.SocialAuth.Auth;
using assets.platform;
using UnityEngine;

namespace Assets.Core.Manager
{
    public class GameManager : MonoBehaviour
    {
        public bool LogEnabled = true;

        public References References{ get; private set; }

        public Player Player{ get; private set; }

        public bool SaveReset;

        public static GameManager Instance;

        public AuthenticationManager AuthenticationManager;

        public RequestManager RequestManager;

        public GameSceneManager GameSceneManager;

        public SoundManager SoundManager;

        public AnalyticsManager AnalyticsManager;

        public BattleManager BattleManager;

        public ObjectsCacheManager CacheManager;

        public LoadManager LoadManager;

        public CryptoManager CryptoManager;

        public ModalDialogsManager ModalDialogsManager;

        public SocialServices SocialServices;

        public TransactionManager TransactionManager;

        public PaymentsManager PaymentsManager;

        /// <summary>
        /// Server-based time in seconds, set by UpdateShiftTs and advanced by wall-clock deltas in
        /// Update; read through TsNow.
        /// </summary>
        private double _tsNow;

        public double TsNow
        {
            get
            {
                return _tsNow;
            }
        }

        private DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// Wall-clock seconds since the Unix epoch at the last Update or UpdateShiftTs, used to
        /// measure how far to advance _tsNow.
        /// </summary>
        private double _prevUpdateTs;

        public string UrlServer{ get; private set; }

        public string UrlLoginServer{ get; private set; }

        private string _battleUrl = "http://203.0.113.10:32783/";

        public string BattleLoginUrl{ get; private set; }

        private string _mainUrl = "http://203.0.113.10:32787/";

        public string MainUrl
        {
            get
            {
                return _mainUrl;
            }
        }

        /// <summary>
        /// Raised on player creation and on each OnChangePlayer event; Update clears it before
        /// saving, so several changes within one frame cause a single save.
        /// </summary>
        private bool _isNeedSave;

        /// <summary>
        /// Stays false until the first UpdateShiftTs; until then Update neither ticks the Player
        /// nor saves, and WaitServer keeps waiting.
        /// </summary>
        private bool _isSetServerTs;

        public void Awake()
        {
            // When the variable is set it replaces the default main server address that SetUrl
            // builds on.
            _mainUrl = Environment.GetEnvironmentVariable("GAME_MAIN_URL") ?? _mainUrl;
            Input.multiTouchEnabled = false;
            Application.targetFrameRate = 30;
            Debug.logger.logEnabled = LogEnabled;
            BattleLoginUrl = _battleUrl + "1/";
            // Persisting the object across scene switches keeps the managers and Player alive when
            // GameSceneManager changes levels.
            DontDestroyOnLoad(gameObject);
            Instance = this;
            Init();
        }

        public void Init()
        {
            FactoryManager.Init();
            RequestManager.Init(this);
            References = new References(this);
            // The handler is attached before Load so it is in place even if loading finishes
            // immediately.
            References.OnLoad += OnLoadReferences;
            References.Load();
        }

        private void OnLoadReferences()
        {
            // Detaching here makes this handler run once per subscription.
            References.OnLoad -= OnLoadReferences;
            CryptoManager.Init(this);
            var data = CryptoManager.GetData(References);
            CreatePlayer(data);
        }

        private void CreatePlayer(Dictionary<string, object> node)
        {
            var id = 0;
            Player = new Player(id, References, node);
            // SetUrl reads the Player's Uid and Auth, so it must run after the Player exists.
            SetUrl();
            Player.OnChangePlayer += OnChangePlayer;
            // Schedules a save of the new Player on the first Update after the server time is
            // known.
            _isNeedSave = true;

            CacheManager.Init(this);
            SoundManager.Init(this);
            AnalyticsManager.Init(this);
            BattleManager.Init(this);
            GameSceneManager.Init(this);

            LoadManager.Init(this);
            ModalDialogsManager.Init(this);

            AuthenticationManager.Init(this);

            SocialServices = new SocialServices();
            SocialServices.Init(this);

            PaymentsManager.Init(this);

            TransactionManager.Init(this);
            TransactionManager.LoadTransaction();
            AnalyticsManager.SendStart();
            // The menu opens only once a server timestamp has arrived.
            StartCoroutine(WaitServer());
        }

        public void SetUrl()
        {
            UrlServer = MainUrl + Player.Uid + "/" + Player.Auth;
            UrlLoginServer = _battleUrl + Player.Uid + "/" + Player.Auth;
            Debug.Log(MainUrl + Player.Uid);
        }

        IEnumerator WaitServer()
        {
            while (!_isSetServerTs)
            {
                yield return new WaitForEndOfFrame();
            }
            GameSceneManager.SwitchLevel("menu", null);
        }

        private void OnChangePlayer()
        {
            _isNeedSave = true;
        }

        /// <summary>
        /// Resyncs _tsNow to the server value and resets the wall-clock reference, so the next
        /// Update adds only the time elapsed since this call.
        /// </summary>
        public void UpdateShiftTs(long ts)
        {
            if (!_isSetServerTs)
            {
                _isSetServerTs = true;
            }
            _tsNow = ts;
            _prevUpdateTs = (DateTime.UtcNow - _unixEpoch).TotalSeconds;
        }

        public void Update()
        {
            var currTs = (DateTime.UtcNow - _unixEpoch).TotalSeconds;
            var delta = currTs - _prevUpdateTs;
            // A gap over two seconds, such as after a pause, is replaced by Time.deltaTime; a
            // 10-second gap therefore advances _tsNow by one frame's time instead of 10.
            if (delta > 2f)
            {
                delta = Time.deltaTime;
            }
            _tsNow += delta;
            _prevUpdateTs = currTs;

            if (Player != null && _isSetServerTs)
            {
                // The Player receives whole seconds; the fraction stays in _tsNow for later
                // frames.
                Player.UpdateTime((long)_tsNow);
                if (_isNeedSave)
                {
                    _isNeedSave = false;
                    CryptoManager.SaveData(Player);
                }
            }
        }

        public void OnApplicationPause(bool pause)
        {
            if (Player == null)
            {
                return;
            }
            // On resume, analytics is notified and a running battle is abandoned by returning to
            // the menu.
            if (!pause)
            {
                AnalyticsManager.SendMin();
                if (Player.IsBattleStarted)
                {
                    GameSceneManager.SwitchLevel("menu", null);
                }
            }
        }

        public void OnApplicationQuit()
        {
            if (Player == null)
            {
                return;
            }
            AnalyticsManager.SendExit();
        }

        /// <summary>
        /// Stops coroutines, including WaitServer, and disposes the managers; LoadProgressNew calls
        /// it before rebuilding them.
        /// </summary>
        public void Dispose()
        {
            StopAllCoroutines();
            AuthenticationManager.Dispose();
            GameSceneManager.Dispose();
            SoundManager.Dispose();
            AnalyticsManager.Dispose();
            BattleManager.Dispose();
            CacheManager.Dispose();
            LoadManager.Dispose();
            CryptoManager.Dispose();
            ModalDialogsManager.Dispose();
            TransactionManager.Dispose();
            SocialServices.Dispose();
            PaymentsManager.Dispose();
        }

        /// <summary>
        /// Expects a JSON object with "result" and "data"; an empty response or any result other
        /// than "ok" just returns to the menu.
        /// </summary>
        public void LoadProgressNew(string responce)
        {
            if (string.IsNullOrEmpty(responce))
            {
                GameSceneManager.SwitchLevel("menu", null);
                return;
            }
            var node = (Dictionary<string, object>)fastJSON.JSON.Parse(responce);
            var result = node.GetString("result", string.Empty);
            if (result == "ok")
            {
                // Data is decoded before Dispose, which also disposes CryptoManager, and
                // CryptoManager is initialized again before CreatePlayer uses it. Since
                // _isSetServerTs is still true, the restarted WaitServer opens the menu without
                // waiting.
                var data = CryptoManager.GetData(References, node.GetString("data", string.Empty));
                Dispose();
                CryptoManager.Init(this);
                CreatePlayer(data);
            }
            else
            {
                GameSceneManager.SwitchLevel("menu", null);
            }
        }
    }
}
