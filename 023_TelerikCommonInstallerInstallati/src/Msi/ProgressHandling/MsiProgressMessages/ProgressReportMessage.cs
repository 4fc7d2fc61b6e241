/*
 * Holds how far the count moves; MsiProgressCounter adds or subtracts it depending on the
 * direction.
 */
namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling.MsiProgressMessages
{
    internal class ProgressReportMessage : MsiProgressMessage
    {
        public ProgressReportMessage(int field2)
            : base()
        {
            CompletedProgressChange = field2;
        }

        public int CompletedProgressChange { get; private set; }
    }
}
