/*
 * ICommand that runs a supplied delegate and reports one stored enabled flag rather than
 * evaluating a predicate. Changing the public CanExecute property raises CanExecuteChanged so
 * bound controls refresh. The interface members ignore the command parameter when checking whether
 * the command is enabled.
 */
using System;
using System.Windows.Input;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public class DelegateCommand : ICommand
	{
		private readonly Action<object> execute;
		private bool canExecute;
		private event EventHandler canExecuteChangedHandler;

		public DelegateCommand(Action<object> execute)
			: this(execute, true)
		{
		}

		/// <summary>
		/// Wraps a parameterless action so it can share the Action&lt;object&gt; path, and the
		/// parameter is discarded.
		/// </summary>
		public DelegateCommand(Action execute)
			: this((_) => execute(), true)
		{
		}

		public DelegateCommand(Action<object> execute, bool canExecute)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		event EventHandler ICommand.CanExecuteChanged
		{
			add
			{
				this.canExecuteChangedHandler += value;
			}

			remove
			{
				this.canExecuteChangedHandler -= value;
			}
		}

		public bool CanExecute
		{
			get
			{
				return this.canExecute;
			}

			set
			{
				// Returning early on an unchanged value keeps CanExecuteChanged from firing
				// needlessly.
				if (this.canExecute == value)
				{
					return;
				}

				this.canExecute = value;
				this.RaiseCanExecuteChanged();
			}
		}

		bool ICommand.CanExecute(object parameter)
		{
			return this.canExecute;
		}

		void ICommand.Execute(object parameter)
		{
			this.execute(parameter);
		}

		private void RaiseCanExecuteChanged()
		{
			if (this.canExecuteChangedHandler != null)
			{
				this.canExecuteChangedHandler(this, EventArgs.Empty);
			}
		}
	}
}
