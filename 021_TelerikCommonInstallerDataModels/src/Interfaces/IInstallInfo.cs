using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates information about installable suites
	/// </summary>
	public interface IInstallInfo
	{
		/// <summary>
		/// Get the array of install packages
		/// </summary>
		IList<IInstallPackage> InstallPackages { get; }
	}
}
