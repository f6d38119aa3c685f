/*
 * Sends named custom events through Unity Analytics, and Send adds the player's uid to each one's
 * data. Init needs the manager's Player to be loaded already: it keeps the manager and makes one
 * ItemObserver for each character present at that time. Dispose disposes and forgets all the
 * observers, so a character added later has no observer unless Init runs again.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Sends the game's analytics events, each with the player's uid; watches the characters'
    /// equipment through an ItemObserver each.
    /// </summary>
    public class AnalyticsManager : ManagerBase
    {
        private GameManager _manager;
        private readonly List<ItemObserver> _observers = new List<ItemObserver>();

        /// <summary>
        /// Calling Init again without Dispose adds a second observer for each character.
        /// </summary>
        public override void Init(GameManager manager)
        {
            _manager = manager;
            foreach (var character in _manager.Player.Characters.Values)
            {
                _observers.Add(new ItemObserver(_manager, character));
            }
        }

        private void Send(string eventName, Dictionary<string, object> data)
        {
            // This overwrites any "uid" entry the caller put in the data.
            data["uid"] = _manager.Player.Uid;
            Analytics.CustomEvent(eventName, data);
        }

        public void SendStart()
        {
            Send("start", new Dictionary<string, object>());
        }

        public void SendMin()
        {
            Send("min", new Dictionary<string, object>());
        }

        public void SendExit()
        {
            Send("exit", new Dictionary<string, object>());
        }

        public void SendBattleStart(string characterId, int level)
        {
            Send("battle_start", new Dictionary<string, object> { { "character", characterId }, { "level", level } });
        }

        public void SendBattleFinish(long timeNow, bool isWin)
        {
            Send("battle_finish", new Dictionary<string, object> { { "time", timeNow }, { "win", isWin } });
        }

        public void SendChangeEquipment(string characterId, string item, int level)
        {
            Send("change_equipment", new Dictionary<string, object> { { "character", characterId }, { "item", item }, { "level", level } });
        }

        public override void Dispose()
        {
            foreach (var observer in _observers)
            {
                observer.Dispose();
            }
            _observers.Clear();
        }
    }
}
