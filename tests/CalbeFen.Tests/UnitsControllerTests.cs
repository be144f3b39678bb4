/*
 * Runs the repository server stub as a child process on a free loopback port and checks
 * UnitsController against the units it serves. The constructor waits until the server answers, and
 * Dispose kills the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace CalbeFen.Tests
{
    public class UnitsControllerTests : IDisposable
    {
        private readonly Process server;

        public UnitsControllerTests()
        {
            // Binding to port 0 lets the OS pick a free port, which is read back and then released
            // for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();

            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            server = Process.Start(new ProcessStartInfo("dotnet", $"RepositoryServer.dll --urls {url}") { WorkingDirectory = baseDirectory });
            File.WriteAllText(Path.Combine(baseDirectory, "config.xml"),
                $"<config><login></login><password></password><server>{url}</server></config>");

            using var http = new HttpClient();
            for (var i = 0; ; i++)
            {
                // Polls GET /user every 200 ms; the filter stops catching once i reaches 100, so
                // after about 20 s the error propagates and the test fails.
                try { http.GetAsync(url + "/user").Result.EnsureSuccessStatusCode(); return; }
                catch when (i < 100) { Thread.Sleep(200); }
            }
        }

        public void Dispose() => server.Kill();

        [Fact]
        public void GetUnits_ReturnsUnitsOfTheServer()
        {
            var units = new UnitsController().GetUnits();

            Assert.Equal(new[] { 101, 102, 103 }, units.Select(u => u.UnitId));
            Assert.Equal("Wydział Finansowy (WF)", units[0].ToString());
            Assert.Equal(new[] { false, true, true }, units.Select(u => u.EmptyPassword));
        }
    }
}
