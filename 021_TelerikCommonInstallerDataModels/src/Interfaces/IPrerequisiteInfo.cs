using Telerik.CommonInstaller.DataModels.Detection;
using System;

namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates information about prereqiusite
	/// </summary>
	public interface IPrerequisiteInfo
	{
		/// <summary>
		/// Data about install package
		/// </summary>
		IInstallPackage InstallPackage { get; }

		/// <summary>
		/// Represents additional condition for the prerequisites
		/// </summary>
		DetectionInfoBase PrerequisiteCondition { get; }

		/// <summary>
		/// Critical prerequisite means that if it fails, the installation will stop
		/// </summary>
		Boolean Critical { get; }
	}
}
