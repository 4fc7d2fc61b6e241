/*
 * Picks DownloadOperationWrap for cookies tagged as downloads and the plain OperationWrap for
 * every other operation type.
 */
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;
using Telerik.OperationFramework.Interfaces;

namespace Telerik.CommonInstaller.Application.ProgressTracking
{
    public static class OperationWrapFactory
    {
        public static OperationWrap CreateOperationWrap(IOperationStateCookie cookie, IOperationSequenceCookie sequenceCookie, ProductVersion product)
        {
            // The tag is cast without a check, so a cookie without a TrackableOperationTag fails
            // here before any wrap constructor can validate it.
            if (((TrackableOperationTag)cookie.Tag).OperationType == TrackableOperationType.Download)
            {
                return new DownloadOperationWrap(cookie, sequenceCookie, product);    
            }
            else
            {
                return new OperationWrap(cookie, sequenceCookie, product);
            }
        }
    }
}
