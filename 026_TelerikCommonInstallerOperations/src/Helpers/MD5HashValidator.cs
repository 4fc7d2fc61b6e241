/*
 * Computes a file's MD5 as an uppercase hex string and checks it against an expected hash without
 * regard to case. CheckIsHashValid rehashes the whole file on each call.
 */
using System;
using System.IO;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Telerik.CommonInstaller.Operations.Helpers
{
    internal class MD5HashValidator : IMD5HashValidator
    {
        public bool CheckIsHashValid(string fileLocation, string md5Hash)
        {
            // The ordinal case-insensitive comparison lets a lowercase expected hash match the
            // uppercase output. A null expected hash never matches, because the computed string is
            // never null.
            return string.Equals(this.GetMD5Hash(fileLocation), md5Hash, StringComparison.OrdinalIgnoreCase);
        }

        public string GetMD5Hash(string fileLocation)
        {
            var sb = new StringBuilder();

            // FileMode.Open throws if the file is missing. FileShare.ReadWrite lets other
            // processes keep the file open for reading or writing while it is hashed.
            using (var fileStream = new FileStream(fileLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var md5 = MD5.Create())
            {
                byte[] hashBytes = md5.ComputeHash(fileStream);
                for (int index = 0; index < hashBytes.Length; ++index)
                {
                    // "X2" gives two uppercase hex digits per byte, so the 16 MD5 bytes become a
                    // 32-character string.
                    sb.Append(hashBytes[index].ToString("X2", CultureInfo.InvariantCulture));
                }
            }

            return sb.ToString();
        }
    }
}
