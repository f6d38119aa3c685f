// Stand-in for the game's HTTP server, which is not here: it serves the purchase calls the game
// makes, on 127.0.0.1. Every user it has not seen yet starts with the purchases of the seed file
// (a JSON list of { "id", "order", "ts" }), all unused.
//   GET /{uid}/{auth}/transactions_unused_get -> {"result":"ok","ts":..,"unused":[..],"used":[..]}
//   GET /{uid}/{auth}/transactions_use        -> moves the unused to used; {"result":"ok","ts":..}
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _seed;
        private readonly Dictionary<string, Purchases> _users = new Dictionary<string, Purchases>();

        private class Purchases
        {
            public List<JsonElement> Unused = new List<JsonElement>();
            public List<JsonElement> Used = new List<JsonElement>();
        }

        /// <summary>Listens on the given port, or a free one when it is 0.</summary>
        public Server(string purchasesFile, int port = 0)
        {
            _seed = File.ReadAllText(purchasesFile);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; private set; }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                var answer = parts.Length == 3 ? Answer(parts[0], parts[2]) : null;
                context.Response.StatusCode = answer == null ? 404 : 200;
                var body = Encoding.UTF8.GetBytes(answer ?? "{\"result\":\"error\"}");
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Answer(string uid, string call)
        {
            lock (_users)
            {
                Purchases purchases;
                if (!_users.TryGetValue(uid, out purchases))
                {
                    purchases = _users[uid] = new Purchases { Unused = JsonSerializer.Deserialize<List<JsonElement>>(_seed) };
                }
                var answer = new Dictionary<string, object> { { "result", "ok" }, { "ts", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
                if (call == "transactions_unused_get")
                {
                    answer["unused"] = purchases.Unused;
                    answer["used"] = purchases.Used;
                }
                else if (call == "transactions_use")
                {
                    purchases.Used.AddRange(purchases.Unused);
                    purchases.Unused.Clear();
                }
                else
                {
                    return null;
                }
                return JsonSerializer.Serialize(answer);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
