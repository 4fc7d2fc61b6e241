/*
 * Reports whether a URI can be opened through WPF's Application.GetRemoteStream. Success means the
 * resource exists, and any exception is reported as "MissingResourceFileError" and turned into
 * false.
 */
using System;
using System.Windows;
using System.Windows.Resources;
using Telerik.CommonInstaller.DataAccess.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.Banners
{
    public class ResourceExistanceChecker
    {
        private readonly HandledErrorMetricsReporter metricsReporter;

        public ResourceExistanceChecker() : this(new HandledErrorMetricsReporter()) {}

        public ResourceExistanceChecker(HandledErrorMetricsReporter metricsReporter)
        {
            this.metricsReporter = metricsReporter;
        }

        public virtual bool Exists(string path)
        {
            try
            {
                StreamResourceInfo resourceInfo = this.GetRemoteStream(path);
                // A null result or null stream still counts as existing; only a thrown exception
                // yields false.
                if (resourceInfo != null && resourceInfo.Stream != null)
                {
                    resourceInfo.Stream.Dispose();
                }
                return true;
            }
            catch (Exception exception)
            {
                metricsReporter.ReportAsync(exception, "MissingResourceFileError");
                return false;
            }
        }

        /// <summary>
        /// This method is virtual, so a subclass can replace the lookup. A malformed path makes the
        /// Uri constructor throw, and Exists then treats it as missing.
        /// </summary>
        protected virtual StreamResourceInfo GetRemoteStream(string path)
        {
            return System.Windows.Application.GetRemoteStream(new Uri(path));
        }
    }
}
