using Telerik.CommonInstaller.DataModels.Detection;
using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates information about Windows installer based installation packages
	/// </summary>
	public interface IMsiInstallerInfo : IInstallerInfo, IDetectableComponent
	{
		/// <summary>
		/// Installer arguments
		/// </summary>
		String Arguments { get; }

		/// <summary>
		/// The Msi file version
		/// </summary>
		Version Version { get; }

		/// <summary>
		/// The msi product code
		/// </summary>
		Guid ProductCode { get; }

		/// <summary>
		/// The upgrade code
		/// </summary>
		Guid UpgradeCode { get; }

		/// <summary>
		/// The strategy via which the upgrade takes place
		/// </summary>
		UpgradeStrategy UpgradeStrategy { get; }

		IDictionary<String, String> AdditionalParameters { get; }

		/// <summary>
		/// Gets the list of related installers upgrade codes (we track the Upgrade codes and products codes of installers will be a part of the SKU)
		/// </summary>
		IList<Guid> RelatedInstallersUpgradeCodes { get; }

		/// <summary>
		/// Flag specifying if a repair operation is applicable to this installer.
		/// </summary>
		Boolean HasRepair { get; }
	}
}
