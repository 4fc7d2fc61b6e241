/*
 * Carries the tick step for action-data messages and a flag for whether to use it.
 */
namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling.MsiProgressMessages
{
    internal class ActionInfoMessage : MsiProgressMessage
    {
        public ActionInfoMessage(int field2, int? field3)
            : base()
        {
            this.TicksPerActionData = field2;
            // A missing field3 compares as not equal to zero, so null gives true; only an explicit
            // 0 gives false.
            this.ShouldIncrementPerActionData = (field3 != 0);
        }

        public int TicksPerActionData { get; private set; }

        public bool ShouldIncrementPerActionData { get; private set; }
    }
}
