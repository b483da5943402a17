// Stand-in for the game's web service, written for this project: the HTTP side. Listens on 127.0.0.1
// (and localhost), checks the `token` header on the service's endpoints, serves the stored jersey files
// under /files/, and logs each request to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JerseyServer
{
    public partial class Server : IDisposable
    {
        static readonly HashSet<string> postEndpoints = new HashSet<string>
        {
            "Authenticate", "AuthenticateWithToken", "AuthenticateWithFacebookId",
            "SaveJersey", "CustomizeJersey", "BuyJersey", "SetJersey", "MarkVideoAsWatched",
        };

        readonly HttpListener listener;
        readonly object gate = new object();
        readonly TextWriter log;

        public int Port { get; }
        public string DataDir => store.Dir;
        /// <summary>"http://127.0.0.1:&lt;port&gt;/"</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        Server(HttpListener listener, int port, Store store, TextWriter log)
        {
            this.listener = listener;
            this.store = store;
            this.log = log;
            Port = port;
        }

        /// <summary>Starts the server on the port (0 picks a free one) over the data folder, which is
        /// seeded when it holds no users.json yet. The log goes to standard output unless given.</summary>
        public static Server Start(int port, string dataDir, TextWriter log = null)
        {
            var store = new Store(dataDir);
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                listener.Prefixes.Add("http://localhost:" + p + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 20)
                {
                    listener.Close();
                    continue;
                }
                var server = new Server(listener, p, store, TextWriter.Synchronized(log ?? Console.Out));
                Task.Run(server.Loop);
                return server;
            }
        }

        public void Stop()
        {
            try
            {
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            Stop();
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string path = req.Url.AbsolutePath.TrimStart('/');
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] body;
            try
            {
                if (path.StartsWith("files/"))
                {
                    body = ReadFile(path.Substring(6), ref type);
                    if (body == null)
                    {
                        status = 404;
                        body = Encoding.UTF8.GetBytes("Not found");
                        type = "text/plain";
                    }
                }
                else
                {
                    object answer;
                    bool known = path == "GetJerseys" || postEndpoints.Contains(path);
                    if (!known)
                    {
                        status = 404;
                        answer = Fail(path, "Unknown endpoint");
                    }
                    else if (req.Headers["token"] != Constants.HeaderToken)
                    {
                        status = 401;
                        answer = Fail(path, "Missing or wrong token header");
                    }
                    else if (req.HttpMethod != (path == "GetJerseys" ? "GET" : "POST"))
                    {
                        status = 405;
                        answer = Fail(path, "Method not allowed");
                    }
                    else
                    {
                        string text;
                        using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
                        {
                            text = r.ReadToEnd();
                        }
                        try
                        {
                            lock (gate)
                            {
                                answer = Call(path, text, req.QueryString);
                            }
                        }
                        catch (JsonException e)
                        {
                            status = 400;
                            answer = Fail(path, "Malformed request: " + e.Message);
                        }
                    }
                    body = Encoding.UTF8.GetBytes(Json.Text(answer, false));
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(Json.Text(Fail(path, "Server error: " + e.Message), false));
            }
            log.WriteLine("[JerseyServer] " + req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + status);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>A jersey's stored file, "folder/name", or null.</summary>
        byte[] ReadFile(string rest, ref string type)
        {
            string[] parts = rest.Split('/');
            if (parts.Length != 2 || !Store.FileNames.ContainsValue(parts[1]) || parts[0].Contains("..")
                || parts[0].Length == 0)
            {
                return null;
            }
            string file = Path.Combine(store.JerseyFolder(parts[0]), parts[1]);
            if (!File.Exists(file))
            {
                return null;
            }
            type = parts[1].EndsWith(".json") ? "application/json" : "image/png";
            return File.ReadAllBytes(file);
        }
    }
}
