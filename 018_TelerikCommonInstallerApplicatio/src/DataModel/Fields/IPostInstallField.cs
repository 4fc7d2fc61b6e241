/*
 * Field with an Id, which post-install action infos match through InputFieldId.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IPostInstallField : IField
    {
        string Id { get; }
    }
}
