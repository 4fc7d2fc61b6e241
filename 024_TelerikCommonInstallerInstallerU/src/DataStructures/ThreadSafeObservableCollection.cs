/*
 * Runs every mutation and every change notification of an ObservableCollection through a given
 * dispatcher with a synchronous Invoke. As a result, collection-changed and property-changed
 * listeners run on the dispatcher's thread, and a caller on another thread blocks until that
 * thread has processed the call.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;

namespace Telerik.CommonInstaller.InstallerUIBase.DataStructures
{
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly Dispatcher dispatcher;

        public ThreadSafeObservableCollection(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        protected override void ClearItems()
        {
            // Dispatcher.Invoke runs the delegate inline when the caller is already on the
            // dispatcher thread, so calls made from the UI thread do not queue behind themselves.
            this.dispatcher.Invoke(() => base.ClearItems());
        }

        protected override void InsertItem(int index, T item)
        {
            this.dispatcher.Invoke(() => base.InsertItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            this.dispatcher.Invoke(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // This call is reached from inside the marshalled mutations, such as base.InsertItem,
            // so it usually arrives already on the dispatcher thread and runs inline.
            this.dispatcher.Invoke(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.dispatcher.Invoke(() => base.OnPropertyChanged(e));
        }

        protected override void RemoveItem(int index)
        {
            this.dispatcher.Invoke(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            this.dispatcher.Invoke(() => base.SetItem(index, item));
        }
    }
}
