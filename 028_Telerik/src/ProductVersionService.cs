using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using Telerik.WebSite.DataContracts;
using System.ServiceModel.Channels;
using Telerik.WebSite.Data;
using Telerik.WebSite.DataContracts.Support;
using System;
using Telerik.WebSite.DataContracts.Subscription;
using Telerik.WebSite.Data.CustomDataObjects;
using Telerik.WebSite.DataContracts.InstallerCollection;
using Telerik.WebSite.DataContracts.Products;


[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[DebuggerStepThroughAttribute()]
public class ProductVersionServiceClient : System.ServiceModel.ClientBase<IProductVersionService>, IProductVersionService
{

    public ProductVersionServiceClient()
    {
    }

    public ProductVersionServiceClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
    {
    }

    public ProductVersionServiceClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public ProductVersionServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public ProductVersionServiceClient(Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
    {
    }

    public bool IsClientPending(string email, System.Guid installerSession)
    {
        return base.Channel.IsClientPending(email, installerSession);
    }

    public void AuthenticatePendingUser(UserCredential user, System.Guid sessionGuid)
    {
        base.Channel.AuthenticatePendingUser(user, sessionGuid);
    }

    public void ResendRegistrationEmail(string email, System.Guid installerSession)
    {
        base.Channel.ResendRegistrationEmail(email, installerSession);
    }

    public InstallerCollectionProxy GetProductsByInstallerCollection(string collectionCode, System.Guid sessionGuid, string ApplicationVersion)
    {
        return base.Channel.GetProductsByInstallerCollection(collectionCode, sessionGuid, ApplicationVersion);
    }

    public SubscriptionRemainder[] GetSubscriptionRemaindersFromInstaller(UserCredential user, TimeSpan passOffset, TimeSpan futureOffset, System.Guid installerSessionGuid)
    {
        return base.Channel.GetSubscriptionRemaindersFromInstaller(user, passOffset, futureOffset, installerSessionGuid);
    }

    public ClientStatus GetClientStatus(string email, string emailToLink, System.Guid installerSessionGuid)
    {
        return base.Channel.GetClientStatus(email, emailToLink, installerSessionGuid);
    }

    public void LinkClientWithExistingClient(string email, string existingEmail, string existingPassword, ClientStatus clientStatus, System.Guid installerSessionGuid)
    {
        base.Channel.LinkClientWithExistingClient(email, existingEmail, existingPassword, clientStatus, installerSessionGuid);
    }

    public Telerik.WebSite.DataContracts.UserRegistrationResult LinkClientWithNonExistingClient(string email, string firstName, string lastName, string newEmail, string country, string company, ClientStatus clientStatus, System.Guid installerSessionGuid)
    {
        return base.Channel.LinkClientWithNonExistingClient(email, firstName, lastName, newEmail, country, company, clientStatus, installerSessionGuid);
    }

    public LatestVersionInfo GetLatestVersion(string productCode, bool includeLatestInternalBuild, bool includeBeta, string applicationVersion)
    {
        return base.Channel.GetLatestVersion(productCode, includeLatestInternalBuild, includeBeta, applicationVersion);
    }

    public ReleaseInfo GetRelease(string version, string productCode, bool canAccessAmazon, UserCredential user, string applicationVersion)
    {
        return base.Channel.GetRelease(version, productCode, canAccessAmazon, user, applicationVersion);
    }

    public ReleaseInfo[] GetReleases(string version, string productCode, bool canAccessAmazon, UserCredential user, string applicationVersion)
    {
        return base.Channel.GetReleases(version, productCode, canAccessAmazon, user, applicationVersion);
    }

    public void CreateTrialLicense(int productFileId, int clientId)
    {
        base.Channel.CreateTrialLicense(productFileId, clientId);
    }

    public void CreateTrialLicenseByFileType(int productFileId, int clientId, FileType fileType, int installerCollectionId, Nullable<System.Guid> installerSessionGuid)
    {
        base.Channel.CreateTrialLicenseByFileType(productFileId, clientId, fileType, installerCollectionId, installerSessionGuid);
    }

    public void LogFileDownloadFromInstaller(int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid)
    {
        base.Channel.LogFileDownloadFromInstaller(productFileId, clientId, canAccessAmazon, sessionGuid);
    }
    public int LogFileDownloadStartFromInstaller(int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid)
    {
        return base.Channel.LogFileDownloadStartFromInstaller(productFileId, clientId, canAccessAmazon, sessionGuid);
    }
    public void LogFileDownloadEndFromInstaller(int productFileDownloadId, System.Guid sessionGuid)
    {
        base.Channel.LogFileDownloadEndFromInstaller(productFileDownloadId, sessionGuid);
    }
    public void LogFileDownloadEndFromInstallerV2(int productFileDownloadId, int productFileId, int clientId, bool canAccessAmazon, System.Guid sessionGuid)
    {
        base.Channel.LogFileDownloadEndFromInstallerV2(productFileDownloadId, productFileId, clientId, canAccessAmazon, sessionGuid);
    }

    public void LogFileDownload(int productFileId, int clientId, bool canAccessAmazon)
    {
        base.Channel.LogFileDownload(productFileId, clientId, canAccessAmazon);
    }

    public void LogFileDownloadByFileType(int productFileId, int clientId, bool canAccessAmazon,  FileType fileType)
    {
        base.Channel.LogFileDownloadByFileType(productFileId, clientId, canAccessAmazon, fileType);
    }

    public UserCredential GetUserCredential(string username, string password)
    {
        return base.Channel.GetUserCredential(username, password);
    }

    public bool ValidateUserCredential(UserCredential user)
    {
        return base.Channel.ValidateUserCredential(user);
    }

    public GeneralFeedback AddNewGeneralFeedback(GeneralFeedback generalFeedback, UserCredential user)
    {
        return base.Channel.AddNewGeneralFeedback(generalFeedback, user);
    }

    public SubscriptionRemainder[] GetSubscriptionRemainders(UserCredential user, TimeSpan passOffset, TimeSpan futureOffset)
    {
        return base.Channel.GetSubscriptionRemainders(user, passOffset, futureOffset);
    }

    public CreateLicenseResult CreateLicense(int productFileId, int clientId, FileType fileType, Configuration confiuration, int installerCollectionId, LicenseType licenseType)
    {
        return base.Channel.CreateLicense(productFileId, clientId, fileType, confiuration, installerCollectionId, licenseType);
    }


    public void RegisterSuccessfulInstall(UserCredential userCredential, int productFileId, int installerCollectionId, InstallationAction installationAction, InstallationConfigurationTypes installationConfigurationType, LicenseType licenseType, Nullable<System.Guid> installerSessionGuid)
    {
        base.Channel.RegisterSuccessfulInstall(userCredential, productFileId, installerCollectionId, installationAction, installationConfigurationType, licenseType, installerSessionGuid);
    }

    public int LogInstallationStart(UserCredential userCredential, int productFileId, int installerCollectionId, InstallationAction installationAction, InstallationConfigurationTypes installationConfigurationType, LicenseType licenseType, Nullable<System.Guid> installerSessionGuid)
    {
        return base.Channel.LogInstallationStart(userCredential, productFileId, installerCollectionId, installationAction, installationConfigurationType, licenseType, installerSessionGuid);
    }

    public void LogInstallationEnd(System.Guid sessionGuid, int installationActivityId)
    {
        base.Channel.LogInstallationEnd(sessionGuid, installationActivityId);
    }

    public UserRegistrationResult RegisterNewUser(string firstName, string lastName, string email, string country, string company, System.Guid sessionGuid)
    {
        return base.Channel.RegisterNewUser(firstName, lastName, email, country, company, sessionGuid);
    }

    public UserRegistrationResult RegisterNewUserWithPhone(string firstName, string lastName, string email, string country, string company, string phone, System.Guid sessionGuid)
    {
        return base.Channel.RegisterNewUserWithPhone(firstName, lastName, email, country, company, phone, sessionGuid);
    }

    public Telerik.WebSite.DataContracts.UserRegistrationResult RegisterNewUserWithPhoneAndState(string firstName, string lastName, string email, string country, string state, string company, string phone, System.Guid sessionGuid)
    {
        return base.Channel.RegisterNewUserWithPhoneAndState(firstName, lastName, email, country, state, company, phone, sessionGuid);
    }

    public void VerifySelectedProductsAccess(int installerCollectionId, PairOfProductCodeWithClientCollectionProductSelectionType[] productCodesWithType, System.Guid sessionGuid)
    {
        base.Channel.VerifySelectedProductsAccess(installerCollectionId, productCodesWithType, sessionGuid);
    }
    public InstallerDownloadInfo[] GetInstallerReleasesByProductVersion(string productCode, bool canAccessAmazon, UserCredential user, string applicationVersion, Configuration configuration, string productVersion, Nullable<System.Guid> installerSessionGuid)
    {
        return base.Channel.GetInstallerReleasesByProductVersion(productCode, canAccessAmazon, user, applicationVersion, configuration, productVersion, installerSessionGuid);
    }

    public ProductVersionWithLicense[] GetVersions(UserCredential userCredential, System.Guid sessionGuid)
    {
        return base.Channel.GetVersions(userCredential, sessionGuid);
    }
    public ControlPanelReleaseInfo GetControlPanelLatestRelease(bool canAccessAmazon, UserCredential user, string applicationVersion, Nullable<System.Guid> installerSessionGuid)
    {
        return base.Channel.GetControlPanelLatestRelease(canAccessAmazon, user, applicationVersion, installerSessionGuid);
    }

    public CreateLicenseResult CreateLicenseFromInstaller(int productFileId, int clientId, FileType fileType, Configuration confiuration, int installerCollectionId, System.Guid installerSessionGuid, LicenseType licenseType)
    {
        return base.Channel.CreateLicenseFromInstaller(productFileId, clientId, fileType, confiuration, installerCollectionId, installerSessionGuid, licenseType);
    }
    public int InitializeApplication(System.Guid machineGuid, System.Guid sessionGuid, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, string collectionCode)
    {
        return base.Channel.InitializeApplication(machineGuid, sessionGuid, installationConfigurationType, collectionCode);
    }

    public int InitializeApplication2(System.Guid machineGuid, System.Guid sessionGuid, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, string collectionCode)
    {
        return base.Channel.InitializeApplication2(machineGuid, sessionGuid, installationConfigurationType, collectionCode);
    }


    public int LogSessionStart(System.Guid machineGuid, System.Guid sessionGuid, Telerik.WebSite.Data.InstallationConfigurationTypes installationConfigurationType, string collectionCode)
    {
        return base.Channel.LogSessionStart(machineGuid, sessionGuid, installationConfigurationType,collectionCode);
    }

    public void LogSessionEnd(System.Guid sessionGuid, Telerik.WebSite.Data.InstallerEndReasonType reason)
    {
        base.Channel.LogSessionEnd(sessionGuid, reason);
    }

    public UserCredential Authenticate(UserCredential user, System.Guid sessionGuid)
    {
        return base.Channel.Authenticate(user, sessionGuid);
    }
}


[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[DebuggerStepThroughAttribute()]
public class TrialsServiceClient : System.ServiceModel.ClientBase<ITrialsService>, ITrialsService
{

    public TrialsServiceClient()
    {
    }

    public TrialsServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName)
    {
    }

    public TrialsServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public TrialsServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }

    public TrialsServiceClient(Binding binding, EndpointAddress remoteAddress) : 
            base(binding, remoteAddress)
    {
    }

    public void CreateTrialIfNotExistsForFile(int productMinorVersionId, int clientId)
    {
        base.Channel.CreateTrialIfNotExistsForFile(productMinorVersionId, clientId);
    }

    public string GetTrialBannerContent(int productId)
    {
        return base.Channel.GetTrialBannerContent(productId);
    }

    public string GetBannerContent(int productId, int fileCategoryType, int productFileType)
    {
        return base.Channel.GetBannerContent(productId, fileCategoryType, productFileType);
    }

    public ProductFilesViewProxy GetViewById(int productFileId)
    {
        return base.Channel.GetViewById(productFileId);
    }
}

[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[DebuggerStepThroughAttribute()]
public class StandAloneInstallerServiceClient : System.ServiceModel.ClientBase<IStandAloneInstallerService>, IStandAloneInstallerService {

    public StandAloneInstallerServiceClient() {
    }

    public StandAloneInstallerServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }

    public StandAloneInstallerServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public StandAloneInstallerServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }

    public StandAloneInstallerServiceClient(Binding binding, EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }

    public void LogSessionStartForStandAloneInstaller(System.Guid machineGuid, System.Guid sessionGuid) {
        base.Channel.LogSessionStartForStandAloneInstaller(machineGuid, sessionGuid);
    }

    public void LogSessionEndForStandAloneInstaller(System.Guid sessionGuid, Telerik.WebSite.Data.InstallerEndReasonType reason) {
        base.Channel.LogSessionEndForStandAloneInstaller(sessionGuid, reason);
    }

    public int LogInstallationStartForStandAloneInstaller(System.Guid sessionGuid, string productCode, string version, Telerik.WebSite.Data.LicenseType licenseType) {
        return base.Channel.LogInstallationStartForStandAloneInstaller(sessionGuid, productCode, version, licenseType);
    }

    public void LogInstallationEndForStandAloneInstaller(System.Guid sessionGuid, int installationActivityId) {
        base.Channel.LogInstallationEndForStandAloneInstaller(sessionGuid, installationActivityId);
    }
}
