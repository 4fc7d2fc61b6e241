/*
 * Builds the finish-page URL by appending one encrypted query parameter p. It carries the
 * products' codes, versions and license-type codes, a tracking value and, if present, a user id.
 * The public overload checks the base URL and reads the tracking value from the
 * ThankYouPagesSource app setting; the internal overload takes the tracking code directly. If
 * encryption fails, the base URL is returned without a query.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class InstallFinishedUrlBuilder
    {
        private const string ThankYouPagesSourceSettingId = "ThankYouPagesSource";

        /// <summary>
        /// Joins the values within each field. Two products give
        /// "code=A^.,B&amp;version=1^.,2&amp;lt=1^.,2&amp;cfg=...". The i-th code, version and
        /// license type all describe the same product.
        /// </summary>
        private static readonly string Separator = "^.,";

        public static string BuildUrl(string baseUrl, IList<ProductVersion> productVersions, string userId)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentException("Base url shoul not be null or empty.");
            }

            // If the app setting is missing, a null tracking code is passed on and formats as an
            // empty cfg value.
            return BuildUrl(baseUrl, productVersions, ConfigurationManager.AppSettings[ThankYouPagesSourceSettingId], userId);
        }

        internal static string BuildUrl(string urlToAppend, IList<ProductVersion> productVersions, string trackingCode, string userId)
        {
            // Parameters are built before the guarded encryption, so an unmapped license type
            // throws from here instead of being swallowed.
            string encryptedAdditionalParameters = EncryptParameter(GetAdditionalParameters(productVersions, trackingCode, userId));

            string newUrl = urlToAppend;
            if (!string.IsNullOrEmpty(encryptedAdditionalParameters))
            {
                newUrl = string.Format("{0}?p={1}", urlToAppend, encryptedAdditionalParameters);
            }

            return newUrl;
        }

        internal static string GetAdditionalParameters(IList<ProductVersion> productVersions, string trackingCode, string userId)
        {
            // An empty product list yields "code=&version=&lt=&cfg=..."; a null list throws.
            string productCodesValue = string.Join(Separator, productVersions.Select(p => p.ProductCode).ToArray());
            string productVersionsValue = string.Join(Separator, productVersions.Select(p => p.Version).ToArray());
            string productLicenseTypesValue = string.Join(Separator, productVersions.Select(p => GetLicenseTypeCode(p.License)).ToArray());

            string resultString = string.Format("code={0}&version={1}&lt={2}&cfg={3}", productCodesValue, productVersionsValue, productLicenseTypesValue, trackingCode);
            // The telerikid pair is added only for a non-null, non-empty user id.
            if (!string.IsNullOrEmpty(userId))
            {
                return string.Format("{0}&telerikid={1}", resultString, userId);
            }
            else
            {
                return resultString;
            }
        }

        /// <summary>
        /// Maps Trial to "1", Purchase to "2" and Free to "3"; any other value throws
        /// InvalidOperationException.
        /// </summary>
        private static string GetLicenseTypeCode(LicenseType licenseType)
        {
            switch (licenseType)
            {
                case LicenseType.Trial:
                    return "1";

                case LicenseType.Purchase:
                    return "2";

                case LicenseType.Free:
                    return "3";

                default:
                    throw new InvalidOperationException();
            }
        }

        private static string EncryptParameter(string parameter)
        {
            try
            {
                // Any exception from the cryptor is turned into an empty string, which BuildUrl
                // treats as having no parameter to append.
                return new ProductTrackingUrlCryptor.TelerikCryptor().Encrypt(parameter, true);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// One product entry for the URL. ProductCode, Version and License each feed their own
        /// field of the query string.
        /// </summary>
        public class ProductVersion
        {
            public string ProductCode { get; set; }

            public string Version { get; set; }

            public LicenseType License { get; set; }
        }
    }
}
