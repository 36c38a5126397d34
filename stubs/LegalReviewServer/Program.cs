// Stands in for the review server program: serves a data folder on a localhost port until Ctrl+C.
// Usage: mono LegalReviewServer.exe <data folder> <port>
using System;
using System.Threading;

namespace LegalReviewServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: mono LegalReviewServer.exe <data folder> <port>");
                return 2;
            }
            var server = new ReviewServer(args[0], int.Parse(args[1]));
            Console.WriteLine("Serving " + args[0] + " at " + server.Url + "API/V1/Facade.svc (Ctrl+C stops)");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
