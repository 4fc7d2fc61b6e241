using System.Runtime.Serialization;
using System;
using System.ServiceModel;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IProductVersionService")]
public interface IProductVersionService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogFileDownloadFromInstaller", ReplyAction="http://tempuri.org/IProductVersionService/LogFileDownloadFromInstallerResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogFileDownloadFromInstallerStringFa" +
        "ult", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadFromInstaller(int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogFileDownloadStartFromInstaller", ReplyAction="http://tempuri.org/IProductVersionService/LogFileDownloadStartFromInstallerResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogFileDownloadStartFromInstallerStr" +
        "ingFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogFileDownloadStartFromInstaller(int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstaller", ReplyAction="http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadEndFromInstaller(int productFileDownloadId, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerV2", ReplyAction="http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerV2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogFileDownloadEndFromInstallerV2S" +
        "tringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadEndFromInstallerV2(int productFileDownloadId, int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetProductsByInstallerCollection", ReplyAction="http://tempuri.org/IProductVersionService/GetProductsByInstallerCollectionResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetProductsByInstallerCollectionS" +
        "tringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.InstallerCollection.InstallerCollectionProxy GetProductsByInstallerCollection(string collectionCode, System.Guid sessionGuid, string ApplicationVersion);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/IsClientPending", ReplyAction="http://tempuri.org/IProductVersionService/IsClientPendingResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/IsClientPendingStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    bool IsClientPending(string email, System.Guid installerSession);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/AuthenticatePendingUser", ReplyAction="http://tempuri.org/IProductVersionService/AuthenticatePendingUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/AuthenticatePendingUserStringFaul" +
        "t", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void AuthenticatePendingUser(Telerik.WebSite.DataContracts.UserCredential user, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/ResendRegistrationEmail", ReplyAction="http://tempuri.org/IProductVersionService/ResendRegistrationEmailResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/ResendRegistrationEmailStringFau" +
        "lt", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void ResendRegistrationEmail(string email, System.Guid installerSession);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersFromInstaller", ReplyAction="http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersFromInstallerResponse" +
        "")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersFromInst" +
        "allerStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Subscription.SubscriptionRemainder[] GetSubscriptionRemaindersFromInstaller(Telerik.WebSite.DataContracts.UserCredential user, System.TimeSpan passOffset, System.TimeSpan futureOffset, System.Guid installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetClientStatus", ReplyAction="http://tempuri.org/IProductVersionService/GetClientStatusResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetClientStatusStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.ClientStatus GetClientStatus(string email, string emailToLink, System.Guid installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LinkClientWithExistingClient", ReplyAction="http://tempuri.org/IProductVersionService/LinkClientWithExistingClientResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LinkClientWithExistingClientStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LinkClientWithExistingClient(string email, string existingEmail, string existingPassword, Telerik.WebSite.DataContracts.ClientStatus clientStatus, System.Guid installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LinkClientWithNonExistingClient", ReplyAction="http://tempuri.org/IProductVersionService/LinkClientWithNonExistingClientResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LinkClientWithNonExistingClientS" +
        "tringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserRegistrationResult LinkClientWithNonExistingClient(string email, string firstName, string lastName, string newEmail, string country, string company, Telerik.WebSite.DataContracts.ClientStatus clientStatus, System.Guid installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetLatestVersion", ReplyAction="http://tempuri.org/IProductVersionService/GetLatestVersionResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetLatestVersionStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.LatestVersionInfo GetLatestVersion(string productCode, bool includeLatestInternalBuild, bool includeBeta, string applicationVersion);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetRelease", ReplyAction="http://tempuri.org/IProductVersionService/GetReleaseResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetReleaseStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.ReleaseInfo GetRelease(string version, string productCode, bool canAccessAmazon, Telerik.WebSite.DataContracts.UserCredential user, string applicationVersion);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetReleases", ReplyAction="http://tempuri.org/IProductVersionService/GetReleasesResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetReleasesStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.ReleaseInfo[] GetReleases(string version, string productCode, bool canAccessAmazon, Telerik.WebSite.DataContracts.UserCredential user, string applicationVersion);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/CreateTrialLicense", ReplyAction="http://tempuri.org/IProductVersionService/CreateTrialLicenseResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/CreateTrialLicenseStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void CreateTrialLicense(int productFileId, int clientId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/CreateTrialLicenseByFileType", ReplyAction="http://tempuri.org/IProductVersionService/CreateTrialLicenseByFileTypeResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/CreateTrialLicenseByFileTypeStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void CreateTrialLicenseByFileType(int productFileId, int clientId, Telerik.WebSite.DataContracts.FileType fileType, int installerCollectionId, System.Nullable<System.Guid> installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogFileDownload", ReplyAction="http://tempuri.org/IProductVersionService/LogFileDownloadResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogFileDownloadStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownload(int productFileId, int clientId, bool canAccessAmazon);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogFileDownloadByFileType", ReplyAction="http://tempuri.org/IProductVersionService/LogFileDownloadByFileTypeResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogFileDownloadByFileTypeStringFa" +
        "ult", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogFileDownloadByFileType(int productFileId, int clientId, bool canAccessAmazon, Telerik.WebSite.DataContracts.FileType fileType);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetUserCredential", ReplyAction="http://tempuri.org/IProductVersionService/GetUserCredentialResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetUserCredentialStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserCredential GetUserCredential(string username, string password);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/ValidateUserCredential", ReplyAction="http://tempuri.org/IProductVersionService/ValidateUserCredentialResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/ValidateUserCredentialStringFault" +
        "", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    bool ValidateUserCredential(Telerik.WebSite.DataContracts.UserCredential user);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/AddNewGeneralFeedback", ReplyAction="http://tempuri.org/IProductVersionService/AddNewGeneralFeedbackResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/AddNewGeneralFeedbackStringFault" +
        "", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Support.GeneralFeedback AddNewGeneralFeedback(Telerik.WebSite.DataContracts.Support.GeneralFeedback generalFeedback, Telerik.WebSite.DataContracts.UserCredential user);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetSubscriptionRemainders", ReplyAction="http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetSubscriptionRemaindersStringF" +
        "ault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Subscription.SubscriptionRemainder[] GetSubscriptionRemainders(Telerik.WebSite.DataContracts.UserCredential user, System.TimeSpan passOffset, System.TimeSpan futureOffset);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/CreateLicense", ReplyAction="http://tempuri.org/IProductVersionService/CreateLicenseResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/CreateLicenseStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.CreateLicenseResult CreateLicense(int productFileId, int clientId, Telerik.WebSite.DataContracts.FileType fileType, Telerik.WebSite.DataContracts.Configuration confiuration, int installerCollectionId, Telerik.WebSite.Data.LicenseType licenseType);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/RegisterSuccessfulInstall", ReplyAction="http://tempuri.org/IProductVersionService/RegisterSuccessfulInstallResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/RegisterSuccessfulInstallStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void RegisterSuccessfulInstall(Telerik.WebSite.DataContracts.UserCredential userCredential, int productFileId, int installerCollectionId, Telerik.WebSite.Data.InstallationAction installationAction, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, Telerik.WebSite.Data.LicenseType licenseType, System.Nullable<System.Guid> installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogInstallationStart", ReplyAction="http://tempuri.org/IProductVersionService/LogInstallationStartResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogInstallationStartStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogInstallationStart(Telerik.WebSite.DataContracts.UserCredential userCredential, int productFileId, int installerCollectionId, Telerik.WebSite.Data.InstallationAction installationAction, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, Telerik.WebSite.Data.LicenseType licenseType, System.Nullable<System.Guid> installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogInstallationEnd", ReplyAction="http://tempuri.org/IProductVersionService/LogInstallationEndResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogInstallationEndStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogInstallationEnd(System.Guid sessionGuid, int installationActivityId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/RegisterNewUser", ReplyAction="http://tempuri.org/IProductVersionService/RegisterNewUserResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/RegisterNewUserStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserRegistrationResult RegisterNewUser(string firstName, string lastName, string email, string country, string company, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/RegisterNewUserWithPhone", ReplyAction="http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneStringFau" +
        "lt", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserRegistrationResult RegisterNewUserWithPhone(string firstName, string lastName, string email, string country, string company, string phone, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneAndState", ReplyAction="http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneAndStateResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/RegisterNewUserWithPhoneAndState" +
        "StringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserRegistrationResult RegisterNewUserWithPhoneAndState(string firstName, string lastName, string email, string country, string state, string company, string phone, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/VerifySelectedProductsAccess", ReplyAction="http://tempuri.org/IProductVersionService/VerifySelectedProductsAccessResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/VerifySelectedProductsAccessStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void VerifySelectedProductsAccess(int installerCollectionId, Telerik.WebSite.Data.CustomDataObjects.PairOfProductCodeWithClientCollectionProductSelectionType[] productCodesWithType, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetInstallerReleasesByProductVersion", ReplyAction="http://tempuri.org/IProductVersionService/GetInstallerReleasesByProductVersionResponse" +
        "")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetInstallerReleasesByProductVers" +
        "ionStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.InstallerDownloadInfo[] GetInstallerReleasesByProductVersion(string productCode, bool canAccessAmazon, Telerik.WebSite.DataContracts.UserCredential user, string applicationVersion, Telerik.WebSite.DataContracts.Configuration configuration, string productVersion, System.Nullable<System.Guid> installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetVersions", ReplyAction="http://tempuri.org/IProductVersionService/GetVersionsResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetVersionsStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.ProductVersionWithLicense[] GetVersions(Telerik.WebSite.DataContracts.UserCredential userCredential, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/GetControlPanelLatestRelease", ReplyAction="http://tempuri.org/IProductVersionService/GetControlPanelLatestReleaseResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/GetControlPanelLatestReleaseStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.ControlPanelReleaseInfo GetControlPanelLatestRelease(bool canAccessAmazon, Telerik.WebSite.DataContracts.UserCredential user, string applicationVersion, System.Nullable<System.Guid> installerSessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/CreateLicenseFromInstaller", ReplyAction="http://tempuri.org/IProductVersionService/CreateLicenseFromInstallerResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/CreateLicenseFromInstallerStrin" +
        "gFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.CreateLicenseResult CreateLicenseFromInstaller(int productFileId, int clientId, Telerik.WebSite.DataContracts.FileType fileType, Telerik.WebSite.DataContracts.Configuration confiuration, int installerCollectionId, System.Guid installerSessionGuid, Telerik.WebSite.Data.LicenseType licenseType);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/InitializeApplication", ReplyAction="http://tempuri.org/IProductVersionService/InitializeApplicationResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/InitializeApplicationStringFault" +
        "", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    int InitializeApplication(System.Guid machineGuid, System.Guid sessionGuid, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, string collectionCode);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/InitializeApplication2", ReplyAction="http://tempuri.org/IProductVersionService/InitializeApplication2Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/InitializeApplication2StringFaul" +
        "t", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    int InitializeApplication2(System.Guid machineGuid, System.Guid sessionGuid, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, string collectionCode);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogSessionStart", ReplyAction="http://tempuri.org/IProductVersionService/LogSessionStartResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogSessionStartStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogSessionStart(System.Guid machineGuid, System.Guid sessionGuid, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, string collectionCode);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/LogSessionEnd", ReplyAction="http://tempuri.org/IProductVersionService/LogSessionEndResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/LogSessionEndStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogSessionEnd(System.Guid sessionGuid, Telerik.WebSite.Data.InstallerEndReasonType reason);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProductVersionService/Authenticate", ReplyAction="http://tempuri.org/IProductVersionService/AuthenticateResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IProductVersionService/AuthenticateStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserCredential Authenticate(Telerik.WebSite.DataContracts.UserCredential user, System.Guid sessionGuid);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IStandAloneInstallerService")]
public interface IStandAloneInstallerService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStandAloneInstallerService/LogSessionStartForStandAloneInstall" +
        "er", ReplyAction="http://tempuri.org/IStandAloneInstallerService/LogSessionStartForStandAloneInstallerRespo" +
        "nse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IStandAloneInstallerService/LogSessionStartForStandAlone" +
        "InstallerStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogSessionStartForStandAloneInstaller(System.Guid machineGuid, System.Guid sessionGuid);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStandAloneInstallerService/LogSessionEndForStandAloneInstaller", ReplyAction="http://tempuri.org/IStandAloneInstallerService/LogSessionEndForStandAloneInstallerRes" +
        "ponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IStandAloneInstallerService/LogSessionEndForStandAloneIn" +
        "stallerStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogSessionEndForStandAloneInstaller(System.Guid sessionGuid, Telerik.WebSite.Data.InstallerEndReasonType reason);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStandAloneInstallerService/LogInstallationStartForStandAloneInsta" +
        "ller", ReplyAction="http://tempuri.org/IStandAloneInstallerService/LogInstallationStartForStandAloneInstall" +
        "erResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IStandAloneInstallerService/LogInstallationStartForStan" +
        "dAloneInstallerStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    int LogInstallationStartForStandAloneInstaller(System.Guid sessionGuid, string productCode, string version, Telerik.WebSite.Data.LicenseType licenseType);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStandAloneInstallerService/LogInstallationEndForStandAloneInstal" +
        "ler", ReplyAction="http://tempuri.org/IStandAloneInstallerService/LogInstallationEndForStandAloneInstaller" +
        "Response")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IStandAloneInstallerService/LogInstallationEndForStand" +
        "AloneInstallerStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void LogInstallationEndForStandAloneInstaller(System.Guid sessionGuid, int installationActivityId);
}

