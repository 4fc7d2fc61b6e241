/*
 * Base of every view model: property change notification, and the IDataErrorInfo errors a view
 * binds to. Field errors are kept in an ErrorContainer; Error is the form-level message a view
 * model sets itself.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Holds the field-level errors keyed by property name; the indexer and ContainsErrors both
        /// read from it.
        /// </summary>
        private readonly ErrorContainer errors = new ErrorContainer();
        private string error;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Error
        {
            get
            {
                return this.error;
            }

            set
            {
                // Setting the same message again raises no PropertyChanged.
                if (this.error == value)
                {
                    return;
                }

                this.error = value;
                this.RaisePropertyChanged(nameof(this.Error));
            }
        }

        /// <summary>
        /// Counts only the field errors in the container; a message in Error alone does not make
        /// this true.
        /// </summary>
        public bool ContainsErrors
        {
            get { return this.errors.ContainsErrors; }
        }

        /// <summary>
        /// This IDataErrorInfo indexer is what a binding asks for each property's error.
        /// </summary>
        public virtual string this[string columnName]
        {
            get { return this.errors.GetError(columnName); }
        }

        /// <summary>
        /// When the caller leaves out the name, CallerMemberName fills in the calling member's
        /// name.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot make the call fail.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void SetError(string fieldName, string message)
        {
            this.errors.SetError(fieldName, message);
        }

        protected void ClearError(string fieldName)
        {
            this.errors.ClearError(fieldName);
        }

        protected void ClearAllErrors()
        {
            this.errors.ClearAllErrors();
        }

        protected string GetErrorSummary()
        {
            return this.errors.GetErrorSummary();
        }
    }
}
