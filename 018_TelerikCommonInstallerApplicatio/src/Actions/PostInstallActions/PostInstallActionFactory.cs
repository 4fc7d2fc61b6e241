/*
 * Builds a StartProcessAction for an installer. It takes two fields from the shared
 * FieldRepository instance: the installer's install-location field, and the post-install field
 * whose Id equals the action info's InputFieldId.
 */
using System.Linq;

using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.DataModels.Interfaces;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;

namespace Telerik.CommonInstaller.Application.Actions.PostInstallActions
{
    public class PostInstallActionFactory
    {
        public static IPostInstallAction CreatePostInstallAction(StartProcessActionInfo postInstallerActionInfo, IInstallerInfo installer)
        {
            // FirstOrDefault followed by 'as' yields null when no install field implements
            // IInstallLocationField, and the resulting action then does nothing on Execute.
            var installLocationField = FieldRepository.Instance.GetInstallFields(installer)
                .FirstOrDefault(x => x is IInstallLocationField) as IInstallLocationField;

            // The type test runs before the cast, so fields of other types are skipped instead of
            // throwing; the result is null when no Id matches.
            var inputField = FieldRepository
                .Instance.GetPostInstallFields(installer)
                .FirstOrDefault(x => x is IPostInstallField && ((IPostInstallField)x).Id == postInstallerActionInfo.InputFieldId);

            return new StartProcessAction(postInstallerActionInfo, inputField, installLocationField);
        }
    }
}
