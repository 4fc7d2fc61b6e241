/*
 * Drives the feed-setup option: it decides whether the option is shown, picks its title and
 * tooltip, and holds the user's choice. Visibility comes entirely from a NuGetConfiguration built
 * from both injected operators. The title and tooltip instead ask the migration operator for a
 * legacy source on every read, using update wording when one exists and setup wording otherwise.
 * The choice starts checked and raises change notification only when it actually changes.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.WebInstaller.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Controls.ViewModels
{
    public class NuGetConfigCustomizationViewModel : ProductsCustomizationViewModel
    {
        private const string UpdateNuGetCheckboxTitle = "Update Telerik NuGet package source to NuGet 3";
        private const string SetupNuGetCheckboxTitle = "Set up Telerik NuGet package source";
        private const string UpdateNuGetCheckboxToolTipMessage = "Update the current Telerik NuGet package source and credentials to NuGet 3 in the user NuGet.config file";
        private const string SetupNuGetCheckboxToolTipMessage = "Set up Telerik NuGet package source and credentials in the user NuGet.config file";
        /// <summary>
        /// Kept beside nuGetConfiguration so Title and ToolTipMessage can query the legacy-source
        /// check directly.
        /// </summary>
        private readonly INuGetConfigMigrationOperator nuGetConfigMigrationOperator;
        private readonly NuGetConfiguration nuGetConfiguration;
        private bool shouldSetupNuGetFeed;

        public NuGetConfigCustomizationViewModel(
            IList<ProductPreviewViewModel> products, 
            bool isExpanded, 
            INuGetConfigurationOperator nuGetConfigurationOperator,
            INuGetConfigMigrationOperator nuGetConfigMigrationOperator)
            : base(products, isExpanded)
        {
            this.nuGetConfigMigrationOperator = nuGetConfigMigrationOperator;
            // Both operators go into this object, and it alone answers ShouldShowCustomization.
            this.nuGetConfiguration = new NuGetConfiguration(nuGetConfigurationOperator, nuGetConfigMigrationOperator);
            // Assigned through the property, so the field moves from its default false to true and
            // one PropertyChanged event fires during construction.
            this.ShouldSetupNuGetFeed = true;
        }

        public bool ShouldSetupNuGetFeed
        {
            get
            {
                return this.shouldSetupNuGetFeed;
            }

            set
            {
                // Equal assignments are ignored, so bound controls get no redundant notifications.
                if (value != this.shouldSetupNuGetFeed)
                {
                    this.shouldSetupNuGetFeed = value;
                    this.RaisePropertyChanged("ShouldSetupNuGetFeed");
                }
            }
        }

        public override bool ShouldShowCustomization 
        {
            get
            {
                return this.nuGetConfiguration.ShouldShowNuGetCheckbox;
            }
        }

        public override string Title
        {
            get
            {
                return this.GetNuGetCheckboxTitle();
            }
        }

        public override string ToolTipMessage
        {
            get
            {
                return this.GetNuGetCheckboxToolTipMessage();
            }
        }

        private string GetNuGetCheckboxTitle()
        {
            // Checked afresh on each read rather than cached, so the wording follows whatever the
            // operator reports at that moment.
            if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
            {
                return NuGetConfigCustomizationViewModel.UpdateNuGetCheckboxTitle;
            }

            return NuGetConfigCustomizationViewModel.SetupNuGetCheckboxTitle;
        }

        private string GetNuGetCheckboxToolTipMessage()
        {
            // Uses the same check as the title, so title and tooltip always pick matching wording.
            if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
            {
                return NuGetConfigCustomizationViewModel.UpdateNuGetCheckboxToolTipMessage;
            }

            return NuGetConfigCustomizationViewModel.SetupNuGetCheckboxToolTipMessage;
        }
    }
}
