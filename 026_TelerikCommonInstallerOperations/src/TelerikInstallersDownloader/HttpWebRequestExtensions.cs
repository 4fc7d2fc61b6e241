/*
 * Adds a Range header through WebHeaderCollection's non-public AddWithoutValidate, found once by
 * reflection. This avoids the restricted-header check on HttpWebRequest.
 */
using System.Net;
using System.Reflection;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    static class HttpWebRequestExtensions
    {
        private static MethodInfo method = typeof(WebHeaderCollection).GetMethod("AddWithoutValidate", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static void AddRange(this HttpWebRequest request, long from, long to)
        {
            string fromStr = from >= 0 ? from.ToString() : string.Empty;
            // For example, (500, 999) gives bytes=500-999, while (500, 100) gives bytes=500-,
            // which is open-ended.
            string toStr = to >= from ? to.ToString() : string.Empty;

            string value = string.Format("bytes={0}-{1}", fromStr, toStr);
            method.Invoke(request.Headers, new[] { "Range", value });
        }
    }
}
