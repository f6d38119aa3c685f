/*
 * Reads a character's description: its prefab, its auto attack and skill ids, and its stats for
 * each level.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Characters.Levels.Views;

namespace Assets.Core.Models.Characters.Views
{
    public class CharacterView
    {
        public string Id { get; private set; }
        public string Prefab { get; private set; }
        public string AutoAttack { get; private set; }
        public List<string> Skills { get; private set; }
        public Dictionary<int, LevelView> Levels { get; private set; }

        public CharacterView(string id, Dictionary<string, object> descrNode)
        {
            Id = id;
            Prefab = descrNode.GetString("prefab", string.Empty);
            AutoAttack = descrNode.GetString("auto_attack", string.Empty);
            Skills = descrNode.GetList("skills").Select(s => s.ToString()).ToList();
            // Level keys are JSON strings such as "1" and "2", parsed to ints so Player can index
            // Levels by a character's CurrentLevel; a key that is not a number throws
            // FormatException.
            Levels = descrNode.GetNode("levels").ToDictionary(l => int.Parse(l.Key), l => new LevelView((Dictionary<string, object>)l.Value));
        }
    }
}
