using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using UnityEngine;

namespace Assets.Core.Manager
{
    /// <summary>
    /// Sends the game's requests to its server, each in a coroutine. CountFail counts the failed
    /// tries since the last success.
    /// </summary>
    public class RequestManager : ManagerBase
    {
        private const float RetryDelay = 1f;

        private GameManager _manager;

        public int CountFail { get; private set; }

        public override void Init(GameManager manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// A request that fails every one of its tries completes with an empty answer, then
        /// calls onFail with the last error. With syncTime the answer's "ts" sets the server
        /// time.
        /// </summary>
        public void SendGetRequest(int attempts, string url, Dictionary<string, string> parameters, Action<string> onComplete, Action<string> onFail, bool syncTime)
        {
            if (parameters != null && parameters.Count > 0)
            {
                url += "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            }
            StartCoroutine(Request(attempts, url, onComplete, onFail, syncTime));
        }

        private IEnumerator Request(int attempts, string url, Action<string> onComplete, Action<string> onFail, bool syncTime)
        {
            string error = null;
            for (int i = 0; i < attempts; i++)
            {
                if (i > 0)
                {
                    yield return new WaitForSeconds(RetryDelay);
                }

                var www = new WWW(url);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    CountFail = 0;
                    if (syncTime)
                    {
                        var node = (Dictionary<string, object>)fastJSON.JSON.Parse(www.text);
                        _manager.UpdateShiftTs(long.Parse(node.GetString("ts", "0")));
                    }
                    if (onComplete != null)
                        onComplete(www.text);
                    yield break;
                }

                error = www.error;
                CountFail++;
                Debug.Log("request failed: " + error);
            }

            if (onComplete != null)
                onComplete(string.Empty);
            if (onFail != null)
                onFail(error);
        }

        public override void Dispose()
        {
            StopAllCoroutines();
            _manager = null;
        }
    }
}
