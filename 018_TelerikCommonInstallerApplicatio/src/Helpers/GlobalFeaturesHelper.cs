/*
 * Exposes one shared instance that wraps each global feature from the base installer info
 * repository in a GlobalFeature. The list is built on first access and the same array is returned
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataModels.Installation.Features;
using Telerik.CommonInstaller.ProductInfoService;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class GlobalFeaturesHelper
    {
        private static readonly GlobalFeaturesHelper instance;

        private IEnumerable<GlobalFeature> globalFeatures;

        /// <summary>
        /// The static constructor creates the instance once, before the class is first used.
        /// </summary>
        static GlobalFeaturesHelper()
        {
            instance = new GlobalFeaturesHelper();
        }

        private GlobalFeaturesHelper()
        {
        }

        public static GlobalFeaturesHelper Instance
        {
            get
            {
                return instance;
            }
        }

        public IEnumerable<GlobalFeature> GlobalFeatures
        {
            get
            {
                // Built on the first read and cached, so later changes in the repository are not
                // reflected.
                if (this.globalFeatures == null)
                {
                    this.globalFeatures = GetGlobalFeatures();
                }

                return this.globalFeatures;
            }
        }

        private IList<GlobalFeature> GetGlobalFeatures()
        {
            // ToArray builds the wrappers once, instead of creating new ones on every enumeration
            // of the projection.
            return ProductInfoService.ProductInfoService.Instance.BaseInstallerInfoRepository.GlobalFeatures.Select(x => new GlobalFeature(x)).ToArray();
        }
    }
}
