namespace Telerik.CommonInstaller.Application.ErrorReports.Application
{
    /// <summary>
    /// An error of the program itself, as the error reporter dialog shows and sends it.
    /// </summary>
    public interface IApplicationCrashErrorInfo
    {
        string ShortDescription { get; }

        string Details { get; }

        string GetFormattedReport();
    }
}
