// Stand-in for the extension's online server: starts the server on 127.0.0.1 (port from the first argument,
// 8471 by default; a table of businesses as the second, businesses.csv beside the program by default) until the
// process ends. The product finds it through global properties: BAOServerURL (http://127.0.0.1:8471),
// GeoEnrichmentServiceUrl (http://127.0.0.1:8471) for the online business listings, BingSearchServiceUrl
// (http://127.0.0.1:8471/webservices/v1/searchservice/searchservice.svc) for the web search.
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
                if (args.Length > 1)
                    server.BusinessesFile = args[1];
                server.Start();
                Console.WriteLine("Online services on " + server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
