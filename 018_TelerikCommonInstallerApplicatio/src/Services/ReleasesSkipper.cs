/*
 * SkipReleases reads the skipped ids from the session's collection on each call and filters the
 * given releases against them. It returns an array, so the filter runs once, during the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.SystemWrappers.Helpers;

namespace Telerik.CommonInstaller.Application.Services
{
    /// <summary>
    /// Leaves out the releases that the session's installer collection names under "SkippedReleases"
    /// (release ids separated by ';').
    /// </summary>
    public class ReleasesSkipper : IReleasesSkipper
    {
        private const string SkippedReleasesKey = "SkippedReleases";

        private readonly ISessionService sessionService;
        private readonly GuidParser guidParser;

        public ReleasesSkipper(ISessionService sessionService, GuidParser guidParser)
        {
            this.sessionService = sessionService;
            this.guidParser = guidParser;
        }

        public IEnumerable<Release> SkipReleases(IEnumerable<Release> releases)
        {
            var skippedReleaseIds = this.GetSkippedReleaseIds();

            return releases.Where(r => !skippedReleaseIds.Contains(r.ReleaseId)).ToArray();
        }

        private ICollection<Guid> GetSkippedReleaseIds()
        {
            var collection = this.sessionService.SessionInstallerCollection;
            string skippedReleases;
            // A missing collection, missing additional info or missing SkippedReleases entry each
            // mean nothing is skipped, so the releases pass through unchanged.
            if (collection == null || collection.AdditionalInfo == null || !collection.AdditionalInfo.TryGetValue(SkippedReleasesKey, out skippedReleases))
            {
                return new Guid[0];
            }

            // A value holding two ids separated by ';' gives two Guids; GuidParser decides how bad
            // or empty parts are handled.
            return this.guidParser.ParseAll(skippedReleases, ';');
        }
    }
}
