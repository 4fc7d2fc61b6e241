/*
 * Stores text in a file as the Base64 form of its UTF-8 bytes, and reads it back, optionally
 * parsing the decoded text as XML. Encode replaces any existing file at the path. Decode trims the
 * file content, Base64-decodes it and turns the bytes back into UTF-8 text. DecodeToXmlDocument
 * builds on Decode. Failures in Encode and Decode are rewrapped as InvalidOperationException with
 * the original as the inner exception.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Telerik.IO.FileSystem
{
    /// <summary>
    /// Encodes or Decodes string content using Base64.
    /// </summary>
    public static class FileEncoder
    {
        public static void Encode(string content, string filePath)
        {
            try
            {
                // Example: the content "hi" becomes the UTF-8 bytes 0x68 0x69, which encode to the
                // Base64 text "aGk=".
                byte[] encodedBytes = Encoding.UTF8.GetBytes(content);
                string encodedString = Convert.ToBase64String(encodedBytes);

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                using (StreamWriter streamWriter = File.CreateText(filePath))
                {
                    streamWriter.Write(encodedString);
                }
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Failed to encode data to file.", exception);
            }
        }

        public static string Decode(string filePath)
        {
            try
            {
                string encodedString;
                using (StreamReader stream = new StreamReader(filePath))
                {
                    // Leading and trailing whitespace, such as a final newline, is removed before
                    // the Base64 decoding.
                    encodedString = stream.ReadToEnd().Trim();
                }

                byte[] decodedBytes = FromBase64String(encodedString);
                return Encoding.UTF8.GetString(decodedBytes);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Failed to decode data from file.", exception);
            }
        }

        public static XmlDocument DecodeToXmlDocument(string filePath)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources, such as DTDs or
                // entities, that the XML refers to.
                xmlDocument.XmlResolver = null;

                // Call Decode to convert the encoded file content into string that contains XML document.
                string xmlString = Decode(filePath);
                xmlDocument.LoadXml(xmlString);
                return xmlDocument;
            }
            catch (XmlException exception)
            {
                // Only XmlException from LoadXml is rewrapped here; an InvalidOperationException
                // thrown by Decode reaches the caller unchanged.
                throw new XmlException("Failed to create XmlDocument from string.", exception);
            }
        }

        private static byte[] FromBase64String(string encodedString)
        {
            try
            {
                return Convert.FromBase64String(encodedString);
            }
            catch (Exception exception)
            {
                // The message carries the whole encoded string, so a large file produces a message
                // of the same size.
                throw new InvalidOperationException(
                    string.Format("Failed to get string from Base64: {0}", encodedString),
                    exception);
            }
        }
    }
}
