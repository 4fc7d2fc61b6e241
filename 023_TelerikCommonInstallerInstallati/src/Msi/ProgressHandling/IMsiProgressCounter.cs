/*
 * Contract for turning Windows Installer action-start, action-data and progress messages into
 * completed and total tick counts plus display text. Changes are reported to subscribers through
 * ProgressChanged.
 */
namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling
{
    using System;

    using Telerik.CommonInstaller.Installation.Helpers;

    internal interface IMsiProgressCounter
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        int CompletedProgressTicks { get; set; }

        string ProgressText { get; set; }

        int TotalProgressTicks { get; set; }

        void OnActionDataReceived(string message);

        void OnActionStartReceived(string message);

        void OnProgressReceived(string message);
    }
}
