/*
 * Stand-in for the maker's sign-in service (a plain stand-in): the users of <data>/users.json, the
 * authorize page (no login form: it signs in the first user and redirects back with a code), the
 * token endpoint (authorization code, password, refresh token and client credentials grants), the
 * user's profile and sign-up. Only codes and tokens it issued are accepted.
 */
namespace WebServicesStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class Accounts
    {
        private static readonly string[] PrivateFields = { "Password", "Products", "Subscriptions" };

        private readonly object syncRoot = new object();
        private readonly string usersFile;
        private readonly Dictionary<string, JObject> codes = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> accessTokens = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> refreshTokens = new Dictionary<string, JObject>();

        public Accounts(string dataFolder)
        {
            this.usersFile = Path.Combine(dataFolder, "users.json");
        }

        // GET {authorize}?client_id&redirect_uri&response_type=code&state
        public Response Authorize(Request request)
        {
            string redirectUri = request.Query["redirect_uri"];
            JObject user = this.LoadUsers().FirstOrDefault();
            // Any non-empty client_id is accepted, and redirect_uri is not compared with an
            // address registered for that client, whereas an OAuth 2.0 authorization server checks
            // both before it issues a code.
            if (string.IsNullOrEmpty(request.Query["client_id"]) || string.IsNullOrEmpty(redirectUri) || request.Query["response_type"] != "code" || user == null)
            {
                return Response.Error(400, "invalid_request");
            }

            string code = this.Issue(this.codes, user);
            string separator = redirectUri.Contains("?") ? "&" : "?";
            return Response.Redirect(redirectUri + separator + "code=" + Uri.EscapeDataString(code) + "&state=" + Uri.EscapeDataString(request.Query["state"] ?? string.Empty));
        }

        // The desktop redirect page: hands the code on to the loopback port that the state starts with.
        public Response HandToDesktop(Request request)
        {
            string state = request.Query["state"] ?? string.Empty;
            int end = state.IndexOf("--", StringComparison.Ordinal);
            int port;
            if (!int.TryParse(end < 0 ? state : state.Substring(0, end), out port))
            {
                return Response.Error(400, "invalid_state");
            }

            return Response.Redirect(string.Format("http://127.0.0.1:{0}/?code={1}", port, Uri.EscapeDataString(request.Query["code"] ?? string.Empty)));
        }

        // POST {token}: the grant in a form body or in the query; the client by Basic auth or client_id.
        public Response Token(Request request)
        {
            // Only the client's id is looked at: the password half of a Basic header is dropped
            // and no client secret is needed, whereas an OAuth 2.0 token endpoint authenticates a
            // confidential client before it honours any grant.
            if (string.IsNullOrEmpty(ClientId(request)))
            {
                return Response.Error(401, "invalid_client");
            }

            JObject user = null;
            string refreshToken = null;
            switch (request.Query["grant_type"])
            {
                case "authorization_code":
                    // The code is removed as it is redeemed, so a second exchange of the same code
                    // gives invalid_grant; unlike OAuth 2.0, the redirect_uri and client it was
                    // issued for are not compared.
                    user = this.Redeem(this.codes, request.Query["code"], true);
                    break;
                case "password":
                    user = this.LoadUsers().FirstOrDefault(u => (string)u["Email"] == request.Query["username"] && (string)u["Password"] == request.Query["password"]);
                    break;
                case "refresh_token":
                    refreshToken = request.Query["refresh_token"];
                    user = this.Redeem(this.refreshTokens, refreshToken, false);
                    break;
                case "client_credentials":
                    return Response.Json(new { access_token = this.Issue(this.accessTokens, null), token_type = "bearer", expires_in = 3600 });
            }

            if (user == null)
            {
                return Response.Error(400, "invalid_grant");
            }

            // expires_in claims an hour, but nothing here ever removes an access or refresh token,
            // so each one stays accepted for as long as this process runs.
            return Response.Json(new JObject
            {
                ["access_token"] = this.Issue(this.accessTokens, user),
                ["refresh_token"] = refreshToken ?? this.Issue(this.refreshTokens, user),
                ["token_type"] = "bearer",
                ["expires_in"] = 3600,
                ["user_info"] = PublicInfo(user)
            });
        }

        public Response Profile(Request request)
        {
            JObject user = this.SignedInUser(request);
            if (user == null)
            {
                return Response.Error(401, "invalid_token");
            }

            JObject profile = PublicInfo(user);
            profile["countryId"] = user["Country"];
            return Response.Json(profile);
        }

        // POST sign-up: a new user from the posted user info; 409 when the e-mail is taken.
        public Response SignUp(Request request)
        {
            if (!this.IsIssued(request))
            {
                return Response.Error(401, "invalid_token");
            }

            JObject user = JObject.Parse(request.BodyText);
            if (string.IsNullOrEmpty((string)user["Email"]) || string.IsNullOrEmpty((string)user["Password"]))
            {
                return Response.Error(400, "email_and_password_required");
            }

            lock (this.syncRoot)
            {
                List<JObject> users = this.LoadUsers();
                if (users.Any(u => string.Equals((string)u["Email"], (string)user["Email"], StringComparison.OrdinalIgnoreCase)))
                {
                    return Response.Error(409, "email_taken");
                }

                user["Id"] = Guid.NewGuid().ToString();
                users.Add(user);
                File.WriteAllText(this.usersFile, JsonConvert.SerializeObject(users, Formatting.Indented));
            }

            return Response.Json(PublicInfo(user), 201);
        }

        public bool IsIssued(Request request)
        {
            lock (this.syncRoot)
            {
                return this.accessTokens.ContainsKey(Bearer(request));
            }
        }

        public JObject SignedInUser(Request request)
        {
            lock (this.syncRoot)
            {
                JObject user;
                this.accessTokens.TryGetValue(Bearer(request), out user);
                return user;
            }
        }

        private static string Bearer(Request request)
        {
            string authorization = request.Headers["Authorization"] ?? string.Empty;
            return authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7).Trim() : string.Empty;
        }

        private static string ClientId(Request request)
        {
            string authorization = request.Headers["Authorization"] ?? string.Empty;
            if (authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string pair = Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                return Uri.UnescapeDataString(pair.Split(':')[0]);
            }

            return request.Query["client_id"];
        }

        private static JObject PublicInfo(JObject user)
        {
            var info = (JObject)user.DeepClone();
            foreach (string field in PrivateFields)
            {
                info.Remove(field);
            }

            return info;
        }

        private List<JObject> LoadUsers()
        {
            return File.Exists(this.usersFile)
                ? JArray.Parse(File.ReadAllText(this.usersFile)).Cast<JObject>().ToList()
                : new List<JObject>();
        }

        private string Issue(Dictionary<string, JObject> issued, JObject user)
        {
            string value = Guid.NewGuid().ToString("N");
            lock (this.syncRoot)
            {
                issued.Add(value, user);
            }

            return value;
        }

        private JObject Redeem(Dictionary<string, JObject> issued, string value, bool once)
        {
            lock (this.syncRoot)
            {
                JObject user;
                if (value == null || !issued.TryGetValue(value, out user))
                {
                    return null;
                }

                if (once)
                {
                    issued.Remove(value);
                }

                return user;
            }
        }
    }
}
