/*
 * Reports a package's blocking issues in two forms: as a sequence of strings, and as one short
 * description string.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public interface IPackageBlockingIssuesChecker
    {
        IEnumerable<string> GetPackageBlockingIssues(IInstallPackage package);
        string GetBlockingIssuesShortDescription(IInstallPackage package);
    }
}
