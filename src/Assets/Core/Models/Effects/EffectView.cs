using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Battle;

namespace Assets.Core.Models.Effects
{
    /// <summary>
    /// An effect's description: Type is "buff" or "debuff", Blockers are what it forbids its
    /// target while it lasts, damage and heal hold one value per level of the one who set it.
    /// </summary>
    public class EffectView
    {
        private readonly Dictionary<string, object> _node;

        public string Id { get; private set; }
        public string Type { get; private set; }
        public string Prefab { get; private set; }
        public float Interval { get; private set; }
        public float HealModifer { get; private set; }
        public float DefenceModifer { get; private set; }
        public List<PlayerActionType> Blockers { get; private set; }

        public EffectView(string id, Dictionary<string, object> descrNode)
        {
            _node = descrNode;
            Id = id;
            Type = descrNode.GetString("type", "debuff");
            Prefab = descrNode.GetString("prefab", string.Empty);
            Interval = descrNode.GetFloat("interval", 1f);
            HealModifer = descrNode.GetFloat("heal_modifer", 1f);
            DefenceModifer = descrNode.GetFloat("defence_modifer", 1f);
            Blockers = descrNode.GetList("blockers").Select(b => (PlayerActionType)Enum.Parse(typeof(PlayerActionType), b.ToString())).ToList();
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
