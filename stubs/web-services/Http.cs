/*
 * Stand-in for the maker's web services: the HTTP/1.1 plumbing. A plain TCP listener on loopback, so
 * that requests sent through a proxy (absolute URL in the request line, any Host) are served too.
 * One request per connection; request bodies by Content-Length or chunked, gzip bodies unpacked.
 */
namespace WebServicesStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json;

    public class Request
    {
        public string Method { get; private set; }

        public string Path { get; private set; }

        public NameValueCollection Query { get; private set; }

        public NameValueCollection Headers { get; private set; }

        public byte[] Body { get; private set; }

        public string BodyText
        {
            get { return Encoding.UTF8.GetString(this.Body); }
        }

        public static Request Read(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return null;
            }

            string[] parts = requestLine.Split(' ');
            var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }

            if (string.Equals(headers["Expect"], "100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] goOn = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(goOn, 0, goOn.Length);
            }

            byte[] body = string.Equals(headers["Transfer-Encoding"], "chunked", StringComparison.OrdinalIgnoreCase)
                ? ReadChunked(stream)
                : ReadExactly(stream, int.Parse(headers["Content-Length"] ?? "0"));
            if (string.Equals(headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
            {
                using (var unpacked = new MemoryStream())
                using (var gzip = new GZipStream(new MemoryStream(body), CompressionMode.Decompress))
                {
                    gzip.CopyTo(unpacked);
                    body = unpacked.ToArray();
                }
            }

            // The target is a path, or a whole URL when the request came through a proxy.
            var target = new Uri(new Uri("http://localhost/"), parts[1]);
            var query = ParseForm(target.Query.TrimStart('?'));
            if ((headers["Content-Type"] ?? string.Empty).StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                // A name sent both in the URL and in a form body keeps both values, so Query[name]
                // reads them comma-joined: grant_type=a in the URL plus grant_type=b in the body
                // gives "a,b".
                query.Add(ParseForm(Encoding.UTF8.GetString(body)));
            }

            return new Request
            {
                Method = parts[0].ToUpperInvariant(),
                Path = Uri.UnescapeDataString(target.AbsolutePath),
                Query = query,
                Headers = headers,
                Body = body
            };
        }

        // name=value pairs joined by '&', escaped (System.Web's parser would swap Mono's configuration
        // system in a process that hosts the server).
        private static NameValueCollection ParseForm(string form)
        {
            var values = new NameValueCollection();
            foreach (string pair in form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                values.Add(Unescape(parts[0]), parts.Length > 1 ? Unescape(parts[1]) : string.Empty);
            }

            return values;
        }

        private static string Unescape(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }

            return line.ToString();
        }

        private static byte[] ReadExactly(Stream stream, int length)
        {
            var buffer = new byte[length];
            for (int read = 0, n; read < length; read += n)
            {
                n = stream.Read(buffer, read, length - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
            }

            return buffer;
        }

        private static byte[] ReadChunked(Stream stream)
        {
            using (var body = new MemoryStream())
            {
                for (int size; (size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0; ReadLine(stream))
                {
                    byte[] chunk = ReadExactly(stream, size);
                    body.Write(chunk, 0, size);
                }

                ReadLine(stream);
                return body.ToArray();
            }
        }
    }

    public class Response
    {
        public Response(int status, string contentType, byte[] body)
        {
            this.Status = status;
            this.ContentType = contentType;
            this.Body = body;
            this.Headers = new Dictionary<string, string>();
        }

        public int Status { get; private set; }

        public string ContentType { get; private set; }

        public byte[] Body { get; private set; }

        public Dictionary<string, string> Headers { get; private set; }

        public static Response Json(object value, int status = 200)
        {
            return new Response(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        public static Response Error(int status, string error)
        {
            return Json(new { error = error }, status);
        }

        public static Response Redirect(string location)
        {
            var response = new Response(302, "text/plain", new byte[0]);
            response.Headers["Location"] = location;
            return response;
        }

        public void Write(Stream stream, bool headersOnly)
        {
            var head = new StringBuilder();
            // The reason phrase is the HttpStatusCode member name, so 302 gives "Found" and 404
            // gives "NotFound" rather than the spaced standard phrase "Not Found".
            head.AppendFormat("HTTP/1.1 {0} {1}\r\n", this.Status, (HttpStatusCode)this.Status);
            head.AppendFormat("Content-Type: {0}\r\nContent-Length: {1}\r\nConnection: close\r\n", this.ContentType, this.Body.Length);
            foreach (KeyValuePair<string, string> header in this.Headers)
            {
                head.AppendFormat("{0}: {1}\r\n", header.Key, header.Value);
            }

            byte[] headBytes = Encoding.ASCII.GetBytes(head.Append("\r\n").ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            // With headersOnly the Content-Length above still gives the full body length, as a
            // reply to HEAD should, but no body bytes follow the headers.
            if (!headersOnly)
            {
                stream.Write(this.Body, 0, this.Body.Length);
            }
        }
    }
}
