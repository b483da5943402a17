// Stand-in for the game's web service, written for this project: the console entry point.
//   dotnet run --project stubs/JerseyServer -- --port 5080 --data DIR
using System;
using System.Threading;

namespace JerseyServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 5080;
            string data = "jersey-data";
            for (int i = 0; i < args.Length; i += 2)
            {
                if (i + 1 >= args.Length)
                {
                    Console.Error.WriteLine("usage: JerseyServer [--port 5080] [--data DIR]");
                    return 2;
                }
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else
                {
                    Console.Error.WriteLine("usage: JerseyServer [--port 5080] [--data DIR]");
                    return 2;
                }
            }
            var server = Server.Start(port, data);
            Console.WriteLine("[JerseyServer] listening on " + server.BaseUrl + ", data in " + server.DataDir);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
