/*
 * Provides one shared instance that holds a feedback client and the installer product code. The
 * code is read from the TelerikInstallerProductCode app setting, or is COMMONINSTALLER when that
 * setting is missing or empty.
 */
using System.Configuration;
using Telerik.CommonInstaller.ErrorNotificationService;

namespace Telerik.CommonInstaller.Application.Services
{
    public class FeedbackService
    {
        private static readonly FeedbackService instance;

        private readonly FeedbackClient client;
        /// <summary>
        /// The field initializer runs before the constructor body, so the code is resolved when the
        /// single instance is created.
        /// </summary>
        private readonly string telerikInstallerProductCode = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["TelerikInstallerProductCode"]) ? ConfigurationManager.AppSettings["TelerikInstallerProductCode"] : "COMMONINSTALLER";

        static FeedbackService()
        {
            instance = new FeedbackService();
        }

        private FeedbackService()
        {
            this.client = new FeedbackClient();
        }

        public static FeedbackService Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
