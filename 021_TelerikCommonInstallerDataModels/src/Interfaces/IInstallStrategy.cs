namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates information about installations that happen on the machine
	/// </summary>
	public interface IInstallStrategy
	{
		/// <summary>
		/// Gets the install packages' policy
		/// </summary>
		PackagePolicy PackagePolicy { get; }
	}
}
