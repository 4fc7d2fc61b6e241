using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;
using Telerik.WebSite.DataContracts;
using Telerik.WebSite.DataContracts.InstallerCollection;
using Telerik.WebSite.DataContracts.Support;
using Telerik.WebSite.DataContracts.Subscription;
using Telerik.WebSite.Data;
using Telerik.WebSite.Data.CustomDataObjects;

[ServiceContract(ConfigurationName = "IProductVersionService")]
[GeneratedCode("System.ServiceModel", "4.0.0.0")]
public interface IProductVersionService
{
    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogFileDownloadFromInstaller", ReplyAction = "http://tempuri.org/IProductVersionService/LogFileDownloadFromInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogFileDownloadFromInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadFromInstaller(int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogFileDownloadStartFromInstaller", ReplyAction = "http://tempuri.org/IProductVersionService/LogFileDownloadStartFromInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogFileDownloadStartFromInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogFileDownloadStartFromInstaller(int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstaller", ReplyAction = "http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadEndFromInstaller(int productFileDownloadId, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerV2", ReplyAction = "http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerV2Response")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerV2StringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadEndFromInstallerV2(int productFileDownloadId, int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetProductsByInstallerCollection", ReplyAction = "http://tempuri.org/IProductVersionService/GetProductsByInstallerCollectionResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetProductsByInstallerCollectionStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    InstallerCollectionProxy GetProductsByInstallerCollection(string collectionCode, System.Guid sessionGuid, string ApplicationVersion);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/IsClientPending", ReplyAction = "http://tempuri.org/IProductVersionService/IsClientPendingResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/IsClientPendingStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    bool IsClientPending(string email, System.Guid installerSession);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/AuthenticatePendingUser", ReplyAction = "http://tempuri.org/IProductVersionService/AuthenticatePendingUserResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/AuthenticatePendingUserStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void AuthenticatePendingUser(UserCredential user, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/ResendRegistrationEmail", ReplyAction = "http://tempuri.org/IProductVersionService/ResendRegistrationEmailResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/ResendRegistrationEmailStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void ResendRegistrationEmail(string email, System.Guid installerSession);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersFromInstaller", ReplyAction = "http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersFromInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersFromInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    SubscriptionRemainder[] GetSubscriptionRemaindersFromInstaller(UserCredential user, System.TimeSpan passOffset, System.TimeSpan futureOffset, System.Guid installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetClientStatus", ReplyAction = "http://tempuri.org/IProductVersionService/GetClientStatusResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetClientStatusStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    ClientStatus GetClientStatus(string email, string emailToLink, System.Guid installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LinkClientWithExistingClient", ReplyAction = "http://tempuri.org/IProductVersionService/LinkClientWithExistingClientResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LinkClientWithExistingClientStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LinkClientWithExistingClient(string email, string existingEmail, string existingPassword, ClientStatus clientStatus, System.Guid installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LinkClientWithNonExistingClient", ReplyAction = "http://tempuri.org/IProductVersionService/LinkClientWithNonExistingClientResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LinkClientWithNonExistingClientStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    UserRegistrationResult LinkClientWithNonExistingClient(string email, string firstName, string lastName, string newEmail, string country, string company, ClientStatus clientStatus, System.Guid installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetLatestVersion", ReplyAction = "http://tempuri.org/IProductVersionService/GetLatestVersionResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetLatestVersionStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    LatestVersionInfo GetLatestVersion(string productCode, bool includeLatestInternalBuild, bool includeBeta, string applicationVersion);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetRelease", ReplyAction = "http://tempuri.org/IProductVersionService/GetReleaseResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetReleaseStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    ReleaseInfo GetRelease(string version, string productCode, bool canAccessAmazon, UserCredential user, string applicationVersion);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetReleases", ReplyAction = "http://tempuri.org/IProductVersionService/GetReleasesResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetReleasesStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    ReleaseInfo[] GetReleases(string version, string productCode, bool canAccessAmazon, UserCredential user, string applicationVersion);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/CreateTrialLicense", ReplyAction = "http://tempuri.org/IProductVersionService/CreateTrialLicenseResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/CreateTrialLicenseStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void CreateTrialLicense(int productFileId, int clientId);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/CreateTrialLicenseByFileType", ReplyAction = "http://tempuri.org/IProductVersionService/CreateTrialLicenseByFileTypeResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/CreateTrialLicenseByFileTypeStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void CreateTrialLicenseByFileType(int productFileId, int clientId, FileType fileType, int installerCollectionId, Nullable<System.Guid> installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogFileDownload", ReplyAction = "http://tempuri.org/IProductVersionService/LogFileDownloadResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogFileDownloadStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownload(int productFileId, int clientId, bool canAccessAmazon);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogFileDownloadByFileType", ReplyAction = "http://tempuri.org/IProductVersionService/LogFileDownloadByFileTypeResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogFileDownloadByFileTypeStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadByFileType(int productFileId, int clientId, bool canAccessAmazon, FileType fileType);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetUserCredential", ReplyAction = "http://tempuri.org/IProductVersionService/GetUserCredentialResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetUserCredentialStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    UserCredential GetUserCredential(string username, string password);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/ValidateUserCredential", ReplyAction = "http://tempuri.org/IProductVersionService/ValidateUserCredentialResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/ValidateUserCredentialStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    bool ValidateUserCredential(UserCredential user);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/AddNewGeneralFeedback", ReplyAction = "http://tempuri.org/IProductVersionService/AddNewGeneralFeedbackResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/AddNewGeneralFeedbackStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Support.GeneralFeedback AddNewGeneralFeedback(Telerik.WebSite.DataContracts.Support.GeneralFeedback generalFeedback, UserCredential user);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetSubscriptionRemainders", ReplyAction = "http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    SubscriptionRemainder[] GetSubscriptionRemainders(UserCredential user, System.TimeSpan passOffset, System.TimeSpan futureOffset);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/CreateLicense", ReplyAction = "http://tempuri.org/IProductVersionService/CreateLicenseResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/CreateLicenseStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    CreateLicenseResult CreateLicense(int productFileId, int clientId, FileType fileType, Configuration confiuration, int installerCollectionId, LicenseType licenseType);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/RegisterSuccessfulInstall", ReplyAction = "http://tempuri.org/IProductVersionService/RegisterSuccessfulInstallResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/RegisterSuccessfulInstallStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void RegisterSuccessfulInstall(UserCredential userCredential, int productFileId, int installerCollectionId, InstallationAction installationAction, InstallationConfigurationTypes installationConfigurationType, LicenseType licenseType, Nullable<System.Guid> installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogInstallationStart", ReplyAction = "http://tempuri.org/IProductVersionService/LogInstallationStartResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogInstallationStartStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogInstallationStart(UserCredential userCredential, int productFileId, int installerCollectionId, InstallationAction installationAction, InstallationConfigurationTypes installationConfigurationType, LicenseType licenseType, Nullable<System.Guid> installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogInstallationEnd", ReplyAction = "http://tempuri.org/IProductVersionService/LogInstallationEndResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogInstallationEndStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogInstallationEnd(System.Guid sessionGuid, int installationActivityId);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/RegisterNewUser", ReplyAction = "http://tempuri.org/IProductVersionService/RegisterNewUserResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/RegisterNewUserStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    UserRegistrationResult RegisterNewUser(string firstName, string lastName, string email, string country, string company, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/RegisterNewUserWithPhone", ReplyAction = "http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    UserRegistrationResult RegisterNewUserWithPhone(string firstName, string lastName, string email, string country, string company, string phone, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneAndState", ReplyAction = "http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneAndStateResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneAndStateStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    UserRegistrationResult RegisterNewUserWithPhoneAndState(string firstName, string lastName, string email, string country, string state, string company, string phone, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/VerifySelectedProductsAccess", ReplyAction = "http://tempuri.org/IProductVersionService/VerifySelectedProductsAccessResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/VerifySelectedProductsAccessStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void VerifySelectedProductsAccess(int installerCollectionId, PairOfProductCodeWithClientCollectionProductSelectionType[] productCodesWithType, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetInstallerReleasesByProductVersion", ReplyAction = "http://tempuri.org/IProductVersionService/GetInstallerReleasesByProductVersionResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetInstallerReleasesByProductVersionStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    InstallerDownloadInfo[] GetInstallerReleasesByProductVersion(string productCode, bool canAccessAmazon, UserCredential user, string applicationVersion, Configuration configuration, string productVersion, Nullable<System.Guid> installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetVersions", ReplyAction = "http://tempuri.org/IProductVersionService/GetVersionsResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetVersionsStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    ProductVersionWithLicense[] GetVersions(UserCredential userCredential, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/GetControlPanelLatestRelease", ReplyAction = "http://tempuri.org/IProductVersionService/GetControlPanelLatestReleaseResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/GetControlPanelLatestReleaseStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    ControlPanelReleaseInfo GetControlPanelLatestRelease(bool canAccessAmazon, UserCredential user, string applicationVersion, Nullable<System.Guid> installerSessionGuid);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/CreateLicenseFromInstaller", ReplyAction = "http://tempuri.org/IProductVersionService/CreateLicenseFromInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/CreateLicenseFromInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    CreateLicenseResult CreateLicenseFromInstaller(int productFileId, int clientId, FileType fileType, Configuration confiuration, int installerCollectionId, System.Guid installerSessionGuid, LicenseType licenseType);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/InitializeApplication", ReplyAction = "http://tempuri.org/IProductVersionService/InitializeApplicationResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/InitializeApplicationStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    int InitializeApplication(System.Guid machineGuid, System.Guid sessionGuid, InstallationConfigurationTypes installationConfigurationType, string collectionCode);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/InitializeApplication2", ReplyAction = "http://tempuri.org/IProductVersionService/InitializeApplication2Response")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/InitializeApplication2StringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    int InitializeApplication2(System.Guid machineGuid, System.Guid sessionGuid, InstallationConfigurationTypes installationConfigurationType, string collectionCode);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogSessionStart", ReplyAction = "http://tempuri.org/IProductVersionService/LogSessionStartResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogSessionStartStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogSessionStart(System.Guid machineGuid, System.Guid sessionGuid, InstallationConfigurationTypes installationConfigurationType, string collectionCode);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/LogSessionEnd", ReplyAction = "http://tempuri.org/IProductVersionService/LogSessionEndResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/LogSessionEndStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogSessionEnd(System.Guid sessionGuid, InstallerEndReasonType reason);

