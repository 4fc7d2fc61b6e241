/*
 * Contract that supplies, per installer, the fields used during installation and the fields used
 * after it.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IFieldRepository
    {
        IEnumerable<IField> GetInstallFields(IInstallerInfo installerInfo);

        IEnumerable<IField> GetPostInstallFields(IInstallerInfo installerInfo);
    }
}
