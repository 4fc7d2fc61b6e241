using System.Collections.Generic;

using Telerik.CommonInstaller.Application.NuGet;
using Telerik.CommonInstaller.WebInstaller.ViewModels;

namespace Telerik.CommonInstaller.WebInstaller.Controls.ViewModels
{
    /// <summary>
    /// Drives the optional step that sets up, or migrates, the vendor's NuGet package source in the
    /// user NuGet.config file.
    /// </summary>
    public class NuGetConfigCustomizationViewModel : ProductsCustomizationViewModel
    {
        private const string UpdateNuGetCheckboxTitle = "Update Telerik NuGet package source to NuGet 3";
        private const string SetupNuGetCheckboxTitle = "Set up Telerik NuGet package source";
        private const string UpdateNuGetCheckboxToolTipMessage = "Update the current Telerik NuGet package source and credentials to NuGet 3 in the user NuGet.config file";
        private const string SetupNuGetCheckboxToolTipMessage = "Set up Telerik NuGet package source and credentials in the user NuGet.config file";

        private readonly INuGetConfigMigrationOperator nuGetConfigMigrationOperator;
        private readonly NuGetConfiguration nuGetConfiguration;

        private bool shouldSetupNuGetFeed;

        /// <summary>
        /// The migration operator is kept for the title and tooltip checks and is also handed to
        /// NuGetConfiguration, so both decisions read the same source state.
        /// </summary>
        public NuGetConfigCustomizationViewModel(IList<ProductPreviewViewModel> products, bool isExpanded, INuGetConfigurationOperator nuGetConfigurationOperator, INuGetConfigMigrationOperator nuGetConfigMigrationOperator) : base(products, isExpanded)
        {
            this.nuGetConfigMigrationOperator = nuGetConfigMigrationOperator;
            this.nuGetConfiguration = new NuGetConfiguration(nuGetConfigurationOperator, nuGetConfigMigrationOperator);

            // The feed option starts checked. This runs after the field exists, so the change
            // notification fires once during construction.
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
                // Raises a change only on a real change, so rebinding the same value does not
                // notify again.
                if (value != this.shouldSetupNuGetFeed)
                {
                    this.shouldSetupNuGetFeed = value;
                    this.RaisePropertyChanged("ShouldSetupNuGetFeed");
                }
            }
        }

        /// <summary>
        /// Whether the checkbox appears at all is decided by NuGetConfiguration, not by this class.
        /// </summary>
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

        /// <summary>
        /// Offers an update when a legacy source already exists, and a fresh setup otherwise. The
        /// check runs on every read, so the text follows the current config state.
        /// </summary>
        private string GetNuGetCheckboxTitle()
        {
            if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
            {
                return UpdateNuGetCheckboxTitle;
            }
            else
            {
                return SetupNuGetCheckboxTitle;
            }
        }

        /// <summary>
        /// Uses the same branch as the title, so the tooltip and the title always describe the same
        /// action.
        /// </summary>
        private string GetNuGetCheckboxToolTipMessage()
        {
            if (this.nuGetConfigMigrationOperator.CheckIsLegacyTelerikSourceAvailable())
            {
                return UpdateNuGetCheckboxToolTipMessage;
            }
            else
            {
                return SetupNuGetCheckboxToolTipMessage;
            }
        }
    }
}
