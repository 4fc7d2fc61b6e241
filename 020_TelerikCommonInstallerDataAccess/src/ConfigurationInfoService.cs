/*
 * The installer configuration the programs read: the installers info, the process classifier and the
 * error classifier. Each is an XML file found through ConfigurationFileLocator, loaded on first use
 * and kept. A failed load is retried and then thrown as a ConnectivityException carrying the file's
 * URL. The newer twin of ProductInfoService.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataAccess.Exceptions;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.ErrorLogAnalysis.DataModels;

namespace Telerik.CommonInstaller.DataAccess
{
    /// <summary>
    /// Reached only through Instance. Each of the three configurations is fetched on the first read
    /// of its property, and that same object is returned on every later read.
    /// </summary>
    public class ConfigurationInfoService
    {
        /// <summary>
        /// Passed to RetryHandler.Execute as the retry count for every file load.
        /// </summary>
        private const int DefaultRetryCount = 3;

        /// <summary>
        /// Each name is matched case-insensitively by ConfigurationFileLocator against the file
        /// names of the latest configuration release.
        /// </summary>
        private const string InstallersInfoFileName = "InstallersInfo.xml";
        private const string ProcessClassifierFileName = "ProcessClassifier.xml";
        private const string ErrorClassifierFileName = "ErrorClassifier.xml";

        /// <summary>
        /// {0} is the file name, for example "Failed to retrieve ErrorClassifier.xml from the
        /// downloads service."
        /// </summary>
        private static readonly string ConnectivityExceptionFormatString = "Failed to retrieve {0} from the downloads service.";

        /// <summary>
        /// Created when the type is initialized. The constructor loads nothing, so creating the
        /// instance makes no network call.
        /// </summary>
        private static readonly ConfigurationInfoService instance = new ConfigurationInfoService();

        /// <summary>
        /// Each of these stays null until a load succeeds. A load that throws leaves its field
        /// null, so the next read tries the whole load again.
        /// </summary>
        private InstallersInfo installersInfo;
        private ProcessClassifier processClassifier;
        private ErrorClassifier errorClassifier;

        public static ConfigurationInfoService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Lets a caller test for the installers info without starting a download.
        /// </summary>
        public bool IsInstallersInfoInitialized
        {
            get { return this.installersInfo != null; }
        }

        public InstallersInfo InstallersInfo
        {
            get
            {
                if (this.installersInfo == null)
                {
                    // Initialize runs before the field is assigned. If Initialize throws, the
                    // field stays null and no reader ever gets a half-prepared object.
                    InstallersInfo loadedInstallersInfo = this.Load<InstallersInfo>(InstallersInfoFileName);
                    loadedInstallersInfo.Initialize();
                    this.installersInfo = loadedInstallersInfo;
                }

                return this.installersInfo;
            }
        }

        public ProcessClassifier ProcessClassifier
        {
            get
            {
                if (this.processClassifier == null)
                {
                    this.processClassifier = this.Load<ProcessClassifier>(ProcessClassifierFileName);
                }

                return this.processClassifier;
            }
        }

        public ErrorClassifier ErrorClassifier
        {
            get
            {
                if (this.errorClassifier == null)
                {
                    this.errorClassifier = this.Load<ErrorClassifier>(ErrorClassifierFileName);
                }

                return this.errorClassifier;
            }
        }

        /// <summary>
        /// Every attempt locates the file again and downloads it again, so a location that failed
        /// is looked up afresh on retry.
        /// </summary>
        private T Load<T>(string fileName)
        {
            // Declared outside the attempt so that the catch can report the last URL tried. It
            // stays empty if the failure came before any location was found.
            string location = string.Empty;
            try
            {
                var locator = new ConfigurationFileLocator(RuntimeServiceClient.Instance.DownloadsService);

                // The retry callback is empty: failed attempts are neither logged nor reported.
                return RetryHandler.Execute(() =>
                {
                    location = locator.GetFileLocation(fileName);
                    return DeserializeRemoteObject<T>(location);
                }, (retryCount, e) => { }, DefaultRetryCount);
            }
            catch (Exception e)
            {
                // Every exception becomes a ConnectivityException, including one thrown while
                // building the locator.
                throw new ConnectivityException(string.Format(ConnectivityExceptionFormatString, fileName), location, e);
            }
        }

        /// <summary>
        /// WebRequest.Create picks the request type from the URI's scheme.
        /// </summary>
        private static T DeserializeRemoteObject<T>(string sourceUri)
        {
            var downloadRequest = WebRequest.Create(sourceUri);

            using (var response = downloadRequest.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                var serializer = new XmlSerializer(typeof(T));

                // The XML root must match the serialized form of T, or Deserialize throws and Load
                // wraps the error.
                return (T)serializer.Deserialize(xmlReader);
            }
        }
    }
}
