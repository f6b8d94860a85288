// Stand-in for the outside geocoding service: runs it from the command line until killed or Ctrl+C.
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace Geocoding
{
    public static class Program
    {
        /// <summary>Usage: Geocoding [port] (default 8787). SIGINT or SIGTERM stops it cleanly.</summary>
        public static int Main(string[] args)
        {
            int port = GeocodingServer.DefaultPort;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("usage: Geocoding [port]");
                return 2;
            }
            using ManualResetEventSlim stop = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = context =>
            {
                context.Cancel = true;
                stop.Set();
            };
            using PosixSignalRegistration sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
            using PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);
            GeocodingServer server;
            try
            {
                server = GeocodingServer.Start(port);
            }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine($"Geocoding stand-in cannot listen on port {port}: {e.Message}");
                return 1;
            }
            using (server)
            {
                Console.WriteLine($"Geocoding stand-in listening on {server.BaseUrl}");
                stop.Wait();
            }
            Console.WriteLine("Geocoding stand-in stopped");
            return 0;
        }
    }
}
