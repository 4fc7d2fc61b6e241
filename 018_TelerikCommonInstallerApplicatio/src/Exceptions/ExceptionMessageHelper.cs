/*
 * Turns an exception into a short message for the user by looking up its exact runtime type.
 * Connectivity, web service and exe installation failures are grouped under shared messages.
 * Anything not in the table gets the generic closing message. The table is filled once in the
 * static constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Operations.Download;
using Telerik.CommonInstaller.Installation.Exe;
using Telerik.CommonInstaller.ProductInfoService;

namespace Telerik.CommonInstaller.Application.Exceptions
{
    public static class ExceptionMessageHelper
    {
        private static readonly string DefaultMessage = "Application needs to close";
        private static readonly string ConnectivityErrorMessage = "Internet connectivity failure";
        private static readonly string ServiceErrorMessage = "Failed to retrieve data from Telerik web service";
        private static readonly string ExeInstallationFailedErrorMessage = "Fatal error occured during installation";

        private static readonly Dictionary<Type, string> exceptionShortDescription;

        /// <summary>
        /// Two types share the connectivity message and three share the service message. Add throws
        /// on a duplicate key, so each type can appear only once.
        /// </summary>
        static ExceptionMessageHelper()
        {
            exceptionShortDescription = new Dictionary<Type, string>();
            exceptionShortDescription.Add(typeof(ProductInfoServiceConnectivityException), ConnectivityErrorMessage);
            exceptionShortDescription.Add(typeof(DownloadOperationException), ConnectivityErrorMessage);

            exceptionShortDescription.Add(typeof(ProductInfoServiceException), ServiceErrorMessage);
            exceptionShortDescription.Add(typeof(WebSiteDataInconsistentException), ServiceErrorMessage);
            exceptionShortDescription.Add(typeof(MissingProductInfoDataException), ServiceErrorMessage);

            exceptionShortDescription.Add(typeof(ExeInstallerException), ExeInstallationFailedErrorMessage);
        }

        /// <summary>
        /// Matches the exact type only, with no base type lookup. An unlisted subclass of a listed
        /// exception, or a listed one wrapped as an inner exception, gets the default message. A
        /// null argument throws at GetType.
        /// </summary>
        public static string GetShortDescription(Exception exception)
        {
            Type exceptionType = exception.GetType();

            if (exceptionShortDescription.ContainsKey(exceptionType))
            {
                return exceptionShortDescription[exceptionType];
            }

            return DefaultMessage;
        }
    }
}
