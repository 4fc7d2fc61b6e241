/*
 * Contract for recording the details of one detected Visual Studio instance.
 */
using VisualStudioDetection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal interface IVSInfoLogger
    {
        void LogInfo(IVisualStudioInfo info);
    }
}
