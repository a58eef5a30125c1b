// Stand-in for the game's backend server (a game's server, not rebuilt): a plain loopback HTTP server
// answering the six URLs that src/BrasariaApi.cs calls. This file is the command-line entry point.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace BackendStandIn
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        // Usage: dotnet run --project stubs/Backend -- [--urls http://127.0.0.1:5080]
        public static int Main(string[] args)
        {
            string url = DefaultUrl;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) { url = args[++i]; }
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) { url = args[i].Substring("--urls=".Length); }
                else
                {
                    Console.Error.WriteLine("usage: Backend [--urls http://127.0.0.1:PORT]  (unknown argument: " + args[i] + ")");
                    return 2;
                }
            }

            BackendServer server;
            try
            {
                server = BackendServer.Start(url);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("backend: cannot start on " + url + ": " + e.Message);
                return 1;
            }

            using (server)
            using (ManualResetEventSlim stop = new ManualResetEventSlim(false))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, ctx => { ctx.Cancel = true; stop.Set(); }))
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                Console.WriteLine(server.BaseUrl);
                Console.WriteLine("backend: stand-in running; Ctrl+C to stop");
                stop.Wait();
                Console.WriteLine("backend: stopping");
            }
            return 0;
        }
    }
}
