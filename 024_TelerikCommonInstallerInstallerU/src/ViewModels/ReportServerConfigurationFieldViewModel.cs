/*
 * Wraps a report server configuration field so the UI can bind two bitness choices, one for the
 * service agent and one for the application pool. The setters raise PropertyChanged only on a real
 * change. Nothing reaches the underlying field until UpdateField copies both values into it as
 * integers.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	public class ReportServerConfigurationFieldViewModel : ViewModelBase
	{
		private readonly ReportServerConfigurationField reportServerConfigurationField;

		private BitnessMode serviceAgentMode64Bit;
		private BitnessMode appPoolMode64Bit;

		public ReportServerConfigurationFieldViewModel(ReportServerConfigurationField reportServerConfigurationField, BitnessMode serviceAgentMode, BitnessMode appPoolMode)
		{
			this.reportServerConfigurationField = reportServerConfigurationField;

			// Set through the properties, so a value that differs from the default raises
			// PropertyChanged during construction.
			ServiceAgentMode64Bit = serviceAgentMode;
			AppPoolMode64Bit = appPoolMode;
		}

		public BitnessMode ServiceAgentMode64Bit
		{
			get { return serviceAgentMode64Bit; }
			set
			{
			    if (serviceAgentMode64Bit == value)
			    {
			        return;
			    }

				serviceAgentMode64Bit = value;
				RaisePropertyChanged(nameof(ServiceAgentMode64Bit));
			}
		}

		public BitnessMode AppPoolMode64Bit
		{
			get { return appPoolMode64Bit; }
			set
			{
			    if (appPoolMode64Bit == value)
			    {
			        return;
			    }

			    appPoolMode64Bit = value;
				RaisePropertyChanged(nameof(AppPoolMode64Bit));
			}
		}

		public void UpdateField()
		{
			// Stores each enum's underlying integer value, since the field's two properties take
			// integers.
			this.reportServerConfigurationField.ServiceMode64Bit = (int) ServiceAgentMode64Bit;
			this.reportServerConfigurationField.AppPoolMode64Bit = (int) AppPoolMode64Bit;
		}
	}
}
