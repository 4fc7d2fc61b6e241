/*
 * Contract for an error report with a type label and a text form.
 */
namespace Telerik.CommonInstaller.Application.ErrorReports
{
    public interface IErrorReport
    {
        string ErrorType { get; }

        string GetReport();
    }
}
