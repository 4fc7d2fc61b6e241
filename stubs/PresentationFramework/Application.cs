// Stand-in for WPF's PresentationFramework, which Mono lacks. Only what the tray notifier (016) calls
// when it builds its tray icon: Application.GetResourceStream for a "pack://application:,,,/{assembly};component/{path}"
// URI. As in WPF, the resource is read from the "{assembly}.g.resources" that the build puts into that
// assembly, under its lower-cased path; a resource that is not there throws IOException. Loaded only by
// the 016 tests (tests/P016), never by a program.
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Resources;

namespace System.Windows
{
    public class Application
    {
        private const string ComponentSeparator = ";component/";

        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = Uri.UnescapeDataString(uriResource.AbsolutePath).TrimStart('/');
            int separator = path.IndexOf(ComponentSeparator, StringComparison.OrdinalIgnoreCase);
            string assemblyName = path.Substring(0, separator);
            string resourceName = path.Substring(separator + ComponentSeparator.Length).ToLowerInvariant();

            Stream resources = Assembly.Load(assemblyName).GetManifestResourceStream(assemblyName + ".g.resources");
            if (resources != null)
            {
                using (var reader = new ResourceReader(resources))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        if ((string)entry.Key == resourceName)
                        {
                            return new StreamResourceInfo((Stream)entry.Value);
                        }
                    }
                }
            }

            throw new IOException(string.Format("Cannot locate resource '{0}'.", resourceName));
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}
