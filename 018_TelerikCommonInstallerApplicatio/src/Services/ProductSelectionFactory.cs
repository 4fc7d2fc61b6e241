/*
 * Builds ProductSelection records from product identity fields and a ProductStatusAction, storing
 * the action as one of the fixed Selection strings below and the product type as its enum name.
 */
using System;

using Telerik.CommonInstaller.DataAccess.Events;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.Services
{
    public static class ProductSelectionFactory
    {
        /// <summary>
        /// These strings are the values Selection can hold; each one matches the
        /// ProductStatusAction member of the same name.
        /// </summary>
        public const string SelectionInstallValue = "Install";

        public const string SelectionModifyValue = "Modify";

        public const string SelectionRepairValue = "Repair";

        public const string SelectionUninstallValue = "Uninstall";

        public const string SelectionNotInstallValue = "NotInstall";

        public const string SelectionAlreadyInstalledValue = "AlreadyInstalled";

        public const string SelectionUnableToInstallValue = "UnableToInstall";

        /// <summary>
        /// Control panel selections are never initially selected and always use the Standalone
        /// type; everything else goes through the web installer path.
        /// </summary>
        public static ProductSelection CreateForControlPanel(int productId, string productCode, Guid releaseId, ProductStatusAction status)
        {
            return CreateForWebInstaller(productId, productCode, releaseId, false, ProductType.Standalone, status);
        }

        public static ProductSelection CreateForWebInstaller(int productId, string productCode, Guid releaseId, bool isInitiallySelected, ProductType type, ProductStatusAction statusAction)
        {
            // Converted first, so an unmapped status throws InvalidOperationException before any
            // selection is created.
            var selection = ConvertStatusActionToSelection(statusAction);
            return new ProductSelection
                {
                    ProductId = productId,
                    ProductCode = productCode,
                    ReleaseId = releaseId,
                    InitiallySelected = isInitiallySelected,
                    Type = type.ToString(),
                    Selection = selection
                };
        }

        private static string ConvertStatusActionToSelection(ProductStatusAction statusAction)
        {
            switch (statusAction)
            {
                case ProductStatusAction.Install:
                    return SelectionInstallValue;
                case ProductStatusAction.Modify:
                    return SelectionModifyValue;
                case ProductStatusAction.Repair:
                    return SelectionRepairValue;
                case ProductStatusAction.Uninstall:
                    return SelectionUninstallValue;
                case ProductStatusAction.NotInstall:
                    return SelectionNotInstallValue;
                case ProductStatusAction.AlreadyInstalled:
                    return SelectionAlreadyInstalledValue;
                case ProductStatusAction.UnableToInstall:
                    return SelectionUnableToInstallValue;
                // Any value outside the seven mapped members, such as an integer cast to the enum,
                // throws rather than yielding a default selection.
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
