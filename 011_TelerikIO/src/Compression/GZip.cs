/*
 * Compresses a byte array into gzip format entirely in memory. The input is wrapped in a read
 * stream and copied in 1024-byte chunks through a GZipStream that writes into a second memory
 * stream, whose bytes are returned.
 */
using System.IO;
using System.IO.Compression;

namespace Telerik.IO.Compression
{
    public class GZip : IArchivator
    {
        private const int BufferSize = 1024;

        public byte[] Compress(byte[] array)
        {
            using (MemoryStream sourceStream = new MemoryStream(array))
            {
                using (MemoryStream targetStream = new MemoryStream())
                {
                    using (GZipStream compressedStream = new GZipStream(targetStream, CompressionMode.Compress))
                    {
                        this.CopyStream(sourceStream, compressedStream);
                    }

                    // This runs after the GZipStream's using block has ended, because disposing it
                    // writes the final compressed block and the gzip footer into targetStream.
                    return targetStream.ToArray();
                }
            }
        }

        private void CopyStream(Stream sourceStream, Stream targetStream)
        {
            byte[] buffer = new byte[BufferSize];
            int position;

            while ((position = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                targetStream.Write(buffer, 0, position);
            }
        }
    }
}
