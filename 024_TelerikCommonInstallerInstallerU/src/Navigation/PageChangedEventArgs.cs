/*
 * Event data for PageChanged, carrying the page that has just become current.
 */
using System;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(INavigationPage currentPage)
        {
            this.CurrentPage = currentPage;
        }

        public INavigationPage CurrentPage { get; private set; }
    }
}
