using System;
using Telerik.CommonInstaller.DataModels.Detection;

namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Contains information about additional software info
	/// </summary>
	public interface IAdditionalSoftwareInfo
	{
		/// <summary>
		/// Unique identifier
		/// </summary>
		String Id { get; set; }

		/// <summary>
		/// Set if the choice is enabled/selected
		/// </summary>
		Boolean Selected { get; set; }

		/// <summary>
		/// Defines the install package of the component
		/// </summary>
		InstallPackage Package { get; set; }

		/// <summary>
		/// Defines the condition for checking if the SKU should be installed
		/// </summary>
		DetectionInfoBase Condition { get; set; }
	}
}
