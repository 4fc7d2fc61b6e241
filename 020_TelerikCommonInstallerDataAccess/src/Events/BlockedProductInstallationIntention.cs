using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    /// <summary>
    /// Log Event which occurs when the user has selected products
    /// which they have to option to install but cannot start the
    /// installation because of unmet conditions.
    /// </summary>
    public class BlockedProductInstallationIntention : ILogEvent
    {
        public BlockedProductInstallationIntention(
                string productCode,
                string productName,
                List<string> missingPrerequisites
            )
        {
            ProductCode = productCode;
            ProductName = productName;
            MissingPrerequisites = missingPrerequisites;
        }
        public string ProductCode { get; private set; }
        public string ProductName { get; set; }
        public List<string> MissingPrerequisites { get; set; }

        public string GetLogType()
        {
            return "BlockedProductInstallationIntention";
        }
    }
}
