/*
 * Builds installation arguments that install only the given features. The base adds the standard
 * properties and the caller's arguments, and then the feature list is put in front as an ADDLOCAL
 * property.
 */
using Telerik.CommonInstaller.Installation.Helpers;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Installation.Msi
{
    public class MsiCustomInstallationInfo : MsiInstallationInfo
    {
        public MsiCustomInstallationInfo(string filePath, IList<string> features) :
            this(filePath, features, string.Empty)
        {
        }

        public MsiCustomInstallationInfo(string filePath, IList<string> features,
            string arguments) :
            base(filePath, arguments)
        {
            MsiArgumentsBuilder msiArgsBuilder = new MsiArgumentsBuilder();
            msiArgsBuilder.FeaturesToInstall.AddRange(features);
            msiArgsBuilder.AdditionalArguments = this.Arguments;
            // Example: features Core and Docs give ADDLOCAL=Core,Docs followed by the base
            // arguments. An empty feature list makes the builder throw ArgumentException.
            this.Arguments = msiArgsBuilder.BuildArgumentsString();
        }
    }
}
