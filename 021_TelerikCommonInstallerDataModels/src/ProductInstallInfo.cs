/*
 * Install information as a fixed list of packages. The constructor wraps the given list in a
 * ReadOnlyCollection, so nothing can be added or removed through InstallPackages. Later changes to
 * the original list still show through, and a null list throws ArgumentNullException.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.DataModels
{
    public class ProductInstallInfo : IInstallInfo
    {
        public ProductInstallInfo(IList<IInstallPackage> installPackages)
        {
            InstallPackages = new ReadOnlyCollection<IInstallPackage>(installPackages);
        }

        public IList<IInstallPackage> InstallPackages { get; private set; }
    }
}
