/*
 * Wraps a NuGet.Configuration package source so the rest of the library can work through
 * IPackageSource. Every property reads through to the wrapped NuGet object. Setting credentials
 * replaces that object's Credentials, so the change is what the provider later saves. Equality and
 * hashing delegate to the wrapped NuGet source, which lets LINQ Union in the repository merge a
 * new or updated entry with an equal loaded one.
 */
using System;
using NuGet.Configuration;

namespace Telerik.NuGet.Configuration
{
    internal class PackageSource : IPackageSource, IEquatable<PackageSource>
    {
        private readonly global::NuGet.Configuration.PackageSource source;

        public PackageSource(global::NuGet.Configuration.PackageSource packageSource)
        {
            source = packageSource;
        }

        public PackageSource(string source, string name)
        {
            this.source = new global::NuGet.Configuration.PackageSource(source, name);
        }

        public PackageSource(string source, string name, string username, string password, bool storePasswordInClearText)
        {
            this.source = new global::NuGet.Configuration.PackageSource(source, name);

            // Credentials are created under the source name, matching the key that AddCredentials
            // uses later.
            Source.Credentials = global::NuGet.Configuration.PackageSourceCredential.FromUserInput(name, username, password, storePasswordInClearText, validAuthenticationTypesText: null);
        }

        public global::NuGet.Configuration.PackageSource Source { get { return source; } }
        
        public global::NuGet.Configuration.PackageSourceCredential Credentials { get { return Source.Credentials; } }
        
        public Uri SourceUri { get { return Source.SourceUri; } }
        
        public string Name { get { return Source.Name; } }

        /// <summary>
        /// True whenever any credential object is attached; it does not check whether the password
        /// is empty.
        /// </summary>
        public bool AreCredentialsSaved { get { return Source.Credentials != null; } }

        public void AddCredentials(string username, string password, bool storePasswordInClearText)
        {
            // Replaces, rather than merges, any credentials already on the wrapped source.
            Source.Credentials = global::NuGet.Configuration.PackageSourceCredential.FromUserInput(Source.Name, username, password, storePasswordInClearText, validAuthenticationTypesText: null);
        }

        public bool Equals(PackageSource other)
        {
            if (other == null)
            {
                return false;
            }

            return Source.Equals(other.Source);
        }

        public override bool Equals(object obj)
        {
            var o = obj as PackageSource;
            if (o != null)
            {
                return Equals(o);
            }

            // Any object that is not a PackageSource, including another IPackageSource
            // implementation, falls back to reference equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Source.GetHashCode();
        }
    }
}
