/*
 * Exposes global install features as two individually named entries and two sequences, one holding
 * all global features and one holding the Visual Studio integration features.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.Helpers;

public interface IGlobalFeaturesRetriever
{
    GlobalFeature DemosGlobalFeature { get; }
    GlobalFeature DesktopShortcutsGlobalFeature { get; }
    IEnumerable<GlobalFeature> GlobalFeatures { get; }
    IEnumerable<GlobalFeature> VisualStudioIntegrationGlobalFeatures { get; }
}
