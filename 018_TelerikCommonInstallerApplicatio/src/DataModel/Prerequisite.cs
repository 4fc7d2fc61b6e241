/*
 * Exposes an install package's installer name, size and visibility as a prerequisite. Instances
 * come only from Create.
 */
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel
{
	public class Prerequisite
	{
		private readonly IInstallPackage installPackage;

		private Prerequisite(IInstallPackage installPackage)
		{
			this.installPackage = installPackage;
		}

		public string Name
		{
			get { return this.installPackage.Installer.Name; }
		}

		public double DownloadSize
		{
			// Required space in bytes, widened to double.
			get { return this.installPackage.SourceInfo.RequiredSpaceInBytes; }
		}

		public virtual bool RequiresExplicitConsent
		{
			// Visible installers need consent from the user, and hidden ones do not.
			get { return !this.installPackage.Installer.Hidden; }
		}

		public static Prerequisite Create(IInstallPackage installPackage)
		{
			return new Prerequisite(installPackage);
		}
	}
}
