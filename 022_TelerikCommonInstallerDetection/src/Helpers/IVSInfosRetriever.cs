/*
 * Contract for listing every Visual Studio instance the detector should consider.
 */
using System.Collections.Generic;
using VisualStudioDetection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal interface IVSInfosRetriever
    {
        IEnumerable<IVisualStudioInfo> GetAllVSInfos();
    }
}
