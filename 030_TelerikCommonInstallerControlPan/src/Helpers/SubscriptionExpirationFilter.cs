/*
 * Pairs a fixed ExpirationStatus with a count for display. Status is set only through the
 * constructor. Count raises PropertyChanged only when the new value differs, so setting 3 twice in
 * a row notifies once. The handler is checked for null first, so a change with no subscribers does
 * nothing.
 */
using System.ComponentModel;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    public class SubscriptionExpirationFilter : INotifyPropertyChanged
    {
        private readonly ExpirationStatus type;
        private int count;

        public SubscriptionExpirationFilter(ExpirationStatus type)
        {
            this.type = type;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ExpirationStatus Status
        {
            get { return this.type; }
        }

        public int Count
        {
            get
            {
                return this.count;
            }

            set
            {
                if (count != value)
                {
                    this.count = value;
                    RaisePropertyChanged("Count");
                }
            }
        }

        private void RaisePropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
