/*
 * Works out why a version's install packages cannot be installed, under the package policy.
 * InstallAll reports every package's issues, while AtLeastOneInstallerMustBeInstallable reports
 * nothing if one package is clear.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel
{
	public class LaunchConditionOperator
	{
		private readonly IInstallInfo installInfo;
		private readonly PackagePolicy packagePolicy;
		private readonly IPackageBlockingIssuesChecker packageBlockingIssuesChecker;

		public LaunchConditionOperator(IInstallInfo installInfo, PackagePolicy packagePolicy, IPackageBlockingIssuesChecker packageBlockingIssuesChecker)
		{
			this.installInfo = installInfo;
			this.packagePolicy = packagePolicy;
			this.packageBlockingIssuesChecker = packageBlockingIssuesChecker;
		}

		public bool CheckHasInstallationBlockingIssues()
		{
			// Runs the whole issue query, so it costs as much as GetInstallationBlockingIssues.
			return this.GetInstallationBlockingIssues().Count() > 0;
		}

		public virtual IEnumerable<string> GetInstallationBlockingIssues()
		{
			if (this.packagePolicy == PackagePolicy.InstallAll)
			{
				// Issues from all packages, with repeated messages removed.
				return this.installInfo.InstallPackages.SelectMany(p => this.packageBlockingIssuesChecker.GetPackageBlockingIssues(p)).Distinct();
			}

			if (this.packagePolicy == PackagePolicy.AtLeastOneInstallerMustBeInstallable)
			{
				// For example, package A has issue "x" and package B has none: this policy returns
				// an empty list, while InstallAll would return ["x"].
				if (this.installInfo.InstallPackages.Any(p => this.packageBlockingIssuesChecker.GetPackageBlockingIssues(p).Count() == 0))
				{
					return new string[] { };
				}

				return this.installInfo.InstallPackages.SelectMany(p => this.packageBlockingIssuesChecker.GetPackageBlockingIssues(p)).Distinct();
			}

			// Any other policy value throws NotSupportedException.
			throw new System.NotSupportedException("Failed to get installation blocking issues due to unexpected package policy.");
		}

		public string GetBlockingIssuesShortDescription()
		{
			// Takes the first package with a non-empty short description and asks the checker for
			// it a second time. The result is an empty string when no package has one.
			var packageWithBlockingIssues = this.installInfo.InstallPackages.FirstOrDefault(p => !string.IsNullOrEmpty(this.packageBlockingIssuesChecker.GetBlockingIssuesShortDescription(p)));
			if (packageWithBlockingIssues == null)
			{
				return string.Empty;
			}

			return this.packageBlockingIssuesChecker.GetBlockingIssuesShortDescription(packageWithBlockingIssues);
		}
	}
}
