/*
 * Copies a source stream to its end through one 81920-byte buffer (4096 × 20), writing each chunk
 * as soon as it is read.
 */
using System.IO;


namespace Telerik.CommonInstaller.Operations
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Copies all bytes from source to destination
        /// </summary>
        /// <param name="source">Source stream</param>
        /// <param name="destination">Destination stream</param>
        public static void CopyTo(this Stream source, Stream destination)
        {
            int readLen;
            const int bufferSize = 4096 * 20;
            byte[] buffer = new byte[bufferSize];

            // A read of 0 marks the end of the stream. Shorter reads are still written using their
            // actual length.
            while ((readLen = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, readLen);
            }
        }

    }
}
