/*
 * A named item with a checked state that can be set and an event raised when that state changes.
 */
using System;

namespace Telerik.CommonInstaller.InstallerUIBase.WebInstallerBase.Controls.Interfaces
{
    public interface ICheckableItem
    {
        event EventHandler IsCheckedChanged;
        String Name { get; }
        Boolean IsChecked { get; set; }
    }
}
