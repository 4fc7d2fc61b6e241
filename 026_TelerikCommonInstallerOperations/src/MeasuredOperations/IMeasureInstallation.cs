/*
 * Contract for measuring an installation: mark its start, mark its end with a success, canceled or
 * failure status, and record failure details.
 */
using Telerik.OperationFramework.Operation;
using RuntimeDataServiceClient = Telerik.CommonInstaller.DataAccess.RuntimeServiceClient;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.Operations.Helpers;

namespace Telerik.CommonInstaller.Operations.MeasuredOperations
{
    public enum MeasuredInstallationStatus
    {
        Success,
        Canceled, 
        Failure
    }

    public interface IMeasureInstallation
    {
        void MarkStart();
        void MarkEnd(MeasuredInstallationStatus status);
        void MarkFailure(ErrorDetails errorDetails);
    }
}
