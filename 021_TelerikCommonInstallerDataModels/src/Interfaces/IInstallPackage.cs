namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates information about a basic installation package (installation executable with specified source)
	/// </summary>
	public interface IInstallPackage
	{
		/// <summary>
		/// Installer information
		/// </summary>
		IInstallerInfo Installer { get; }

		/// <summary>
		/// Installer's source information
		/// </summary>
		SourceInfoBase SourceInfo { get; }
	}
}
