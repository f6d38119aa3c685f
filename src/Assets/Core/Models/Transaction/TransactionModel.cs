/*
 * Holds one purchase: the id, order and timestamp passed in, plus the reward type, amount and text
 * read from its description node, with empty text or 0 as the fallbacks.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Transaction
{
    /// <summary>
    /// One purchase: its id names its description in the "transaction" section.
    /// </summary>
    public class TransactionModel
    {
        public string Id { get; private set; }
        public string OrderId { get; private set; }
        public int Ts { get; private set; }
        public string TypeReward { get; private set; }
        public int Amount { get; private set; }
        public string Description { get; private set; }

        public TransactionModel(string id, string orderId, int ts, Dictionary<string, object> descriptionNode)
        {
            Id = id;
            OrderId = orderId;
            Ts = ts;
            // Transactions passes the same description node to every record with one id, so those
            // records share type, amount and text.
            TypeReward = descriptionNode.GetString("type", string.Empty);
            Amount = descriptionNode.GetInt("amount", 0);
            Description = descriptionNode.GetString("description", string.Empty);
        }
    }
}
