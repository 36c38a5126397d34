using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LegalReviewServer;

namespace BelraRia.Tests
{
    /// <summary>
    /// Where the tests' own servers listen: a free localhost port, and the review server stand-in's sample data.
    /// </summary>
    static class LocalServer
    {
        public static readonly string SampleData = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ReviewServer).Assembly.CodeBase).LocalPath), "SampleData");

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
