/*
 * Reads a skill from a private copy of its node and exposes each field as a property that Read
 * fills. Update merges a SkillModiferView's values into that copy and reads again. The copy
 * constructor gives a separate view whose node Update can change without touching the original.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.SkillModifers;

namespace Assets.Core.Models.Skills
{
    /// <summary>
    /// A skill's description; damage and heal hold one value per character level.
    /// </summary>
    public class SkillView
    {
        private readonly Dictionary<string, object> _node;

        public string Id { get; private set; }
        public string SkillActionId { get; private set; }
        public string Requirement { get; private set; }
        public float Cooldown { get; private set; }
        public float Duration { get; private set; }
        public int LevelRequirement { get; private set; }
        public int Order { get; private set; }
        public bool CanCancel { get; private set; }
        public string Prefab { get; private set; }
        public string EffectId { get; private set; }
        public float EffectDuration { get; private set; }
        public float Interval { get; private set; }
        public float DamageModifer { get; private set; }
        public int Chance { get; private set; }

        public SkillView(string id, Dictionary<string, object> descrNode)
        {
            Id = id;
            // A shallow copy: Update replaces entries here without changing the caller's
            // dictionary, though nested lists and objects are still shared.
            _node = new Dictionary<string, object>(descrNode);
            Read();
        }

        public SkillView(SkillView view) : this(view.Id, view._node)
        {
        }

        public void Update(SkillModiferView modifer)
        {
            foreach (var item in modifer.Values)
            {
                // Every key of the modifier's node is merged, its own "skill" key included, and
                // keys it lacks keep their values; for example, a modifier with cooldown 2 turns a
                // cooldown-5 skill into a cooldown-2 one and leaves its damage unchanged.
                _node[item.Key] = item.Value;
            }
            Read();
        }

        private void Read()
        {
            // Without a skill_action key, the skill's own id is its action id.
            SkillActionId = _node.GetString("skill_action", Id);
            Requirement = _node.GetString("requirement", "none");
            Cooldown = _node.GetFloat("cooldown", 0f);
            Duration = _node.GetFloat("duration", 0f);
            LevelRequirement = _node.GetInt("level", 1);
            Order = _node.GetInt("order", 0);
            CanCancel = _node.GetBool("can_cancel", false);
            Prefab = _node.GetString("prefab", string.Empty);
            EffectId = _node.GetString("effect", string.Empty);
            EffectDuration = _node.GetFloat("effect_duration", 0f);
            Interval = _node.GetFloat("interval", 0f);
            DamageModifer = _node.GetFloat("damage_modifer", 1f);
            Chance = _node.GetInt("chance", 0);
        }

        public int GetDamage(int level)
        {
            return _node.GetByLevel("damage", level);
        }

        public int GetHeal(int level)
        {
            return _node.GetByLevel("heal", level);
        }
    }
}
