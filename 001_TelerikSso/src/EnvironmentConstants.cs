/*
 * Names the environment variables and environment keywords that SsoClient reads when it picks its
 * sign-in and token addresses. It also holds the table that turns a product code into the product
 * name sent with the authorization request.
 */
using System.Collections.Generic;
namespace Telerik.Sso
{
    public static class EnvironmentConstants
    {
        /// <summary>
        /// A non-empty value in any of these variables takes precedence over the matching argument
        /// passed to SetEnvironment.
        /// </summary>
        public const string TELERIK_IDENTITY_WEBLOGIN_ADDRESS_ENVVAR = "TELERIK_IDENTITY_WEBLOGIN_ADDRESS";
        public const string TELERIK_IDENTITY_TOKEN_ADDRESS_ENVVAR = "TELERIK_IDENTITY_TOKEN_ADDRESS";
        public const string FED_IDENTITY_TOKEN_ADDRESS_ENVVAR = "FED_IDENTITY_TOKEN_ADDRESS";
        /// <summary>
        /// The resolved value is upper-cased before it is compared with these keywords, so "sit",
        /// "Uat" and "production" all match.
        /// </summary>
        public const string SIT_ENVIRONMENT = "SIT";
        public const string UAT_ENVIRONMENT = "UAT";
        public const string PRODUCTION_ENVIRONMENT = "PRODUCTION";
        /// <summary>
        /// Sent as the product parameter when the product code is null, empty or not in the table
        /// below.
        /// </summary>
        internal const string GENERICPRODUCTNAMEPARAMETER = "telerik";
        /// <summary>
        /// Lookup uses the dictionary's default comparer, so it is exact and case-sensitive:
        /// "BLAZOR" maps to "ui-for-blazor", but "blazor" falls back to the generic name. "RCWPF"
        /// and "WPF" map to the same name.
        /// </summary>
        internal static readonly Dictionary<string, string> PRODUCTCODEPROUCTNAMEMAPPINGS = new Dictionary<string, string>() {
            {"RCAJAX","ui-for-asp.net-ajax-v2"},
            {"RCAJAX SP","web-parts-for-sharepoint-2013"},
            {"KENDOUIMVC","ui-for-asp.net-mvc-v2"},
            {"KENDOUIPHP","ui-for-php"},
            {"KENDOUICOMPLETE","kendo-ui"},
            {"KENDOUIREACT","kendo-react-ui"},
            {"KENDOUIVUE","kendo-vue-ui"},
            {"KENDOUIANGULAR","kendo-angular-ui"},
            {"KENDOUIJSP","ui-for-jsp"},
            {"UIASPCORE","aspnet-core-ui"},
            {"BLAZOR","ui-for-blazor"},
            {"RCWPF","ui-for-wpf-v2"},
            {"RCWF","ui-for-winforms-v2"},
            {"WINUI","ui-for-winui"},
            {"UIXAM","ui-for-xamarin-v2"},
            {"MAUI","ui-for-maui"},
            {"REPORTING","reporting-v2"},
            {"REPSERVER","report-server-v2"},
            {"JM","justmock-v2"},
            {"JD","justdecompile"},
            {"JC","justcode-v2"},
            {"JUSTASSEMBLY","justassembly"},
            {"TESTSTUDIO","test-studio-dev-edition"},
            {"TESTSTUDIOULTIMATE","test-studio-ultimate"},
            {"TESTSTUDIOAPI", "teststudio-apis"},
            {"TESTSTUDIOLOAD","test-studio-load"},
            {"TESTSTUDIOFWK","telerik-testing-framework"},
            { "WPF", "ui-for-wpf-v2" },
            { "RCSL", "ui-for-silverlight-v2" }
        };

    }
}
