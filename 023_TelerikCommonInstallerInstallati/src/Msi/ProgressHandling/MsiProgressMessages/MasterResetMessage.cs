/*
 * Holds a reset's new total and its optional raw direction value, which MsiProgressCounter casts
 * to ProgressDirection when it is present.
 */
namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling.MsiProgressMessages
{
    internal class MasterResetMessage : MsiProgressMessage
    {
        public MasterResetMessage(int field2, int? field3)
            : base()
        {
            this.TotalProgress = field2;
            this.ProgressDirection = field3;
        }

        public int? ProgressDirection { get; private set; }

        public int TotalProgress { get; private set; }
    }
}
