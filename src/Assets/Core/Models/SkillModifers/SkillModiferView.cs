using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.SkillModifers
{
    /// <summary>
    /// Changes one skill of the characters that have it: each value in its node overwrites the
    /// skill's own.
    /// </summary>
    public class SkillModiferView
    {
        public string Id { get; private set; }
        public string SkillId { get; private set; }
        public Dictionary<string, object> Values { get; private set; }

        public SkillModiferView(string id, Dictionary<string, object> descrNode)
        {
            Id = id;
            SkillId = descrNode.GetString("skill", string.Empty);
            Values = descrNode;
        }
    }
}
