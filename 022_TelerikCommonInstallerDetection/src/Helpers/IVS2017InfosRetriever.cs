/*
 * Contract for listing installed copies; the detector reads it once when built.
 */
using VisualStudioDetection;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Detection.Helpers
{
	internal interface IVS2017InfosRetriever
	{
		IEnumerable<IVisualStudioInfo> GetVS2017Infos();
	}
}
