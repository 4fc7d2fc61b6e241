/*
 * Wraps one product action for display, holding its selected and enabled state and raising change
 * notifications. IsSelected raises PropertyChanging before the value is stored and PropertyChanged
 * after, only when the value really changes. The resolver depends on that order to clear other
 * selections before a new one takes effect. Immediate actions are run through a command whose
 * availability comes from the action.
 */
namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    using Telerik.CommonInstaller.Application.Actions.ProductActions;
    using Telerik.CommonInstaller.Application.Dependencies;
    using Telerik.CommonInstaller.InstallerUIBase.Helpers;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    public class ProductActionViewModel : ViewModelBase, IDependent<ProductActionViewModel>
    {
        private readonly bool highlighted;
        private ProductAction productAction;
        private bool isSelected;
        private bool isEnabled;

        public ProductActionViewModel(ProductAction productAction, bool highlighted)
        {
            this.productAction = productAction;
            this.highlighted = highlighted;
            // A product with blocking installation issues starts disabled and stays so unless
            // something calls Enable or sets IsEnabled.
            this.isEnabled = !productAction.Product.HasInstallationBlockingIssues;
            this.ExecuteImmediateActionCommand = new DelegateCommand(this.ExecuteImmediateAction);
            this.SetImmediateActionCommandEnabledState();
        }

        public ProductAction Action
        {
            get
            {
                return this.productAction;
            }

            internal set
            {
                this.productAction = value;
            }
        }

        public ICommand ExecuteImmediateActionCommand { get; private set; }

        public bool Highlighted
        {
            get
            {
                return this.highlighted;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                if (this.isSelected == value)
                {
                    return;
                }

                // Listeners of PropertyChanging still see the old value, which is how the resolver
                // tells an entry about to be selected from one about to be cleared.
                this.RaisePropertyChanging("IsSelected");
                this.isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Reads the same value as IsSelected, but no change event is raised under this name.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.IsSelected;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                if (this.isEnabled == value)
                {
                    return;
                }

                // Enabled state raises only PropertyChanged, with no PropertyChanging before it.
                this.isEnabled = value;
                this.RaisePropertyChanged("IsEnabled");
            }
        }

        public string ProductName
        {
            get
            {
                return this.Action.Product.Name;
            }
        }

        public string ProductVersion
        {
            get
            {
                return this.Action.Product.Version;
            }
        }

        public event EventHandler<PropertyChangingEventArgs> PropertyChanging;

        public bool DependOn(ProductActionViewModel item)
        {
            // The blocking check is made by this entry's product against the other entry's
            // product.
            bool isDependency = this.productAction.Product.CheckIsProductVersionBlocking(item.productAction.Product);
            return isDependency;
        }

        public void Enable()
        {
            this.IsEnabled = true;
        }

        public void Disable()
        {
            // Disabling also clears the selection, so a disabled entry is never left selected;
            // Enable does not restore it.
            this.IsEnabled = false;
            this.IsSelected = false;
        }

        private void ExecuteImmediateAction()
        {
            // Any other kind of action makes this command do nothing.
            if (this.Action is ImmediateProductAction)
            {
                ((ImmediateProductAction)this.Action).Execute();
            }
        }

        private void RaisePropertyChanging(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // An empty name is rejected as well as null.
                throw new ArgumentNullException("propertyName");
            }

            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private void SetImmediateActionCommandEnabledState()
        {
            // The command's availability is taken from the action passed to the constructor;
            // non-immediate actions leave it as DelegateCommand sets it.
            if (this.Action is ImmediateProductAction)
            {
                ((DelegateCommand)this.ExecuteImmediateActionCommand).CanExecute = ((ImmediateProductAction)this.Action).CanExecute;
            }
        }
    }
}
