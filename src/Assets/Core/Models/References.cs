/*
 * Load parses the references TextAsset with fastJSON, builds typed views for five sections keyed
 * by each entry's id, and then raises OnLoad. Other sections stay raw and are reached through
 * GetNode, which Player uses for rewards and CryptoManager for the default player. Load must run
 * before any view property or GetNode is used, because until then they are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Manager;
using Assets.Core.Models.Audio;
using Assets.Core.Models.Characters.Views;
using Assets.Core.Models.Effects;
using Assets.Core.Models.SkillModifers;
using Assets.Core.Models.Skills;
using UnityEngine;

namespace Assets.Core.Models
{
    /// <summary>
    /// The game data, read from Resources/references: the views of its sections and the raw nodes
    /// of the others.
    /// </summary>
    public class References
    {
        public Action OnLoad;

        private readonly GameManager _manager;
        private Dictionary<string, object> _node;

        public Dictionary<string, CharacterView> CharacterViews { get; private set; }
        public Dictionary<string, SkillView> SkillViews { get; private set; }
        public Dictionary<string, EffectView> EffectViews { get; private set; }
        public Dictionary<string, SkillModiferView> SkillModiferViews { get; private set; }
        public Dictionary<string, AudioView> AudioViews { get; private set; }

        public References(GameManager manager)
        {
            _manager = manager;
        }

        public void Load()
        {
            _node = (Dictionary<string, object>)fastJSON.JSON.Parse(Resources.Load<TextAsset>("references").text);
            // Each section must be a JSON object of id to entry object; an entry that is not an
            // object makes the cast in Views throw InvalidCastException.
            CharacterViews = Views("characters", (id, node) => new CharacterView(id, node));
            SkillViews = Views("skills", (id, node) => new SkillView(id, node));
            EffectViews = Views("effects", (id, node) => new EffectView(id, node));
            SkillModiferViews = Views("skill_modifers", (id, node) => new SkillModiferView(id, node));
            AudioViews = Views("sounds", (id, node) => new AudioView(id, node));

            if (OnLoad != null)
                OnLoad();
        }

        private Dictionary<string, T> Views<T>(string key, Func<string, Dictionary<string, object>, T> create)
        {
            // Each entry's key becomes both the dictionary key and the Id passed to the view.
            return GetNode(key).ToDictionary(item => item.Key, item => create(item.Key, (Dictionary<string, object>)item.Value));
        }

        public Dictionary<string, object> GetNode(string key)
        {
            return _node.GetNode(key);
        }
    }
}
