/*
 * Field holding a settable install location alongside its argument string.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IInstallLocationField : IField
    {
        string InstallLocation { get; set; }
    }
}
