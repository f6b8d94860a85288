using System;
using System.IO;

namespace Example
{
    /// <summary>Starts the program on the montage (default) or on Mode 2D and runs the user's commands.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string screen = args.Length > 0 ? args[0] : "montage";
            if (screen != "montage" && screen != "mode2d")
            {
                Console.Error.WriteLine("usage: Example [montage|mode2d]");
                return 2;
            }
            string persistent = Environment.GetEnvironmentVariable("RENTARA_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RentaRa");
            var host = new Host(Console.In, Console.Out);
            host.Start(screen, persistent);
            host.Run();
            return 0;
        }
    }
}
