/*
 * Downloads product, installer and validation-version XML documents and exposes each one as a
 * lazily loaded, cached object on one shared instance. Every getter goes through
 * TryDeserializeRemoteObject, which makes up to three immediate attempts via
 * RetryDeserializeRemoteObject and DeserializeRemoteObject. If those attempts fail with a network,
 * external, missing-file or invalid-operation error, ErrorOccurred asks subscribers whether to try
 * again. A yes starts another three-attempt round, while a no, or having no subscribers, raises
 * ProductInfoServiceConnectivityException. Other failures become ProductInfoServiceException.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ProductInfoService {
    public class ProductInfoService {
        /// <summary>
        /// Attempts per round, counting the first one; this is not a number of extra retries.
        /// </summary>
        private const int DefaultRetryCount = 3;

        private static readonly string ProductsResourceName = "ProductsInfo.xml";
        private static readonly string ProductsInstallersResourceName = "InstallerInfoRepository.xml";
        private static readonly string WebInstallerValidationVersionResourceName = "ValidationVersion.xml";
        private static readonly string ControlPanelValidationVersionResourceName = "ControlPanelValidationVersions.xml";

        private static readonly string ResourceBaseUri = "http://downloads.vendor.example/resources/installer/ReleaseV6/";

        /// <summary>
        /// Each source is the base address plus the resource file name, and error messages use that
        /// same file name to identify the resource.
        /// </summary>
        private static readonly string ProductsSourceUri = ResourceBaseUri + ProductsResourceName;
        private static readonly string ProductsInstallersSourceUri = ResourceBaseUri + ProductsInstallersResourceName;
        private static readonly string WebInstallerValidationVersionSourceUri = ResourceBaseUri + WebInstallerValidationVersionResourceName;
        private static readonly string ControlPanelValidationVersionsSourceUri = ResourceBaseUri + ControlPanelValidationVersionResourceName;

        private static readonly string ProductInfoServiceExceptionFormatString = "Failed to retrieve {0} from ProductInfoService.";
        private static readonly string ConnectivityExceptionFormatString = "Failed to retrieve {0} from ProductInfoService. Retry attempts count: {1}";

        private static readonly ProductInfoService instance = new ProductInfoService();

        public static ProductInfoService Instance {
            get { return instance; }
        }

        /// <summary>
        /// Each cache field stays null until its first successful load; a failed load throws before
        /// assignment, so the next access downloads again.
        /// </summary>
        ProductsList productsList;
        Telerik.CommonInstaller.DataModels.InstallerInfoRepository baseInstallerInfoRepository;
        WebInstallerValidationVersion webInstallerValidationVersion;
        ControlPanelValidationVersions controlPanenValidationVersions;

        /// <summary>
        /// Static and shared by every load: counts user-approved retry rounds for the error message
        /// and is reset to zero when a chain ends.
        /// </summary>
        private static int connectivityIssuesRetryAttemptCount = 0;

        /// <summary>
        /// The event for exception handling
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        public Telerik.CommonInstaller.DataModels.InstallerInfoRepository BaseInstallerInfoRepository {
            get {
                if (this.baseInstallerInfoRepository == null) {
                    this.baseInstallerInfoRepository = TryDeserializeRemoteObject<DataModels.InstallerInfoRepository>(ProductsInstallersSourceUri, ProductsInstallersResourceName);

                    // Runs once per cached repository, right after its first successful download.
                    this.baseInstallerInfoRepository.Initialize();
                }

                return this.baseInstallerInfoRepository;
            }
        }

        public WebInstallerValidationVersion WebInstallerValidationVersion {
            get {
                if (this.webInstallerValidationVersion == null) {
                        this.webInstallerValidationVersion = TryDeserializeRemoteObject<WebInstallerValidationVersion>(WebInstallerValidationVersionSourceUri, WebInstallerValidationVersionResourceName);
                }

                return this.webInstallerValidationVersion;
            }
        }

        public ControlPanelValidationVersions ControlPanelValidationVersions {
            get {
                if (this.controlPanenValidationVersions == null) {
                    this.controlPanenValidationVersions = TryDeserializeRemoteObject<ControlPanelValidationVersions>(ControlPanelValidationVersionsSourceUri, ControlPanelValidationVersionResourceName);
                }

                return this.controlPanenValidationVersions;
            }
        }

        internal ProductsList ProductsList {
            get {
                if (this.productsList == null) {
                    this.productsList = this.TryDeserializeRemoteObject<ProductsList>(ProductsSourceUri, ProductsResourceName);
                }

                return this.productsList;
            }
        }

        /// <summary>
        /// Exact, case-sensitive code match; First throws InvalidOperationException when nothing
        /// matches, and the call may itself trigger the products download.
        /// </summary>
        public ProductDetails GetProductDetails(string productCode) {
            return this.ProductsList.Products.Where((p) => p.ProductCode == productCode).First();
        }

        /// <summary>
        /// Sorts failures: web, external, missing-file and invalid-operation errors go to
        /// HandleConnectivityException, which may retry (XmlSerializer reports bad XML as the last
        /// of these). Anything else is wrapped in a ProductInfoServiceException naming the
        /// resource.
        /// </summary>
        private T TryDeserializeRemoteObject<T>(string sourceUri, string sourceName) {
            try {
                return this.RetryDeserializeRemoteObject<T>(sourceUri);
            } catch (WebException webException) {
                return this.HandleConnectivityException<T>(webException, sourceUri, sourceName);
            } catch (ExternalException externalException) {
                return this.HandleConnectivityException<T>(externalException, sourceUri, sourceName);
            } catch (FileNotFoundException fileNotFoundException) {
                return this.HandleConnectivityException<T>(fileNotFoundException, sourceUri, sourceName);
            } catch (InvalidOperationException invalidOperationException) {
                return this.HandleConnectivityException<T>(invalidOperationException, sourceUri, sourceName);
            } catch (Exception exception) {
                throw new ProductInfoServiceException(String.Format(ProductInfoServiceExceptionFormatString, sourceName), exception);
            }
        }

        /// <summary>
        /// Tries with no pause between attempts and returns the first success. Example with 3:
        /// fail, fail, succeed returns the third result, while three failures rethrow the third
        /// exception for TryDeserializeRemoteObject to sort.
        /// </summary>
        private T RetryDeserializeRemoteObject<T>(string sourceUri) {
            var result = default(T);

            int attemptsLeft = DefaultRetryCount;
            var operationCompleted = false;
            Exception lastException = null;

            while (attemptsLeft > 0 && !operationCompleted) {
                attemptsLeft--;

                try {
                    result = this.DeserializeRemoteObject<T>(sourceUri);
                    operationCompleted = true;
                } catch (Exception ex) {
                    lastException = ex;
                }
            }

            if (operationCompleted) {
                return result;
            }

            throw lastException;
        }

        /// <summary>
        /// Makes one request per call: the body is decoded as UTF-8 and deserialized as T, and the
        /// using blocks dispose the response and readers even when deserialization throws.
        /// </summary>
        private T DeserializeRemoteObject<T>(string sourceUri) {
            var downloadRequest = WebRequest.Create(sourceUri);

            using (var response = downloadRequest.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) {
                var serializer = new XmlSerializer(typeof(T));

                return (T)serializer.Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Raises ErrorOccurred; if a handler asks to retry, this bumps the shared counter and
        /// re-enters TryDeserializeRemoteObject for a fresh round, so retries nest as recursion.
        /// Example: the user agrees twice, then declines; the message reports count 2, after nine
        /// downloads have been tried.
        /// </summary>
        private T HandleConnectivityException<T>(Exception innerException, string sourceUri, string sourceName) {
            if (this.ShouldRetry(innerException)) {
                connectivityIssuesRetryAttemptCount++;

                var result = this.TryDeserializeRemoteObject<T>(sourceUri, sourceName);
                // Reached only after the nested load succeeds, and resets the counter for the next
                // chain.
                connectivityIssuesRetryAttemptCount = 0;

                return result;
            }

            var message = String.Format(ConnectivityExceptionFormatString, sourceName, connectivityIssuesRetryAttemptCount);
            // Reset before throwing so the next load's message starts counting from zero.
            connectivityIssuesRetryAttemptCount = 0;

            throw new ProductInfoServiceConnectivityException(message, innerException);
        }

        /// <summary>
        /// With no subscribers this returns false at once, so failures are never retried. Otherwise
        /// every handler runs synchronously, and the value left in ShouldRetry after the last one
        /// decides.
        /// </summary>
        private bool ShouldRetry(Exception innerException) {
            if (this.ErrorOccurred == null) {
                return false;
            }

            var eventArgs = new ErrorEventArgs(innerException);
            this.ErrorOccurred(this, eventArgs);

            return eventArgs.ShouldRetry;
        }
    }
}
