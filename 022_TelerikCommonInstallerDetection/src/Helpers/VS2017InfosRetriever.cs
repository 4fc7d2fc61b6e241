/*
 * Implements IVS2017InfosRetriever by asking a fresh external detector for every installed copy on
 * each call and returning its list unchanged.
 */
using VisualStudioDetection;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Detection.Helpers
{
	internal class VS2017InfosRetriever : IVS2017InfosRetriever
	{
		public IEnumerable<IVisualStudioInfo> GetVS2017Infos()
		{
			var detector = new VisualStudioDetection.VisualStudio2017Detector();

			IList<IVisualStudioInfo> vsInstances = detector.GetVisualStudioInfos();

			return vsInstances;
		}
	}
}
