using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Characters.Levels.Views
{
    /// <summary>
    /// A character's stats at one level; Speed is the time between auto attacks.
    /// </summary>
    public class LevelView
    {
        public int Health { get; private set; }
        public int Attack { get; private set; }
        public float Speed { get; private set; }

        public LevelView(Dictionary<string, object> descrNode)
        {
            Health = descrNode.GetInt("health", 0);
            Attack = descrNode.GetInt("attack", 0);
            Speed = descrNode.GetFloat("speed", 1f);
        }
    }
}
