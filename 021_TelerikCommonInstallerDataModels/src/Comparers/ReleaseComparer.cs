/*
 * Orders releases by download type alone, so an ascending sort puts Purchase releases last and
 * Trial releases just before them.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels.Comparers
{
  public class ReleaseComparer : IComparer<Release>
  {
    public int Compare(Release x, Release y)
    {
      if (x.DownloadType == y.DownloadType)
      {
        return 0;
      }
      if (x.DownloadType == DownloadType.Purchase)
      {
        return 1;
      }
      if (y.DownloadType == DownloadType.Purchase)
      {
        return -1;
      }
      // Reached only when neither side is Purchase, so Trial ranks above the other type.
      if (x.DownloadType == DownloadType.Trial)
      {
        return 1;
      }
      return -1;
    }
  }
}
