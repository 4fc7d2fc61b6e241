/*
 * Tells whether the user has given privacy agreement consent.
 */
namespace Telerik.CommonInstaller.DataAccess.Privacy
{
    public interface IPrivacyAgreementConsentProvider
    {
        bool ConsentProvided { get; }
    }
}
