/*
 * Contract for listing installed Visual Studio instances and finding the one that owns the current
 * process.
 */
using System.Collections.Generic;

namespace VisualStudioDetection
{
    public interface IVisualStudio2017Detector
    {
        IList<IVisualStudioInfo> GetVisualStudioInfos();
        IVisualStudioInfo GetVisualStudioInfoForCurrentProcess();
    }
}
