/*
 * Contract for querying and editing package sources by their source string: listing, finding,
 * adding with or without credentials, adding credentials to an existing entry, removing matches
 * and reading stored credentials. Passwords arrive as SecureString.
 */
using System.Collections.Generic;
using System.Security;
using NuGet.Configuration;

namespace Telerik.NuGet.Configuration
{
    public interface IPackageSourceRepository
    {
        IEnumerable<IPackageSource> GetSources();

        IPackageSource FindFirstOrDefault(string source);

        void AddPackageSource(string source, string name);

        void AddPackageSource(string source, string name, string username, SecureString password);

        void AddPackageSourceCredentials(string source, string username, SecureString password);

        void RemoveMatchingPackageSources(string source);

        global::NuGet.Configuration.PackageSourceCredential GetPackageSourceCredential(string source);
    }
}
