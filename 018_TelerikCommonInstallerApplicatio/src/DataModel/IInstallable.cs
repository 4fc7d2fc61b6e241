/*
 * Contract for anything that exposes installation info.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel
{
    public interface IInstallable
    {
        IInstallInfo InstallInfo { get; }
    }
}
