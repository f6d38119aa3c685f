/*
 * Groups purchase records by id, one list per id holding every record added under it; removing the
 * last record of an id also drops the id.
 */
using System.Collections.Generic;

namespace Assets.Core.Models.Transaction
{
    /// <summary>
    /// Purchases by transaction id.
    /// </summary>
    public class TransactionList : Dictionary<string, List<TransactionModel>>
    {
        public void AddItem(TransactionModel model)
        {
            if (!ContainsKey(model.Id))
                this[model.Id] = new List<TransactionModel>();
            this[model.Id].Add(model);
        }

        public void RemoveItem(TransactionModel model)
        {
            List<TransactionModel> models;
            // A missing id or record changes nothing, and records match by reference because the
            // model does not override Equals.
            if (TryGetValue(model.Id, out models) && models.Remove(model) && models.Count == 0)
                Remove(model.Id);
        }
    }
}
