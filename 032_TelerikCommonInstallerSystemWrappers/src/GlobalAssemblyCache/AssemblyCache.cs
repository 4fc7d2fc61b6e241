using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Telerik.CommonInstaller.SystemWrappers.GlobalAssemblyCache
{
    /// <summary>
    /// Lists the global assembly cache from its folders: under Windows the GAC* folders of the
    /// .NET 4 and the older cache, under Mono the gac folder beside the framework. Each assembly
    /// stands in a folder named after it, one subfolder per entry named
    /// "[v4.0_]version_culture_publickeytoken".
    /// </summary>
    public class AssemblyCache
    {
        private const string NeutralCulture = "neutral";
        private const string EntryNameFormatString = "{0}, Version={1}, Culture={2}, PublicKeyToken={3}";

        public IEnumerable<AssemblyName> AllGacEntries
        {
            get
            {
                return GetCacheDirectories()
                    .Where(Directory.Exists)
                    .SelectMany(Directory.GetDirectories)
                    .SelectMany(assemblyDirectory => Directory.GetDirectories(assemblyDirectory)
                        .Select(entryDirectory => ToAssemblyName(Path.GetFileName(assemblyDirectory), Path.GetFileName(entryDirectory))));
            }
        }

        private static IEnumerable<string> GetCacheDirectories()
        {
            string windowsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            foreach (string root in new[] { Path.Combine(windowsDirectory, "Microsoft.NET", "assembly"), Path.Combine(windowsDirectory, "assembly") })
            {
                if (Directory.Exists(root))
                {
                    foreach (string cacheDirectory in Directory.GetDirectories(root, "GAC*"))
                    {
                        yield return cacheDirectory;
                    }
                }
            }

            string frameworkDirectory = Path.GetDirectoryName(typeof(object).Assembly.Location);
            yield return Path.Combine(Path.GetDirectoryName(frameworkDirectory), "gac");
        }

        private static AssemblyName ToAssemblyName(string name, string entry)
        {
            string[] parts = entry.Split('_');
            int count = parts.Length;
            string culture = parts[count - 2].Length == 0 ? NeutralCulture : parts[count - 2];
            return new AssemblyName(string.Format(EntryNameFormatString, name, parts[count - 3], culture, parts[count - 1]));
        }
    }
}
