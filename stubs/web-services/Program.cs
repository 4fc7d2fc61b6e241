/*
 * Stand-in for the maker's web services, which can't be had here (README, "Stand-ins").
 * Start: mono WebServicesStandIn.exe PORT DATA_FOLDER — listens on 127.0.0.1:PORT until stopped.
 */
namespace WebServicesStandIn
{
    using System;
    using System.Threading;

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: WebServicesStandIn PORT DATA_FOLDER");
                return 2;
            }

            var server = new StandInServer(port, args[1]);
            server.Start();
            Console.WriteLine("Serving {0} at {1}", args[1], server.Address);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
