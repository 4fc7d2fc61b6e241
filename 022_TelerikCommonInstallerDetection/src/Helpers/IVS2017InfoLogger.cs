/*
 * Contract for reporting one installed copy; the detector calls it on every entry it checks.
 */
using VisualStudioDetection;

namespace Telerik.CommonInstaller.Detection.Helpers
{
	internal interface IVS2017InfoLogger
	{
		void LogInfo(IVisualStudioInfo info);
	}
}
