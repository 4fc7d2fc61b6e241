namespace Telerik.IO.Compression
{
    /// <summary>
    /// Represents compression/decompression service.
    /// </summary>
    public interface IArchivator
    {
        /// <summary>
        /// Compresses array of bytes.
        /// </summary>
        /// <param name="value">An array of bytes to compress.</param>
        /// <returns>An array of bytes in compressed format.</returns>
        byte[] Compress(byte[] value);
    }
}
