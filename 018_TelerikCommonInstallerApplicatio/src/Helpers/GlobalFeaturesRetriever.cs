/*
 * Exposes the installer's global features by wrapping each entry of InstallersInfo.GlobalFeatures
 * in a GlobalFeature on first access and caching the result. The Demos feature, the
 * DesktopShortcuts feature and the Visual Studio integration subset are each taken from that
 * cached list on first request and then cached as well, so they share the same GlobalFeature
 * objects. Nothing is refreshed afterwards, so changes to the InstallersInfo are not seen once a
 * property has been read. None of the lazy fields is guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class GlobalFeaturesRetriever : IGlobalFeaturesRetriever
    {
        private const string DemosGlobalFeatureId = "Demos";
        private const string DesktopShortcutsGlobalFeatureId = "DesktopShortcuts";
        private readonly InstallersInfo installersInfo;
        private IEnumerable<GlobalFeature> globalFeatures;
        private IEnumerable<GlobalFeature> visualStudioIntegrationGlobalFeatures;

        private GlobalFeature demosGlobalFeature;
        private GlobalFeature desktopShortcutsGlobalFeature;

        /// <summary>
        /// Uses the InstallersInfo of the shared ConfigurationInfoService instance.
        /// </summary>
        public GlobalFeaturesRetriever()
            : this(ConfigurationInfoService.Instance.InstallersInfo)
        {
        }

        public GlobalFeaturesRetriever(InstallersInfo installersInfo)
        {
            // Rejecting null here means the lazy getters can use installersInfo without checking
            // it.
            if (installersInfo == null)
            {
                throw new NullReferenceException("Installer info repository cannot be null.");
            }

            this.installersInfo = installersInfo;
        }

        public GlobalFeature DemosGlobalFeature
        {
            get
            {
                if (demosGlobalFeature == null)
                {
                    // Single throws unless exactly one feature has the id "Demos"
                    // (case-sensitive). The field then stays null, so the next read tries again.
                    demosGlobalFeature = GlobalFeatures.Single(x => x.Id == DemosGlobalFeatureId);
                }

                return demosGlobalFeature;
            }
        }

        public GlobalFeature DesktopShortcutsGlobalFeature
        {
            get
            {
                if (desktopShortcutsGlobalFeature == null)
                {
                    // Follows the same rule as the Demos lookup: exactly one feature with this id
                    // must exist, or Single throws and nothing is cached.
                    desktopShortcutsGlobalFeature = GlobalFeatures.Single(x => x.Id == DesktopShortcutsGlobalFeatureId);
                }

                return desktopShortcutsGlobalFeature;
            }
        }

        public IEnumerable<GlobalFeature> GlobalFeatures
        {
            get
            {
                if (globalFeatures == null)
                {
                    globalFeatures = GetGlobalFeatures();
                }

                return globalFeatures;
            }
        }

        public IEnumerable<GlobalFeature> VisualStudioIntegrationGlobalFeatures
        {
            get
            {
                if (visualStudioIntegrationGlobalFeatures == null)
                {
                    visualStudioIntegrationGlobalFeatures = GetVisualStudioIntegrationGlobalFeatures();
                }

                return visualStudioIntegrationGlobalFeatures;
            }
        }

        private IList<GlobalFeature> GetGlobalFeatures()
        {
            // ToArray materializes the wrappers once, so every later read returns the same objects
            // instead of creating new ones.
            return installersInfo.GlobalFeatures.Select(x => new GlobalFeature(x)).ToArray();
        }

        private IList<GlobalFeature> GetVisualStudioIntegrationGlobalFeatures()
        {
            List<GlobalFeature> vsIntegrationFeatures = new List<GlobalFeature>();
            // The pattern is unanchored and case-insensitive. It matches ids such as
            // "Vs2019Integration" or "vscodeintegration", and also any id that merely contains
            // such text. "VsIntegration" does not match, because at least one letter or digit must
            // sit between "Vs" and "Integration".
            Regex regex = new Regex("Vs[a-zA-Z\\d]+Integration", RegexOptions.IgnoreCase);

            foreach (GlobalFeature globalFeature in GlobalFeatures)
            {
                Match match = regex.Match(globalFeature.Id);
                if (match.Success)
                {
                    vsIntegrationFeatures.Add(globalFeature);
                }
            }

            return vsIntegrationFeatures;
        }
    }
}
