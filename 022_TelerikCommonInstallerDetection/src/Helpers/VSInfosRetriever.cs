/*
 * Gets every Visual Studio instance info from the detection library, creating a new library
 * detector on each call.
 */
using System.Collections.Generic;
using VisualStudioDetection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    public class VSInfosRetriever : IVSInfosRetriever
    {
        public IEnumerable<IVisualStudioInfo> GetAllVSInfos()
        {
            var vsDetector = new VisualStudioDetection.VisualStudio2017Detector();

            return vsDetector.GetVisualStudioInfos();
        }
    }
}
