/*
 * Holds installer-wide settings in a single instance created by the static constructor. They are
 * seeded once from Properties.Settings: the default install folder, the download folder, whether
 * beta versions are offered and whether previous parallel versions are kept. Later changes exist
 * only in this object's memory, because nothing here writes them back to the settings.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    public class InstallationHelper
    {
        private static readonly InstallationHelper InstallationHelperInstance;
        private bool keepPreviousParallelVersions;

        static InstallationHelper()
        {
            InstallationHelperInstance = new InstallationHelper();
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain an object of this
        /// class.
        /// </summary>
        private InstallationHelper()
        {
            this.DefaultInstallDir = Properties.Settings.Default.InstallLocation;
            this.DownloadDir = Properties.Settings.Default.DownloadLocation;
            this.OfferBetaVersions = Properties.Settings.Default.OfferBetaVersions;
            this.KeepPreviousParallelVersions = Properties.Settings.Default.KeepPreviousParallelVersions;
        }

        public static InstallationHelper Instance
        {
            get
            {
                return InstallationHelperInstance;
            }
        }

        public string DefaultInstallDir
        { 
            get; 
            set;
        }

        /// <summary>
        /// DownloadDir and OfferBetaVersions have internal setters, unlike DefaultInstallDir, which
        /// any caller can change.
        /// </summary>
        public string DownloadDir
        {
            get;
            internal set;
        }

        public bool OfferBetaVersions
        {
            get;
            internal set;
        }
        
        public virtual bool KeepPreviousParallelVersions
        { 
            get
            {
                // Only this property is guarded, and the lock is taken on the instance itself; the
                // other properties are plain auto-properties.
                lock (this)
                {
                    return this.keepPreviousParallelVersions;
                }                
            }

            set
            {
                lock (this)
                {
                    this.keepPreviousParallelVersions = value;
                }
            }
        }
    }
}
