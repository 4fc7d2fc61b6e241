/*
 * Stand-in for the maker's web services, which can't be had here: sign-in, downloads, tracking,
 * entitlement, profile, the error-notification SOAP service, the installer configuration XML and the
 * installer files. It listens on loopback only, on the port it is given (0: any free one), and serves
 * from the data folder it is given; README ("Stand-ins") says what the folder holds. The paths are
 * those of the programs' configurations (020's DownloadsService and embedded configs); the host part
 * of a URL is not looked at, so requests sent through a proxy set to this server are served as well.
 */
namespace WebServicesStandIn
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Threading;

    public class StandInServer : IDisposable
    {
        private static readonly Regex FileLocationPath = new Regex("^/downloads/v1/files/([^/]+)/location$", RegexOptions.IgnoreCase);
        private static readonly Regex TrackingPath = new Regex("^/tracking/v1/(metrics|errors|events)$", RegexOptions.IgnoreCase);
        private static readonly Regex RangeHeader = new Regex(@"^bytes=(\d*)-(\d*)$");

        private readonly TcpListener listener;
        private readonly string dataFolder;
        private readonly Accounts accounts;
        private readonly Downloads downloads;
        private readonly Received received;

        public StandInServer(int port, string dataFolder)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.dataFolder = Path.GetFullPath(dataFolder);
            this.accounts = new Accounts(this.dataFolder);
            this.downloads = new Downloads(this.dataFolder, this.accounts);
            this.received = new Received(this.dataFolder, this.accounts);
        }

        public string Address
        {
            get { return string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)this.listener.LocalEndpoint).Port); }
        }

        public void Start()
        {
            this.listener.Start();
            new Thread(this.Accept) { IsBackground = true, Name = "WebServicesStandIn" }.Start();
        }

        public void Dispose()
        {
            this.listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => this.Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    Request request = Request.Read(stream);
                    if (request == null)
                    {
                        return;
                    }

                    Response response;
                    try
                    {
                        response = this.Handle(request);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("{0} {1}: {2}", request.Method, request.Path, e);
                        response = Response.Error(500, e.Message);
                    }

                    response.Write(stream, request.Method == "HEAD");
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private Response Handle(Request request)
        {
            string path = request.Path.TrimEnd('/');
            bool post = request.Method == "POST";
            Match match;
            switch (path.ToLowerInvariant())
            {
                case "/login":
                    return this.accounts.Authorize(request);
                case "/desktop/redirect":
                    return this.accounts.HandToDesktop(request);
                case "/v2/oauth/vendor/token":
                case "/v2/fed/vendor/token":
                    return post ? this.accounts.Token(request) : Response.Error(405, "post_only");
                case "/profile/v1/me":
                    return this.accounts.Profile(request);
                case "/entitlement/v1/subscription-remainders":
                    return this.downloads.SubscriptionRemainders(request);
                case "/downloads/v1/signup":
                    return this.accounts.SignUp(request);
                case "/downloads/v1/releases/public":
                    return this.downloads.Releases(request, false, false);
                case "/downloads/v1/releases/purchased":
                    return this.downloads.Releases(request, true, false);
                case "/downloads/v1/releases/purchased/msi":
                    return this.downloads.Releases(request, true, true);
                case "/downloads/v1/licenses":
                    return this.received.Licence(request);
                case "/errornotificationservice.svc":
                    return this.received.ErrorNotification(request);
            }

            if (path.StartsWith("/downloads/v1/configurations/", StringComparison.OrdinalIgnoreCase))
            {
                return this.downloads.Configuration(path.Substring("/downloads/v1/configurations/".Length));
            }

            if ((match = FileLocationPath.Match(path)).Success)
            {
                return this.downloads.FileLocation(request, match.Groups[1].Value, this.Address);
            }

            if (post && (match = TrackingPath.Match(path)).Success)
            {
                return this.received.Track(request, match.Groups[1].Value.ToLowerInvariant());
            }

            return request.Method == "GET" || request.Method == "HEAD" ? this.ServeFile(request) : Response.Error(404, "not_found");
        }

        // Any other path is a file of the data folder (installer configuration XML, installer files),
        // with byte ranges as a resumed download asks for them.
        private Response ServeFile(Request request)
        {
            string file = Path.GetFullPath(Path.Combine(this.dataFolder, request.Path.TrimStart('/')));
            if (!file.StartsWith(this.dataFolder + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
            {
                return Response.Error(404, "not_found");
            }

            byte[] content = File.ReadAllBytes(file);
            Match range = RangeHeader.Match(request.Headers["Range"] ?? string.Empty);
            if (!range.Success)
            {
                var whole = new Response(200, "application/octet-stream", content);
                whole.Headers["Accept-Ranges"] = "bytes";
                return whole;
            }

            long length = content.Length;
            long first = range.Groups[1].Value.Length > 0 ? long.Parse(range.Groups[1].Value) : Math.Max(0, length - long.Parse(range.Groups[2].Value));
            long last = range.Groups[1].Value.Length > 0 && range.Groups[2].Value.Length > 0 ? Math.Min(long.Parse(range.Groups[2].Value), length - 1) : length - 1;
            if (first > last)
            {
                var unsatisfiable = new Response(416, "text/plain", new byte[0]);
                unsatisfiable.Headers["Content-Range"] = "bytes */" + length;
                return unsatisfiable;
            }

            var part = new byte[last - first + 1];
            Array.Copy(content, first, part, 0, part.Length);
            var partial = new Response(206, "application/octet-stream", part);
            partial.Headers["Accept-Ranges"] = "bytes";
            partial.Headers["Content-Range"] = string.Format("bytes {0}-{1}/{2}", first, last, length);
            return partial;
        }
    }
}
