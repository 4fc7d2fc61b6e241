/*
 * Provides one shared hashing service, created lazily behind a lock, whose only operation turns a
 * string into a Base64 digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Telerik.Licensing
{
    internal class HashService : IHashingService
    {
        private static readonly object serviceLock = new object();
        private static IHashingService service = null;

        /// <summary>
        /// Initializes a new instance of <see cref="HashService"/> class.
        /// </summary>
        private HashService()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="IHashingService"/> interface.
        /// </summary>
        public static IHashingService GetInstance()
        {
            // This is a double check: the outer test skips the lock once the service exists, and
            // the inner one stops two threads that both saw null from creating two instances.
            if (service == null)
            {
                lock (serviceLock)
                {
                    if (service == null)
                    {
                        service = new HashService();
                    }
                }
            }

            return service;
        }

        public string Sha256(string input)
        {
            // Hashes the UTF-8 bytes with SHA-1, which gives a 20-byte digest, so the Base64
            // result is always 28 characters ending in one '='.
            var sha = new SHA1CryptoServiceProvider();
            var bytesToHash = Encoding.UTF8.GetBytes(input);
            var hash = sha.ComputeHash(bytesToHash);

            return Convert.ToBase64String(hash);
        }
    }
}
