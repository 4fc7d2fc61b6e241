/*
 * Contract for sending error reports, either with a given email or authenticated.
 */
using Telerik.CommonInstaller.Application.ErrorReports;

namespace Telerik.CommonInstaller.Application.Services
{
	public interface IErrorReportingService
	{
		void SendErrorReport(IErrorReport errorReport, string email);

		void SendAuthenticatedErrorReport(IErrorReport errorReport);
	}
}
