/*
 * Maps the installer's LicenseType onto the web site's Configuration: Trial becomes TrialOnline,
 * Valid becomes Commercial, and OpenSource stays OpenSource.
 */
using System;
using Telerik.CommonInstaller.DataModels;

using WebSite = Telerik.WebSite.DataContracts;

namespace Telerik.CommonInstaller.Application.Helpers
{
	public static class LicenseTypeExtensions
	{
		public static WebSite.Configuration ToConfiguration(this LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Trial: return WebSite.Configuration.TrialOnline;
				case LicenseType.Valid: return WebSite.Configuration.Commercial;
				case LicenseType.OpenSource: return WebSite.Configuration.OpenSource;
				// Any other value, such as one cast from an undefined number, throws rather than
				// falling back to a configuration.
				default: throw new ArgumentOutOfRangeException("Unexpected license type.");
			}
		}
	}
}
