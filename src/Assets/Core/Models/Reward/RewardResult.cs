using System.Collections.Generic;

namespace Assets.Core.Models.Reward
{
    /// <summary>
    /// What a battle, chest or purchase granted.
    /// </summary>
    public class RewardResult
    {
        public List<RewardItem> Items { get; private set; }

        public RewardResult()
        {
            Items = new List<RewardItem>();
        }
    }
}