    [OperationContract(Action = "http://tempuri.org/IProductVersionService/Authenticate", ReplyAction = "http://tempuri.org/IProductVersionService/AuthenticateResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IProductVersionService/AuthenticateStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    UserCredential Authenticate(UserCredential user, System.Guid sessionGuid);
}

[ServiceContract(ConfigurationName = "IStandAloneInstallerService")]
[GeneratedCode("System.ServiceModel", "4.0.0.0")]
public interface IStandAloneInstallerService
{
    [OperationContract(Action = "http://tempuri.org/IStandAloneInstallerService/LogSessionStartForStandAloneInstaller", ReplyAction = "http://tempuri.org/IStandAloneInstallerService/LogSessionStartForStandAloneInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IStandAloneInstallerService/LogSessionStartForStandAloneInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogSessionStartForStandAloneInstaller(System.Guid machineGuid, System.Guid sessionGuid);

    [OperationContract(Action = "http://tempuri.org/IStandAloneInstallerService/LogSessionEndForStandAloneInstaller", ReplyAction = "http://tempuri.org/IStandAloneInstallerService/LogSessionEndForStandAloneInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IStandAloneInstallerService/LogSessionEndForStandAloneInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogSessionEndForStandAloneInstaller(System.Guid sessionGuid, Telerik.WebSite.Data.InstallerEndReasonType reason);

    [OperationContract(Action = "http://tempuri.org/IStandAloneInstallerService/LogInstallationStartForStandAloneInstaller", ReplyAction = "http://tempuri.org/IStandAloneInstallerService/LogInstallationStartForStandAloneInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IStandAloneInstallerService/LogInstallationStartForStandAloneInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogInstallationStartForStandAloneInstaller(System.Guid sessionGuid, string productCode, string version, LicenseType licenseType);

    [OperationContract(Action = "http://tempuri.org/IStandAloneInstallerService/LogInstallationEndForStandAloneInstaller", ReplyAction = "http://tempuri.org/IStandAloneInstallerService/LogInstallationEndForStandAloneInstallerResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/IStandAloneInstallerService/LogInstallationEndForStandAloneInstallerStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogInstallationEndForStandAloneInstaller(System.Guid sessionGuid, int installationActivityId);
}

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(ConfigurationName = "ITrialsService")]
public interface ITrialsService
{

    [OperationContract(Action = "http://tempuri.org/ITrialsService/CreateTrialIfNotExistsForFile", ReplyAction = "http://tempuri.org/ITrialsService/CreateTrialIfNotExistsForFileResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/ITrialsService/CreateTrialIfNotExistsForFileStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    void CreateTrialIfNotExistsForFile(int productMinorVersionId, int clientId);

    [OperationContract(Action = "http://tempuri.org/ITrialsService/GetTrialBannerContent", ReplyAction = "http://tempuri.org/ITrialsService/GetTrialBannerContentResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/ITrialsService/GetTrialBannerContentStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    string GetTrialBannerContent(int productId);

    [OperationContract(Action = "http://tempuri.org/ITrialsService/GetBannerContent", ReplyAction = "http://tempuri.org/ITrialsService/GetBannerContentResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/ITrialsService/GetBannerContentStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    string GetBannerContent(int productId, int fileCategoryType, int productFileType);

    [OperationContract(Action = "http://tempuri.org/ITrialsService/GetViewById", ReplyAction = "http://tempuri.org/ITrialsService/GetViewByIdResponse")]
    [FaultContract(typeof(string), Action = "http://tempuri.org/ITrialsService/GetViewByIdStringFault", Name = "string", Namespace = "http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Products.ProductFilesViewProxy GetViewById(int productFileId);
}

namespace System.Net
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CookieVariant", Namespace = "http://schemas.datacontract.org/2004/07/System.Net")]
    public enum CookieVariant
    {

        [EnumMember]
        Unknown = 0,

        [EnumMember]
        Plain = 1,

        [EnumMember]
        Rfc2109 = 2,

        [EnumMember]
        Rfc2965 = 3,

        [EnumMember]
        Default = 2,
    }
}
