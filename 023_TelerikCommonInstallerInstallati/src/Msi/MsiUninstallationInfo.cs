/*
 * Describes an uninstall by product code, with the finish-URL and show-messages properties plus
 * the caller's arguments. Unlike installs, it adds no reboot-suppression property.
 */
using System;

namespace Telerik.CommonInstaller.Installation.Msi
{
    public class MsiUninstallationInfo : MsiOperationInfo
    {
        private const string DisableFinishUrlArgumentString = "DISABLE_FINISH_URL=TRUE";
        private const string ShowMessagesArgumentString = "SHOWMESSAGES=TRUE";

        public MsiUninstallationInfo(Guid productCode) :
            this(productCode, string.Empty)
        {
        }

        public MsiUninstallationInfo(Guid productCode, string arguments) :
            base()
        {
            this.ProductCode = productCode;

            this.AppendArgument(DisableFinishUrlArgumentString);
            this.AppendArgument(ShowMessagesArgumentString);
            this.AppendArgument(arguments);
        }

        /// <summary>
        /// MsiOperator passes this code to the installer in braced form and uses its plain form in
        /// the log file name.
        /// </summary>
        public Guid ProductCode { get; private set; }
    }
}
