/*
 * Filters a sequence of releases, returning those that are not skipped.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.Services;

public interface IReleasesSkipper
{
    IEnumerable<Release> SkipReleases(IEnumerable<Release> releases);
}
