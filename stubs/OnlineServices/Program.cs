// Stand-in for the extension's online server: starts the server on 127.0.0.1 (port from the first argument,
// 8471 by default) until the process ends. The product finds it through the global property BAOServerURL.
using System;
using System.Threading;

namespace OnlineServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : OnlineServer.DEFAULT_PORT;
            using (OnlineServer server = new OnlineServer(port))
            {
                server.Start();
                Console.WriteLine("Online services on " + server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
