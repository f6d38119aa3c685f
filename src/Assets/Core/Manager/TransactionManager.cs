/*
 * Fetches the player's unused purchase transactions from the server, grants a reward for each one
 * and moves them into the used set. LoadTransaction requests the list. OnComplete rebuilds
 * _transactions from the reply and, on a result of "ok", asks the server to mark them used.
 * OnCompleteUse then rewards every unused model locally. _transactions is only created in
 * OnComplete, so AddTransaction needs that reply to have arrived first.
 */
using System;
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models;
using Assets.Core.Models.Transaction;
using UnityEngine;

namespace Assets.Core.Manager
{
    public class TransactionManager : ManagerBase
    {
        private GameManager _manager;

        public Action<Models.Reward.RewardResult> OnReward;

        public override void Init(GameManager manager)
        {
            _manager = manager;
        }

        public void LoadTransaction()
        {
            _manager.RequestManager.SendGetRequest(1, _manager.UrlServer + "/transactions_unused_get", null, OnComplete, null, true);
        }

        void OnComplete(string responce)
        {
            Debug.Log(responce);
            // Starts from an empty set so that an empty or non-ok reply still leaves a usable
            // collection.
            _transactions = new Transactions(_manager.References, new Dictionary<string, object>());
            if (String.IsNullOrEmpty(responce))
                return;

            var node = (Dictionary<string, object>)fastJSON.JSON.Parse(responce);
            if (node.GetString("result", string.Empty) == "ok")
            {
                _transactions = new Transactions(_manager.References, node);
                UseAllUnusedTransaction();
            }
        }

        public TransactionModel GetTransaction(string id)
        {
            // Builds a detached model with no order id and a zero timestamp; it is not added to
            // _transactions.
            return new TransactionModel(id, string.Empty, 0, _manager.References.GetNode("transaction").GetNode(id));
        }


        public void AddTransaction(string id, string orderId, int ts)
        {
            Debug.Log("id add transaction " + id);
            var model = new TransactionModel(id, orderId, ts, _manager.References.GetNode("transaction").GetNode(id));
            _transactions.UnusedTransaction.AddItem(model);
        }

        private Transactions _transactions;

        public void UseAllUnusedTransaction()
        {
            _manager.RequestManager.SendGetRequest(1, _manager.UrlServer + "/transactions_use", null, OnCompleteUse, null, true);
        }

        void OnCompleteUse(string responce)
        {
            Debug.Log(responce);

            // Only an empty reply stops processing; the reply's content is not checked.
            if (String.IsNullOrEmpty(responce))
                return;

            // Models are gathered first and moved afterwards because removing from
            // UnusedTransaction while enumerating it would break the loop.
            List<TransactionModel> removingUnusedTransaction = new List<TransactionModel>();

            foreach (KeyValuePair<string, List<TransactionModel>> keyValuePair in _transactions.UnusedTransaction)
            {
                foreach (TransactionModel model in keyValuePair.Value)
                {
                    Reward(model);
                    removingUnusedTransaction.Add(model);
                }
            }

            foreach (TransactionModel model in removingUnusedTransaction)
            {
                _transactions.UnusedTransaction.RemoveItem(model);
                _transactions.UsedTransaction.AddItem(model);
            }
        }

        private void Reward(TransactionModel model)
        {
            // A gold chest reward is reported through OnReward; any other type grants energy equal
            // to Amount and raises no event.
            if (model.TypeReward == "gold_chest")
            {
                Models.Reward.RewardResult rewardResult = _manager.Player.GoldChestAward();
                if (OnReward != null)
                    OnReward(rewardResult);
                
                return;
            }
            
            _manager.Player.RewardEnergy(model.Amount);
        }

        public override void Dispose()
        {
            _manager = null;
        }
    }
}
