/*
 * One granted reward: an id (gold, energy or an item) and its amount.
 */
namespace Assets.Core.Models.Reward
{
    public class RewardItem
    {
        public string Id { get; private set; }
        public int Amount { get; private set; }

        public RewardItem(string id, int amount)
        {
            Id = id;
            Amount = amount;
        }
    }
}
