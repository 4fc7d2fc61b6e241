/*
 * Compresses a byte array in memory to GZip format by copying it through a GZipStream into a
 * memory buffer.
 */
using System.IO;
using System.IO.Compression;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public class GZip : IArchivator
{
    public byte[] Compress(byte[] value)
    {
        using (var source = new MemoryStream(value))
        {
            using (var destination = new MemoryStream())
            {
                using (var gzip = new GZipStream(destination, CompressionMode.Compress))
                {
                    CopyStream(source, gzip);
                }

                // This runs after the GZipStream is disposed, which flushes the final block and
                // footer and also closes destination. MemoryStream.ToArray still works on a closed
                // stream.
                return destination.ToArray();
            }
        }
    }

    private void CopyStream(Stream sourceStream, Stream targetStream)
    {
        var buffer = new byte[1024];
        int count;
        while ((count = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            targetStream.Write(buffer, 0, count);
        }
    }
}
