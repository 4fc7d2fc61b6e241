using Telerik.CommonInstaller.DataModels.Detection;
using System;

namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates the information about an install executable
	/// </summary>
	public interface IExeInstallerInfo : IInstallerInfo, IDetectableComponent
	{
		/// <summary>
		/// Gets the command line arguments that will be used to run the executable
		/// </summary>
		String CommandLineArguments { get; }

		/// <summary>
		/// Flag Indicating whether the installer uses Msi underneath and has Msi log
		/// </summary>
		Boolean IsWindowsInstallerBased { get; }

		/// <summary>
		/// Array of strings that specify where should we search for installer trace. 
		/// The first found will be used.
		/// </summary>
		String[] LogFileLocations { get; }
	}
}
