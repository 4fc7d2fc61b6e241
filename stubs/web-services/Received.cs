/*
 * Stand-in for the maker's tracking service (metrics, error reports, events), error-notification
 * SOAP service (AddNewErrorNotification over basicHttpBinding) and licence service, which, as a stand-in
 * for a licence server, refuses every licence it is asked for. What arrives is kept, one JSON object a
 * line, in <data>/received/{kind}.log, so that a test or a person can read it back.
 */
namespace WebServicesStandIn
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class Received
    {
        private const string AddNewErrorNotificationAction = "http://tempuri.org/IErrorNotificationService/AddNewErrorNotification";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://tempuri.org/";
        private static readonly XNamespace Contracts = "http://schemas.datacontract.org/2004/07/Telerik.WebSite.DataContracts";
        private static readonly XNamespace SupportContracts = "http://schemas.datacontract.org/2004/07/Telerik.WebSite.DataContracts.Support";

        private readonly object syncRoot = new object();
        private readonly string folder;
        private readonly Accounts accounts;
        private readonly string usersFile;
        private int supportThreadId;

        public Received(string dataFolder, Accounts accounts)
        {
            this.folder = Path.Combine(dataFolder, "received");
            this.usersFile = Path.Combine(dataFolder, "users.json");
            this.accounts = accounts;
        }

        // POST metrics, errors or events: any caller holding a token this server issued.
        public Response Track(Request request, string kind)
        {
            if (!this.accounts.IsIssued(request))
            {
                return Response.Error(401, "invalid_token");
            }

            this.Keep(kind, JObject.Parse(request.BodyText));
            return Response.Json(new { received = true });
        }

        // POST a licence request: kept with the caller's account, and refused.
        public Response Licence(Request request)
        {
            JObject licenceRequest = JObject.Parse(request.BodyText);
            licenceRequest["User"] = (string)this.accounts.SignedInUser(request)?["Email"];
            this.Keep("licenses", licenceRequest);
            return Response.Error(403, "no_licence_from_a_stand_in");
        }

        // The SOAP operation: anonymous (empty name) or a known user's name and password; the
        // feedback is kept and answered back with its support thread id.
        public Response ErrorNotification(Request request)
        {
            if ((request.Headers["SOAPAction"] ?? string.Empty).Trim('"') != AddNewErrorNotificationAction)
            {
                return Fault("Unknown action");
            }

            XElement operation = XDocument.Parse(request.BodyText).Root.Element(Soap + "Body").Element(Service + "AddNewErrorNotification");
            XElement feedback = operation.Element(Service + "generalFeedback");
            XElement user = operation.Element(Service + "user");
            string name = (string)user?.Element(Contracts + "Name") ?? string.Empty;
            if (name.Length > 0 && !this.IsUser(name, (string)user.Element(Contracts + "Password")))
            {
                return Fault("Invalid login credentials");
            }

            int threadId = Interlocked.Increment(ref this.supportThreadId);
            feedback.Element(SupportContracts + "SupportThreadId")?.SetValue(threadId);
            this.Keep("error-notifications", new JObject
            {
                ["Title"] = (string)feedback.Element(SupportContracts + "Title"),
                ["Description"] = (string)feedback.Element(SupportContracts + "Description"),
                ["ProductCode"] = (string)feedback.Element(SupportContracts + "ProductCode"),
                ["User"] = name,
                ["SupportThreadId"] = threadId
            });

            feedback.Name = Service + "AddNewErrorNotificationResult";
            var answer = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Service + "AddNewErrorNotificationResponse", feedback)));
            return new Response(200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting)));
        }

        private static Response Fault(string reason)
        {
            var fault = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Soap + "Fault",
                new XElement("faultcode", "s:Client"),
                new XElement("faultstring", reason),
                new XElement("detail", new XElement(XName.Get("string", "http://schemas.microsoft.com/2003/10/Serialization/"), reason)))));
            fault.SetAttributeValue(XNamespace.Xmlns + "s", Soap.NamespaceName);
            return new Response(500, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(fault.ToString(SaveOptions.DisableFormatting)));
        }

        private bool IsUser(string name, string password)
        {
            return File.Exists(this.usersFile) && JArray.Parse(File.ReadAllText(this.usersFile))
                .Any(u => string.Equals((string)u["Email"], name, StringComparison.OrdinalIgnoreCase) && (string)u["Password"] == password);
        }

        private void Keep(string kind, JObject item)
        {
            lock (this.syncRoot)
            {
                Directory.CreateDirectory(this.folder);
                File.AppendAllText(Path.Combine(this.folder, kind + ".log"), item.ToString(Formatting.None) + Environment.NewLine);
            }
        }
    }
}
