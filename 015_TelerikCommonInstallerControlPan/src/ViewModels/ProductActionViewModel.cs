/*
 * Wraps one product action for the control panel UI, holding its selected and enabled state and
 * raising PropertyChanging before and PropertyChanged after each IsSelected change. An item starts
 * disabled when its product has installation-blocking issues. The immediate-action command runs
 * the action only when it is an ImmediateProductAction, with its CanExecute copied from that
 * action. DependOn passes a version-blocking check through to the wrapped products.
 */
using System;
using System.ComponentModel;
using Telerik.CommonInstaller.Application.Actions.ProductActions;
using Telerik.CommonInstaller.Application.Dependencies;
using Telerik.CommonInstaller.InstallerUIBase.Helpers;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
	public class ProductActionViewModel : ViewModelBase, IDependent<ProductActionViewModel>
	{
		private readonly bool highlighted;
		private bool isEnabled;
		private bool isSelected;
		private ProductAction productAction;

		public ProductActionViewModel(ProductAction productAction, bool highlighted)
		{
			this.productAction = productAction;
			this.highlighted = highlighted;
			// A product with installation-blocking issues starts disabled; Enable can still turn
			// it on later.
			this.isEnabled = !productAction.Product.HasInstallationBlockingIssues;
			this.ExecuteImmediateActionCommand = new DelegateCommand(this.ExecuteImmediateAction);
			// CanExecute is read once here, so replacing Action through the internal setter leaves
			// the command state unchanged.
			this.SetImmediateActionCommandEnabledState();
		}

		public event EventHandler<PropertyChangingEventArgs> PropertyChanging;
		public ProductAction Action
		{
			get { return this.productAction; }
			internal set { this.productAction = value; }
		}

		public System.Windows.Input.ICommand ExecuteImmediateActionCommand { get; private set; }

		public bool Highlighted
		{
			get { return highlighted; }
		}

		public bool IsSelected
		{
			get { return this.isSelected; }
			set
			{
				if (isSelected == value)
				{
					return;
				}

				// The changing event fires while the field still holds the old value, so handlers
				// reading IsSelected see the state before the change.
				this.RaisePropertyChanging("IsSelected");
				this.isSelected = value;
				this.RaisePropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// Mirrors IsSelected but raises no notification under its own name.
		/// </summary>
		public bool IsActive
		{
			get { return this.IsSelected; }
		}

		public bool IsEnabled
		{
			get { return this.isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}

				// Only PropertyChanged is raised here; PropertyChanging is raised for IsSelected
				// alone.
				this.isEnabled = value;
				this.RaisePropertyChanged("IsEnabled");
			}
		}

		public string ProductName
		{
			get { return this.Action.Product.Name; }
		}

		public string ProductVersion
		{
			get { return this.Action.Product.Version; }
		}

		/// <summary>
		/// True when this product's version is blocked by the given item's product, as decided by
		/// CheckIsProductVersionBlocking.
		/// </summary>
		public bool DependOn(ProductActionViewModel item)
		{
			return this.productAction.Product.CheckIsProductVersionBlocking(item.productAction.Product);
		}

		public void Enable()
		{
			this.IsEnabled = true;
		}

		public void Disable()
		{
			// Clearing the selection raises both selection events, so listeners react as to a user
			// deselect.
			this.IsEnabled = false;
			this.IsSelected = false;
		}

		private void ExecuteImmediateAction()
		{
			if (this.Action is ImmediateProductAction)
			{
				((ImmediateProductAction)this.Action).Execute();
			}
		}

		private void RaisePropertyChanging(string propertyName)
		{
			// Both null and empty names are rejected with the same exception.
			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException("propertyName");
			}

			if (this.PropertyChanging != null)
			{
				this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}
		}

		private void SetImmediateActionCommandEnabledState()
		{
			if (this.Action is ImmediateProductAction)
			{
				((DelegateCommand)this.ExecuteImmediateActionCommand).CanExecute = ((ImmediateProductAction)this.Action).CanExecute;
			}
		}
	}
}
