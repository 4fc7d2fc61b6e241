/*
 * Exposes three read-only flags about telemetry anonymity, the default privacy-consent value and
 * the state of the consent control.
 */
namespace Telerik.Sso.Privacy
{
    public interface ITelemetryPrivacyPolicy
    {
        bool AnonymousTelemetry { get; }

        bool PrivacyConsentDefaultValue { get; }

        bool PrivacyConsentControlActiveState { get; }
    }
}
