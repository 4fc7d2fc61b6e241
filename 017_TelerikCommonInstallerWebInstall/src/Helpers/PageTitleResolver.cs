/*
 * The title the main window shows above each wizard page; a page it does not know gets none.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.CommonInstaller.WebInstaller.Pages;

namespace Telerik.CommonInstaller.WebInstaller.Helpers
{
    public class PageTitleResolver
    {
        /// <summary>
        /// Keys are exact runtime types because the lookup uses GetType, so a subclass of a listed
        /// page gets no title. Both sign-in pages are listed because the navigation controller
        /// shows one or the other.
        /// </summary>
        private readonly IDictionary<Type, string> pageTitles = new Dictionary<Type, string>
        {
            { typeof(ProductsSelectionPage), "Choose the products to install" },
            { typeof(ProductsOptionPage), "Choose the installation options" },
            { typeof(AuthenticationPage), "Log in or create an account" },
            { typeof(LoginOnlyAuthenticationPage), "Log in to your account" },
            { typeof(InstallationProgressPage), "Installing" },
            { typeof(SummaryPage), "Installation finished" }
        };

        public string GetTitleByPage(UserControl currentPage)
        {
            string title;
            // The null check comes first because calling GetType on a null page would throw.
            if (currentPage != null && this.pageTitles.TryGetValue(currentPage.GetType(), out title))
            {
                return title;
            }

            // A null or unlisted page gets an empty string rather than null, so callers always
            // receive a string.
            return string.Empty;
        }
    }
}