namespace System.Net {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CookieVariant", Namespace="http://schemas.datacontract.org/2004/07/System.Net")]
    public enum CookieVariant {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Plain,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rfc2109,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rfc2965,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 2,
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="ITrialsService")]
public interface ITrialsService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITrialsService/CreateTrialIfNotExistsForFile", ReplyAction="http://tempuri.org/ITrialsService/CreateTrialIfNotExistsForFileResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITrialsService/CreateTrialIfNotExistsForFileStringFault" +
        "", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    void CreateTrialIfNotExistsForFile(int productMinorVersionId, int clientId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITrialsService/GetTrialBannerContent", ReplyAction="http://tempuri.org/ITrialsService/GetTrialBannerContentResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITrialsService/GetTrialBannerContentStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    string GetTrialBannerContent(int productId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITrialsService/GetBannerContent", ReplyAction="http://tempuri.org/ITrialsService/GetBannerContentResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITrialsService/GetBannerContentStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    string GetBannerContent(int productId, int fileCategoryType, int productFileType);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITrialsService/GetViewById", ReplyAction="http://tempuri.org/ITrialsService/GetViewByIdResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/ITrialsService/GetViewByIdStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Products.ProductFilesViewProxy GetViewById(int productFileId);
}
