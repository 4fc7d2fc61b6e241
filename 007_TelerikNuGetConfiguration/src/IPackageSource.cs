/*
 * Contract for one configured package source: its URI, name and stored credentials, plus a way to
 * attach new credentials.
 */
using System;
using NuGet.Configuration;

namespace Telerik.NuGet.Configuration
{
    public interface IPackageSource
    {
        Uri SourceUri { get; }

        string Name { get; }

        bool AreCredentialsSaved { get; }

        global::NuGet.Configuration.PackageSourceCredential Credentials { get; }

        void AddCredentials(string username, string password, bool storePasswordInClearText);
    }
}
