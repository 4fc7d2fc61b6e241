/*
 * Download source for a product identified by product code, with a chosen file and license type
 * that are set once in the constructor. LicenseType numbers Trial 1 and Purchase 2, the reverse of
 * DownloadType in Release, so a numeric cast between the two enums swaps those values.
 */
namespace Telerik.CommonInstaller.DataModels
{

    public enum LicenseType
    {
        Free = 0, Trial = 1, Purchase = 2, Subscription = 3
    }

    public class TelerikWebsiteDownloadSourceKind : DownloadSourceKind
    {
        public TelerikWebsiteDownloadSourceKind(
            string productCode, 
            DownloadOptionFile file, 
            LicenseType licenseType)
        {
            ProductCode = productCode;
            LicenseType = licenseType;
            File = file;
        }

        public string ProductCode { get; private set; }

        public LicenseType LicenseType { get; private set; }

        public DownloadOptionFile File { get; private set; }
    }
}
