/*
 * Reads one character from its saved node, lets SetItem change an equipped item, and writes the
 * character back in the same shape through Serialize. Player listens to OnChangeItem on each of
 * its characters to learn of item changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Characters
{
    /// <summary>
    /// One of the player's characters: its level, the ids of its skill modifiers and the item it
    /// wears in each slot.
    /// </summary>
    public class CharacterModel
    {
        public Action<string, string> OnChangeItem;

        public string Id { get; private set; }
        public int CurrentLevel { get; private set; }
        public List<string> Modifers { get; private set; }
        public Dictionary<string, string> Items { get; private set; }

        public CharacterModel(string id, Dictionary<string, object> node)
        {
            Id = id;
            // A node without a level gives level 1.
            CurrentLevel = node.GetInt("level", 1);
            Modifers = node.GetList("modifers").Select(m => m.ToString()).ToList();
            // Item values are stored as strings, so Serialize writes them back as strings whatever
            // JSON type they had.
            Items = node.GetNode("items").ToDictionary(i => i.Key, i => i.Value.ToString());
        }

        public void SetItem(string slot, string item)
        {
            // Adds the slot if it held nothing before.
            Items[slot] = item;
            if (OnChangeItem != null)
                OnChangeItem(slot, item);
        }

        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "level", CurrentLevel },
                { "modifers", Modifers.Cast<object>().ToList() },
                { "items", Items.ToDictionary(i => i.Key, i => (object)i.Value) }
            };
        }
    }
}
