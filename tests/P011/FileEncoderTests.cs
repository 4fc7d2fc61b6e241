/*
 * Checks two helpers. The file encoder is expected to store text as the Base64 of its UTF-8 bytes,
 * replacing earlier content, and to read it back as text or XML. The GZip compressor's output must
 * decompress with the framework's GZipStream to the same bytes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Telerik.IO.Compression;
using Telerik.IO.FileSystem;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P011
{
    public class FileEncoderTests : IDisposable
    {
        /// <summary>
        /// A random name in the temporary folder, deleted by Dispose after each test. File.Delete
        /// does nothing when the file was never written, as in the GZip test.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            File.Delete(this.file);
        }

        [Fact]
        public void EncodedFileDecodesToTheSameTextAndXml()
        {
            // The non-ASCII letter shows whether the text goes through UTF-8 both ways.
            const string xml = "<AuthenticationData><Email>jörg@example.com</Email></AuthenticationData>";

            FileEncoder.Encode("old content", this.file);
            // Writing twice shows that Encode replaces the file: the Base64 comparison below would
            // fail if "old content" were still there.
            FileEncoder.Encode(xml, this.file);

            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)), File.ReadAllText(this.file));
            Assert.Equal(xml, FileEncoder.Decode(this.file));
            Assert.Equal("jörg@example.com", FileEncoder.DecodeToXmlDocument(this.file).SelectSingleNode("/AuthenticationData/Email").InnerText);
        }

        [Fact]
        public void GZipCompressedBytesDecompressToTheOriginal()
        {
            byte[] original = Encoding.UTF8.GetBytes(new string('x', 5000) + "{\"Type\":\"SessionStart\"}");

            byte[] compressed = new GZip().Compress(original);

            // The 5000 repeated characters make the input highly compressible, so the output is
            // expected to be shorter.
            Assert.True(compressed.Length < original.Length);
            using (var input = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                Assert.Equal(original, output.ToArray());
            }
        }
    }
}
