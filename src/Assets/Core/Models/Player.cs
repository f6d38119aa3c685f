/*
 * Holds a player's name, credentials, gold, energy, characters, items and social link, parsed from
 * a node and written back under the same keys by Serialize. The same class serves the saved player
 * and the bots that BattleManager builds. Item changes on any character, changes from
 * SocialConnect and every reward all lead to Changed, which raises OnChangePlayer. Health and
 * attack are looked up through References by the character's current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Characters;
using Assets.Core.Models.Characters.Levels.Views;
using Assets.Core.Models.Items;
using Assets.Core.Models.Reward;
using Assets.framework.models.social_connect;

namespace Assets.Core.Models
{
    /// <summary>
    /// The player's saved state, read from its node and written back by Serialize. Every change
    /// raises OnChangePlayer, which is what saves it.
    /// </summary>
    public class Player
    {
        public Action OnChangePlayer;

        private readonly References _references;

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Uid { get; private set; }
        public string Auth { get; private set; }
        public int Gold { get; private set; }
        public int Energy { get; private set; }
        public bool IsBattleStarted { get; set; }
        public long TimeNow { get; private set; }
        public Dictionary<string, CharacterModel> Characters { get; private set; }
        public CharacterModel CurrentCharacter { get; private set; }
        public Dictionary<string, ItemModel> Items { get; private set; }
        public SocialConnect SocialConnect { get; private set; }

        /// <summary>
        /// A node without a uid is a new player, who gets a fresh uid and auth.
        /// </summary>
        public Player(int id, References references, Dictionary<string, object> node)
        {
            Id = id;
            _references = references;
            Name = node.GetString("name", string.Empty);
            Uid = node.GetString("uid", string.Empty);
            Auth = node.GetString("auth", string.Empty);
            // A saved player keeps its uid and auth; only an empty uid brings new ones, and then
            // any auth in the node is replaced as well.
            if (string.IsNullOrEmpty(Uid))
            {
                Uid = Guid.NewGuid().ToString("N");
                Auth = Guid.NewGuid().ToString("N");
            }
            Gold = node.GetInt("gold", 0);
            Energy = node.GetInt("energy", 0);
            Characters = node.GetNode("characters").ToDictionary(c => c.Key, c => new CharacterModel(c.Key, (Dictionary<string, object>)c.Value));
            // The "current" id must name one of the node's characters, or this throws
            // KeyNotFoundException.
            CurrentCharacter = Characters[node.GetString("current", string.Empty)];
            foreach (var character in Characters.Values)
                character.OnChangeItem += (slot, item) => Changed();
            // Items are saved as id-to-level numbers; Convert.ToInt32 accepts whatever numeric
            // type the JSON parser gives.
            Items = node.GetNode("items").ToDictionary(i => i.Key, i => new ItemModel(i.Key, Convert.ToInt32(i.Value)));
            SocialConnect = new SocialConnect(node.GetNode("social"));
            SocialConnect.OnChange += Changed;
        }

        private void Changed()
        {
            if (OnChangePlayer != null)
                OnChangePlayer();
        }

        public void UpdateTime(long ts)
        {
            TimeNow = ts;
        }

        private LevelView GetLevel(string characterId)
        {
            // Finds the character's view, then the LevelView for the character's current level; a
            // level missing from that view's Levels throws KeyNotFoundException.
            return _references.CharacterViews[characterId].Levels[Characters[characterId].CurrentLevel];
        }

        public int GetHealth(string characterId)
        {
            return GetLevel(characterId).Health;
        }

        public int GetAttack(string characterId)
        {
            return GetLevel(characterId).Attack;
        }

        public RewardResult BattleAward(bool isWin)
        {
            return Award(isWin ? "win" : "lose");
        }

        public RewardResult GoldChestAward()
        {
            return Award("gold_chest");
        }

        public void RewardEnergy(int amount)
        {
            // No upper bound is applied to energy here.
            Energy += amount;
            Changed();
        }

        /// <summary>
        /// Grants the rewards listed under the key: gold and energy add to their counts, any other
        /// id is an item, new at level 1 or raised by one level.
        /// </summary>
        private RewardResult Award(string key)
        {
            var result = new RewardResult();
            foreach (Dictionary<string, object> node in _references.GetNode("rewards").GetList(key))
            {
                var item = new RewardItem(node.GetString("id", string.Empty), node.GetInt("amount", 1));
                // For example, an entry with id "sword" and amount 5 raises an owned sword by one
                // level, or adds it at level 1, while the 5 is only recorded in the result.
                if (item.Id == "gold")
                    Gold += item.Amount;
                else if (item.Id == "energy")
                    Energy += item.Amount;
                else if (Items.ContainsKey(item.Id))
                    Items[item.Id].CurrentLevel++;
                else
                    Items[item.Id] = new ItemModel(item.Id, 1);
                result.Items.Add(item);
            }
            // Raised once after all entries, even when the list is empty.
            Changed();
            return result;
        }

        /// <summary>
        /// Id, IsBattleStarted and TimeNow are not written, so each load sets them afresh.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "name", Name },
                { "uid", Uid },
                { "auth", Auth },
                { "gold", Gold },
                { "energy", Energy },
                { "current", CurrentCharacter.Id },
                { "characters", Characters.ToDictionary(c => c.Key, c => (object)c.Value.Serialize()) },
                { "items", Items.ToDictionary(i => i.Key, i => (object)i.Value.CurrentLevel) },
                { "social", SocialConnect.Serialize() }
            };
        }
    }
}
