/*
 * Stand-in for the maker's downloads and entitlement services: the installer configurations of
 * <data>/configurations/{code}.json, the releases of <data>/releases.json (free and trial releases are
 * public; purchased ones go to a signed-in user whose "Products" name them), file locations on this
 * server (<data>/files/{name}), and the subscription reminders of the signed-in user.
 */
namespace WebServicesStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Newtonsoft.Json.Linq;

    public class Downloads
    {
        private const string Purchase = "Purchase";
        private static readonly string[] DownloadTypes = { null, "Free", Purchase, "Trial" };

        private readonly string dataFolder;
        private readonly Accounts accounts;

        public Downloads(string dataFolder, Accounts accounts)
        {
            this.dataFolder = dataFolder;
            this.accounts = accounts;
        }

        public Response Configuration(string code)
        {
            string file = Path.Combine(this.dataFolder, "configurations", Path.GetFileName(code) + ".json");
            return File.Exists(file) ? Response.Json(JToken.Parse(File.ReadAllText(file))) : Response.Error(404, "no_such_configuration");
        }

        // GET releases: public, purchased or purchased MSI, for productCodes and optional fileTags.
        public Response Releases(Request request, bool purchased, bool msiOnly)
        {
            JObject user = this.accounts.SignedInUser(request);
            if (purchased && user == null)
            {
                return Response.Error(401, "sign_in_required");
            }

            string[] productCodes = Split(request.Query["productCodes"]);
            string[] fileTags = request.Query["fileTags"] == null ? null : Split(request.Query["fileTags"]);
            var releases = new JArray();
            foreach (JObject release in this.LoadReleases().Where(r => productCodes.Contains((string)r["ProductCode"])))
            {
                if (purchased != (TypeOf(release) == Purchase) || (purchased && !Owns(user, release)))
                {
                    continue;
                }

                var files = ((JArray)release["Files"] ?? new JArray()).Cast<JObject>()
                    .Where(f => fileTags == null || ((JArray)f["Tags"] ?? new JArray()).Any(t => fileTags.Contains((string)t)))
                    .Where(f => !msiOnly || ((string)f["Name"]).EndsWith(".msi", StringComparison.OrdinalIgnoreCase));
                var copy = (JObject)release.DeepClone();
                copy["Files"] = new JArray(files);
                releases.Add(copy);
            }

            return Response.Json(releases);
        }

        // GET a file's location: a URL on this server; a purchased file only for the user who owns it.
        public Response FileLocation(Request request, string fileId, string serverAddress)
        {
            JObject release;
            JObject file = this.FindFile(fileId, out release);
            if (file == null)
            {
                return Response.Error(404, "no_such_file");
            }

            if (TypeOf(release) == Purchase && !Owns(this.accounts.SignedInUser(request), release))
            {
                return Response.Error(403, "not_purchased");
            }

            return Response.Json(serverAddress + "files/" + Uri.EscapeDataString((string)file["Name"]));
        }

        // GET reminders: the user's subscriptions expiring from daysAgo days back to daysAfter days on.
        public Response SubscriptionRemainders(Request request)
        {
            JObject user = this.accounts.SignedInUser(request);
            if (user == null)
            {
                return Response.Error(401, "sign_in_required");
            }

            DateTime from = DateTime.UtcNow.Date.AddDays(-int.Parse(request.Query["daysAgo"]));
            DateTime to = DateTime.UtcNow.Date.AddDays(int.Parse(request.Query["daysAfter"]) + 1);
            var reminders = ((JArray)user["Subscriptions"] ?? new JArray()).Cast<JObject>()
                .Where(s => (DateTime)s["ExpirationDate"] >= from && (DateTime)s["ExpirationDate"] < to);
            return Response.Json(new JArray(reminders));
        }

        private static string[] Split(string list)
        {
            return (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
        }

        // The download type as 020's DownloadType names it, whether the data writes it as a name or a number.
        private static string TypeOf(JObject release)
        {
            JToken type = release["DownloadType"];
            return type == null ? null : type.Type == JTokenType.Integer ? DownloadTypes[(int)type] : (string)type;
        }

        private static bool Owns(JObject user, JObject release)
        {
            return user != null && ((JArray)user["Products"] ?? new JArray()).Any(p => (string)p == (string)release["ProductCode"]);
        }

        private JObject FindFile(string fileId, out JObject release)
        {
            foreach (JObject candidate in this.LoadReleases())
            {
                JObject file = ((JArray)candidate["Files"] ?? new JArray()).Cast<JObject>()
                    .FirstOrDefault(f => string.Equals((string)f["Id"], fileId, StringComparison.OrdinalIgnoreCase));
                if (file != null)
                {
                    release = candidate;
                    return file;
                }
            }

            release = null;
            return null;
        }

        private IEnumerable<JObject> LoadReleases()
        {
            string file = Path.Combine(this.dataFolder, "releases.json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).Cast<JObject>() : Enumerable.Empty<JObject>();
        }
    }
}
