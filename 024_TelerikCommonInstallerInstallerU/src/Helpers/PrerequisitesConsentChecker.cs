/*
 * Before products are installed, the prerequisites they still miss and that need the user's
 * consent (the visible ones) are listed in a dialog; the installation goes on only if the user
 * proceeds. Without such prerequisites no dialog is shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.Dialogs.Interfaces;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public static class PrerequisitesConsentChecker
    {
        private const string DialogTitle = "Prerequisites Required";

        /// <summary>
        /// Returns true without showing anything when no product misses a prerequisite that needs
        /// consent. Otherwise it shows one dialog and returns true only for Proceed.
        /// </summary>
        public static bool CheckPrerequisitesConsent(IEnumerable<ProductVersion> products, IInstallerDialogService dialogService)
        {
            // Product names make up the start of the message. Prerequisite names are collected
            // once each across all products.
            var productsWithPrerequisites = new List<string>();
            var prerequisiteNames = new List<string>();
            foreach (var product in products)
            {
                // Only missing prerequisites with RequiresExplicitConsent are counted. A product
                // with none of those is neither named nor listed.
                var prerequisites = product.GetMissingPrerequisites().Where(p => p.RequiresExplicitConsent).ToList();
                if (prerequisites.Count == 0)
                {
                    continue;
                }

                productsWithPrerequisites.Add(product.Name);
                // Duplicates are found by name with ordinal string equality. If two products miss
                // the same prerequisite, both product names are listed but the prerequisite
                // appears once.
                foreach (var prerequisite in prerequisites.Where(p => !prerequisiteNames.Contains(p.Name)))
                {
                    prerequisiteNames.Add(prerequisite.Name);
                }
            }

            // Every product added to the list also adds at least one name here on its first
            // appearance, so an empty name list means nothing needs consent.
            if (prerequisiteNames.Count == 0)
            {
                return true;
            }

            var message = new StringBuilder();
            // ProductNamesConcatenator turns the collected names into the start of the sentence,
            // and this text completes it before the listed prerequisites.
            message.AppendLine(ProductNamesConcatenator.FormatProductNamesString(productsWithPrerequisites) + " the following to be installed as well:");
            foreach (var prerequisiteName in prerequisiteNames)
            {
                message.AppendLine(string.Format("    - {0}", prerequisiteName));
            }

            message.Append("Do you want to proceed?");

            // Any result other than Proceed means no consent and stops the installation.
            var selectedOption = dialogService.ShowDialog(DialogTitle, message.ToString(), new List<DialogOption> { DialogOption.Proceed, DialogOption.Cancel });
            return selectedOption == DialogOption.Proceed;
        }
    }
}
