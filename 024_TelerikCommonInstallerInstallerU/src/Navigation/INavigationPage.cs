/*
 * Pairs a page's WPF UserControl with a data context that can be set.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.InstallerUIBase.Navigation
{
    public interface INavigationPage
    {
        UserControl UIPage { get; }

        object DataContext { get; set; }
    }
}
