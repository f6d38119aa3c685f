/*
 * Turns each entry of the two lists into a TransactionModel and gathers them by id in one
 * TransactionList per list. Each entry takes its description from the node named by its id in the
 * references' "transaction" section. Read looks up that section again for each entry.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Transaction
{
    /// <summary>
    /// The player's purchases from the server's answer: its "unused" and "used" lists of
    /// { "id", "order", "ts" }.
    /// </summary>
    public class Transactions
    {
        public TransactionList UnusedTransaction { get; private set; }
        public TransactionList UsedTransaction { get; private set; }

        public Transactions(References references, Dictionary<string, object> node)
        {
            UnusedTransaction = Read(references, node.GetList("unused"));
            UsedTransaction = Read(references, node.GetList("used"));
        }

        private static TransactionList Read(References references, List<object> items)
        {
            var result = new TransactionList();
            // The foreach casts each item to a dictionary, so an entry that is not a JSON object
            // throws InvalidCastException.
            foreach (Dictionary<string, object> item in items)
            {
                var id = item.GetString("id", string.Empty);
                result.AddItem(new TransactionModel(id, item.GetString("order", string.Empty), item.GetInt("ts", 0), references.GetNode("transaction").GetNode(id)));
            }
            return result;
        }
    }
}
