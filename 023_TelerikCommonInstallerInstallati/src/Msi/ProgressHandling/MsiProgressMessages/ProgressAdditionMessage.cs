/*
 * Holds the number of ticks to add to the total; MsiProgressCounter adds it to TotalProgressTicks.
 */
namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling.MsiProgressMessages
{
    internal class ProgressAdditionMessage : MsiProgressMessage
    {
        public ProgressAdditionMessage(int field2)
            : base()
        {
            this.TotalProgressToAdd = field2;
        }

        public int TotalProgressToAdd { get; private set; }
    }
}
