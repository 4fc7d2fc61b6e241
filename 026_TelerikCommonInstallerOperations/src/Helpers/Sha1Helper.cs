/*
 * Static helpers that compute a file's SHA-1 as an uppercase hex string and compare it with an
 * expected value without regard to case. The comparison rehashes the file on each call, and the
 * file can stay open in other processes meanwhile.
 */
using System;
using System.IO;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    internal static class Sha1Helper
    {
        public static bool CheckSHA1Hash(string fileLocation, string sha1Hash)
        {
            // Comparing ordinally without regard to case accepts expected hashes in either case. A
            // null expected value returns false.
            return string.Equals(
                GetSHA1Hash(fileLocation),
                sha1Hash,
                StringComparison.OrdinalIgnoreCase);
        }

        public static string GetSHA1Hash(string fileLocation)
        {
            var sb = new StringBuilder();

            // Throws if the file does not exist. FileShare.ReadWrite tolerates other open handles,
            // including writers.
            using (var fileStream = new FileStream(fileLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var md5 = SHA1.Create())
            {
                byte[] hashBytes = md5.ComputeHash(fileStream);
                for (int index = 0; index < hashBytes.Length; ++index)
                {
                    // SHA-1 yields 20 bytes, so two hex digits per byte give a 40-character
                    // result.
                    sb.Append(hashBytes[index].ToString("X2", CultureInfo.InvariantCulture));
                }
            }

            return sb.ToString();
        }
    }
}
