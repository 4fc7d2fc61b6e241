/*
 * Implements source lookup and editing on top of an IPackageSourceProvider. It reads the full
 * source list, changes it in memory and writes the whole list back on every change. Sources are
 * matched by parsing the given string as a Uri and comparing scheme, host, port, path and query
 * case-insensitively, so user info and fragments are ignored. Passwords become plain strings only
 * for the span of a call and are wiped in a finally block afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using NuGet.Configuration;

namespace Telerik.NuGet.Configuration
{
    public class PackageSourceRepository : IPackageSourceRepository
    {
        private readonly IPackageSourceProvider packageSourceProvider;
        private readonly IStringConverter stringConverter;

        /// <summary>
        /// Uses the default StringConverter; the two-argument constructor lets a caller supply
        /// another converter.
        /// </summary>
        public PackageSourceRepository(IPackageSourceProvider packageSourceProvider) : 
            this(packageSourceProvider, new StringConverter())
        {      
        }

        public PackageSourceRepository(IPackageSourceProvider packageSourceProvider, IStringConverter stringConverter)
        {
            this.packageSourceProvider = packageSourceProvider;
            this.stringConverter = stringConverter;
        }

        public IEnumerable<IPackageSource> GetSources()
        {
            return this.packageSourceProvider.LoadPackageSources();
        }

        public IPackageSource FindFirstOrDefault(string source)
        {
            // new Uri throws for null or for strings that are not absolute URIs, and no lookup
            // happens in that case.
            Uri targetSource = new Uri(source);
            // Returns null when nothing matches; when several sources match, the first in load
            // order wins.
            return FindFirstOrDefault(targetSource, UriComponents.HttpRequestUrl);
        }

        public void AddPackageSource(string source, string name)
        {
            var packageSource = new PackageSource(source, name);

            AddPackageSource(packageSource);
        }

        public void AddPackageSource(string source, string name, string username, SecureString password)
        {
            // Starts as an empty string so the finally block has something to clear even if
            // conversion throws.
            string passwordString = string.Empty;

            try
            {
                passwordString = stringConverter.SecureStringToString(password);

                // Passing false keeps the password out of clear-text storage in the NuGet
                // credential.
                var packageSource = new PackageSource(source, name, username, passwordString, false);

                AddPackageSource(packageSource);
            }
            finally
            {
                stringConverter.ClearString(passwordString);
            }
        }

        public void AddPackageSourceCredentials(string source, string username, SecureString password)
        {
            var packageSource = FindFirstOrDefault(source);

            // An unknown source is ignored without error, and no credentials are stored.
            if (packageSource != null)
            {
                string passwordString = string.Empty;

                try
                {
                    passwordString = stringConverter.SecureStringToString(password);
                    packageSource.AddCredentials(username, passwordString, false);

                    // Writes back the whole list, with the updated source placed first.
                    UpdatePackageSource(packageSource);
                }
                finally
                {
                    stringConverter.ClearString(passwordString);
                }
            }
        }

        public void RemoveMatchingPackageSources(string source)
        {
            Uri targetSource = new Uri(source);
            // Every source matching the Uri is dropped, not just the first; if none match, the
            // unchanged list is still saved.
            RemoveMatchingPackageSources(targetSource, UriComponents.HttpRequestUrl);
        }

        public global::NuGet.Configuration.PackageSourceCredential GetPackageSourceCredential(string source)
        {
            // Unlike FindFirstOrDefault, this skips matching sources that have no credentials, so
            // a later duplicate that has credentials can still be found; returns null when no
            // match has any.
            var packageSource = this
                .packageSourceProvider
                .LoadPackageSources()
                .FirstOrDefault(s => Uri.Compare(s.SourceUri, new Uri(source), UriComponents.HttpRequestUrl, UriFormat.SafeUnescaped, StringComparison.InvariantCultureIgnoreCase) == 0 && s.Credentials != null);

            return packageSource?.Credentials;
        }

        private IPackageSource FindFirstOrDefault(Uri sourceUri, UriComponents uriComponents)
        {
            // Example: a stored source and a query that differ only in the letter case of the
            // host, or only by a fragment, compare as 0 and therefore match.
            IPackageSource resultPackageSource = packageSourceProvider.LoadPackageSources()
                .FirstOrDefault(s => Uri.Compare(s.SourceUri, sourceUri, uriComponents, UriFormat.SafeUnescaped, StringComparison.InvariantCultureIgnoreCase) == 0);

            return resultPackageSource;
        }

        private void RemoveMatchingPackageSources(Uri sourceUri, UriComponents uriComponents)
        {
            var resultPackageSources = packageSourceProvider.LoadPackageSources()
                .Where(s => Uri.Compare(s.SourceUri, sourceUri, uriComponents, UriFormat.SafeUnescaped, StringComparison.InvariantCultureIgnoreCase) != 0)
                .ToList();

            packageSourceProvider.SavePackageSources(resultPackageSources);
        }

        private void AddPackageSource(PackageSource packageSource)
        {
            var toSave = new List<PackageSource> {packageSource};

            var existing = packageSourceProvider.LoadPackageSources();

            // Union keeps the first of any equal pair, so the new source replaces an existing
            // entry equal to it and lands at the head of the saved list; unequal existing entries
            // follow in load order.
            var resultToSave = toSave.Union(existing).ToList();

            packageSourceProvider.SavePackageSources(resultToSave);
        }

        private void UpdatePackageSource(IPackageSource packageSource)
        {
            var toSave = new List<IPackageSource> {packageSource};
            var existing = packageSourceProvider.LoadPackageSources()
                .Where(s => s != packageSource);

            // Union compares with PackageSource equality, so the loaded copy equal to the updated
            // source is dropped and the updated one is saved first.
            var resultToSave = toSave.Union(existing);

            packageSourceProvider.SavePackageSources(resultToSave);
        }
    }
}
