using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Telerik.CommonInstaller.DataAccess;
using WebServicesStandIn;

namespace Telerik.CommonInstaller.Tests.Services
{
    /// <summary>
    /// The web services stand-in (stubs/web-services), started once for the test run on a free loopback
    /// port with a temporary data folder that the tests fill. The programs are pointed at it by settings
    /// only: COMMONINSTALLER_SERVICES_ADDRESS for 020's embedded configurations, and the process's
    /// default web proxy (loopback bypassed) for the fixed addresses of 004's service and 027's files.
    /// Tests using it go in the "Services" collection.
    /// </summary>
    public static class ServicesStandIn
    {
        public const string Collection = "Services";

        private static readonly Lazy<StandInServer> Server = new Lazy<StandInServer>(Start);

        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));

        /// <summary>The data folder of the running server.</summary>
        public static string DataFolder
        {
            get
            {
                GC.KeepAlive(Server.Value);
                return Folder;
            }
        }

        public static string Address
        {
            get { return Server.Value.Address; }
        }

        /// <summary>The programs' web service client, initialized once its endpoints point at the server.</summary>
        public static RuntimeServiceClient RuntimeServiceClient
        {
            get
            {
                // It reads its endpoints when it is made: the server's address is set first.
                GC.KeepAlive(Server.Value);
                RuntimeServiceClient.InitializeService("Tests");
                return RuntimeServiceClient.Instance;
            }
        }

        public static void Write(string relativePath, string content)
        {
            string file = Path.Combine(DataFolder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }

        public static void Delete(string relativePath)
        {
            File.Delete(Path.Combine(DataFolder, relativePath));
        }

        /// <summary>What the server has received of a kind (metrics, errors, events, error-notifications).</summary>
        public static JObject[] Received(string kind)
        {
            string file = Path.Combine(DataFolder, "received", kind + ".log");
            return File.Exists(file) ? File.ReadAllLines(file).Select(JObject.Parse).ToArray() : new JObject[0];
        }

        private static StandInServer Start()
        {
            Directory.CreateDirectory(Folder);
            var server = new StandInServer(0, Folder);
            server.Start();
            Environment.SetEnvironmentVariable("COMMONINSTALLER_SERVICES_ADDRESS", server.Address);
            WebRequest.DefaultWebProxy = new WebProxy(server.Address, true);
            return server;
        }
    }
}
