/*
 * Builds the string-keyed dictionaries sent as metric payloads for installation, download, error,
 * subscription, consent and usage events. Nearly every method starts from a fresh copy of
 * MetricsHelper's environment data and adds event fields. A payload therefore carries OS, build,
 * CLR and machine id at its top level, and again inside any nested file artifact or exception
 * dictionary. Entries go in through Add or collection initializers, so an event key equal to an
 * environment key would throw. Only GetMethodUsagePayload leaves the environment data out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public static class PayloadFactory
{
    private const string ErrorDetailsKeyName = "ErrorDetails";
    private const string ErrorCategoryKeyName = "ErrorCategory";
    private const string ExceptionKeyName = "Exception";
    private const string FileArtifactKeyName = "FileArtifact";
    private const string DownloadStatusKeyName = "DownloadStatus";
    private const string ElapsedTimeInSecondsKeyName = "ElapsedTimeInSeconds";
    private const string UrlKeyName = "URL";

    /// <summary>
    /// Extends the private base payload (FileArtifact, InstallationType, ElapsedTimeInSeconds) with
    /// InstallationStatus and TrackingSystem; isNewTrackingSystem false gives OldTrackingSystem.
    /// The base dictionary is copied, so the added keys must not already be in it.
    /// </summary>
    public static IDictionary<string, object> GetInstallationPayload(IDictionary<string, object> fileArtifact, bool isNewInstallation, string status, int elapsedSeconds, bool isNewTrackingSystem)
    {
        IDictionary<string, object> payload = GetInstallationPayload(fileArtifact, isNewInstallation, elapsedSeconds);
        string trackingSystem = isNewTrackingSystem ? "NewTrackingSystem" : "OldTrackingSystem";

        return new Dictionary<string, object>(payload)
               {
                   { "InstallationStatus", status },
                   { "TrackingSystem", trackingSystem }
               };
    }

    /// <summary>
    /// Same base as the status overload, but it adds ErrorCategory in place of status and tracking
    /// system.
    /// </summary>
    public static IDictionary<string, object> GetInstallationFailedPayload(IDictionary<string, object> fileArtifact, bool isNewInstallation, int elapsedSeconds, string errorCategory)
    {
        return new Dictionary<string, object>(GetInstallationPayload(fileArtifact, isNewInstallation, elapsedSeconds))
               {
                   { ErrorCategoryKeyName, errorCategory }
               };
    }

    /// <summary>
    /// Exception holds the innermost exception's details: a dictionary that itself carries
    /// environment data, or an empty string if building it failed. ErrorDetails holds the outer
    /// exception's stack trace, which is null for an exception that was never thrown. e must not be
    /// null.
    /// </summary>
    public static IDictionary<string, object> GetStackTracePayload(Exception e)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { ExceptionKeyName, MetricsHelper.GetInnerMostExceptionMessage(e) },
                   { ErrorDetailsKeyName, e.StackTrace }
               };
    }

    /// <summary>
    /// Both ids use the n format, 32 hex digits with no hyphens or braces. file must not be null.
    /// </summary>
    public static IDictionary<string, object> GetFileArtifactPayload(DownloadOptionFile file)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { "Id", file.FileId.ToString("n") },
                   { "DownloadOptionId", file.DownloadOptionId.ToString("n") },
                   { "Name", file.Name }
               };
    }

    /// <summary>
    /// Adds the download address under URL to the artifact fields above.
    /// </summary>
    public static IDictionary<string, object> GetFileArtifactPayload(DownloadOptionFile file, string address)
    {
        return new Dictionary<string, object>(GetFileArtifactPayload(file))
               {
                   { UrlKeyName, address }
               };
    }

    /// <summary>
    /// Reports one download retry: the artifact dictionary is nested under FileArtifact, Delay is
    /// stored as a TimeSpan object, and the exception goes through the innermost-exception summary.
    /// </summary>
    public static IDictionary<string, object> GetPayload(DownloadOptionFile file, string downloadAddress, int currentRetryCount, TimeSpan delay, Exception e)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { FileArtifactKeyName, GetFileArtifactPayload(file, downloadAddress) },
                   { "CurrentRetryCount", currentRetryCount },
                   { "Delay", delay },
                   { ExceptionKeyName, MetricsHelper.GetInnerMostExceptionMessage(e) }
               };
    }

    /// <summary>
    /// With one error the Exception value is a flat dictionary; with several it holds a List of
    /// per-error dictionaries, as GetInnerMostExceptionsMessages decides.
    /// </summary>
    public static IDictionary<string, object> GetPayload(DownloadOptionFile file, string downloadAddress, Exception[] errors)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { FileArtifactKeyName, GetFileArtifactPayload(file, downloadAddress) },
                   { ExceptionKeyName, MetricsHelper.GetInnerMostExceptionsMessages(errors) }
               };
    }

    public static IDictionary<string, object> GetPayload(DownloadOptionFile file, string downloadAddress)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { FileArtifactKeyName, GetFileArtifactPayload(file, downloadAddress) }
               };
    }

    /// <summary>
    /// Both hash strings are stored unchanged next to the nested artifact.
    /// </summary>
    public static IDictionary<string, object> GetPayload(DownloadOptionFile file, string downloadAddress, string expectedHash, string actualHash)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { FileArtifactKeyName, GetFileArtifactPayload(file, downloadAddress) },
                   { "ExpectedHash", expectedHash },
                   { "ActualHash", actualHash }
               };
    }

    /// <summary>
    /// progress goes under Percentage and the segment bounds under SegmentStart and SegmentEnd, all
    /// kept as raw numbers.
    /// </summary>
    public static IDictionary<string, object> GetPayload(DownloadOptionFile file, string downloadAddress, double progress, long currentDownloadSpeedInKBPS, long startPosition, long endPosition)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { FileArtifactKeyName, GetFileArtifactPayload(file, downloadAddress) },
                   { "Percentage", progress },
                   { "SpeedKbps", currentDownloadSpeedInKBPS },
                   { "SegmentStart", startPosition },
                   { "SegmentEnd", endPosition }
               };
    }

    /// <summary>
    /// Takes an artifact dictionary built by the caller instead of a DownloadOptionFile, so the
    /// nested artifact keeps whatever keys the caller gave it.
    /// </summary>
    public static IDictionary<string, object> GetPayload(string status, IDictionary<string, object> fileArtifact, int elapsedSeconds)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { DownloadStatusKeyName, status },
                   { FileArtifactKeyName, fileArtifact },
                   { ElapsedTimeInSecondsKeyName, elapsedSeconds }
               };
    }

    public static IDictionary<string, object> GetPayload(Exception ex, IDictionary<string, object> fileArtifact)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { FileArtifactKeyName, fileArtifact },
                   { ExceptionKeyName, MetricsHelper.GetInnerMostExceptionMessage(ex) }
               };
    }

    /// <summary>
    /// Same keys as the status and artifact overload, but here the artifact is built from file and
    /// downloadAddress.
    /// </summary>
    public static IDictionary<string, object> GetPayload(DownloadOptionFile file, string status, string downloadAddress, int elapsedSeconds)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { DownloadStatusKeyName, status },
                   { FileArtifactKeyName, GetFileArtifactPayload(file, downloadAddress) },
                   { ElapsedTimeInSecondsKeyName, elapsedSeconds }
               };
    }

    /// <summary>
    /// The installation log text goes into ErrorDetails, the key that holds a stack trace in
    /// GetStackTracePayload.
    /// </summary>
    public static IDictionary<string, object> GetInstallationLogPayload(string log, string errorCategory)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { ErrorDetailsKeyName, log },
                   { ErrorCategoryKeyName, errorCategory }
               };
    }

    /// <summary>
    /// URL comes from UrlRetriever applied to the exception; Count is the retry number passed in,
    /// stored unchanged.
    /// </summary>
    public static IDictionary<string, object> GetServiceCallRetryPayload(int retryCount, Exception e)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();
        var urlRetrieve = new Exceptions.UrlRetriever();

        return new Dictionary<string, object>(environmentPayload)
               {
                   { UrlKeyName, urlRetrieve.GetUrl(e) },
                   { "Count", retryCount },
                   { ExceptionKeyName, MetricsHelper.GetInnerMostExceptionMessage(e) }
               };
    }

    /// <summary>
    /// Pairs the caller's category with the innermost-exception summary.
    /// </summary>
    public static IDictionary<string, object> GetHandledErrorPayload(Exception e, string errorCategory)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { ErrorCategoryKeyName, errorCategory },
                   { ExceptionKeyName, MetricsHelper.GetInnerMostExceptionMessage(e) }
               };
    }

    /// <summary>
    /// The base payload is a new dictionary, so adding SubscriptionName and ExpirationDate changes
    /// no shared state; ExpirationDate stays a DateTime object.
    /// </summary>
    public static IDictionary<string, object> GetSubscriptionActionExecutedPayload(string action, string subscription, DateTime expirationDate)
    {
        IDictionary<string, object> payload = GetActionExecutedBasePayload(action);

        payload.Add("SubscriptionName", subscription);
        payload.Add("ExpirationDate", expirationDate);

        return payload;
    }

    public static IDictionary<string, object> GetProductActionExecutedPayload(string action, string productCode)
    {
        IDictionary<string, object> payload = GetActionExecutedBasePayload(action);

        payload.Add("ProductCode", productCode);

        return payload;
    }

    /// <summary>
    /// Frame 0 is this method, so frame 1 is its caller. Called from a method Save on type
    /// Sample.Store, it gives MethodName Save and DeclaringTypeName Sample.Store. If there is no
    /// caller frame or the method has no declaring type, the catch sets both names to the unknown
    /// texts.
    /// </summary>
    public static IDictionary<string, object> GetMethodUsagePayload()
    {
        string methodName = string.Empty;
        string declaringTypeName = string.Empty;

        try
        {
            StackFrame callerStackFrame = new StackTrace().GetFrames()[1];
            System.Reflection.MethodBase methodDefinition = callerStackFrame.GetMethod();

            methodName = methodDefinition.Name;
            declaringTypeName = methodDefinition.DeclaringType.FullName;
        }
        catch
        {
            methodName = "unknown method name";
            declaringTypeName = "unknown declaring type name";
        }

        return new Dictionary<string, object>
               {
                   { "MethodName", methodName },
                   { "DeclaringTypeName", declaringTypeName }
               };
    }

    public static IDictionary<string, object> GetPrivacyAgreementConsentCollectedPayload(bool consentProvided)
    {
        return new Dictionary<string, object>(MetricsHelper.GetEnvironmentData())
               {
                   { "ConsentProvided", consentProvided }
               };
    }

    /// <summary>
    /// Builds on the single-argument overload, whose result is a new dictionary, and adds
    /// ConsentProvidingSource to it.
    /// </summary>
    public static IDictionary<string, object> GetPrivacyAgreementConsentCollectedPayload(bool consentProvided, string consentProvidingSource)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();

        IDictionary<string, object> payload = GetPrivacyAgreementConsentCollectedPayload(consentProvided);
        payload.Add("ConsentProvidingSource", consentProvidingSource);

        return payload;
    }

    /// <summary>
    /// Each call returns a newly built dictionary, so callers may change it.
    /// </summary>
    public static IDictionary<string, object> GetEnvironmentDataPayload()
    {
        return MetricsHelper.GetEnvironmentData();
    }

    /// <summary>
    /// Display values arrive as strings and are stored exactly as given.
    /// </summary>
    public static IDictionary<string, object> GetDisplaySettingsPayload(string isPrimary, string dpi, string bitDepth, string systemResolutionX, string systemResolutionY, string physicalResolutionX, string physicalResolutionY)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();

        environmentPayload.Add("IsPrimary", isPrimary);
        environmentPayload.Add("DPI", dpi);
        environmentPayload.Add("BitDepth", bitDepth);
        environmentPayload.Add("SystemResolutionX", systemResolutionX);
        environmentPayload.Add("SystemResolutionY", systemResolutionY);
        environmentPayload.Add("PhysicalResolutionX", physicalResolutionX);
        environmentPayload.Add("PhysicalResolutionY", physicalResolutionY);

        return environmentPayload;
    }

    /// <summary>
    /// Checked holds the state flag; LicenseTypeFilter holds the license type, or NoFilter when it
    /// is null or empty.
    /// </summary>
    public static IDictionary<string, object> GetInstallAllUsagePayload(bool state, string licenseType)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();

        environmentPayload.Add("Checked", state);

        string licenseTypeFilter = GetLicenseTypeFilter(licenseType);
        environmentPayload.Add("LicenseTypeFilter", licenseTypeFilter);

        return environmentPayload;
    }

    public static IDictionary<string, object> GetLicenseTypeFilterUsagePayload(string licenseType)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();
        string licenseTypeFilter = GetLicenseTypeFilter(licenseType);
        environmentPayload.Add("LicenseTypeFilter", licenseTypeFilter);

        return environmentPayload;
    }

    public static IDictionary<string, object> GetNugetSourceConfigurationPayload(bool isSourceAvailable, bool areCredentialsRemembered)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();

        environmentPayload.Add("IsSourceAvailable", isSourceAvailable);
        environmentPayload.Add("AreCredentialsRemembered", areCredentialsRemembered);

        return environmentPayload;
    }

    /// <summary>
    /// Base for both installation payloads: isNewInstallation true gives NewInstallation and false
    /// gives MaintenanceInstallation, next to the given artifact and elapsed seconds.
    /// </summary>
    private static IDictionary<string, object> GetInstallationPayload(IDictionary<string, object> fileArtifact, bool isNewInstallation, int elapsedSeconds)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();
        string installationType = isNewInstallation ? "NewInstallation" : "MaintenanceInstallation";

        return new Dictionary<string, object>(environmentPayload)
               {
                   { FileArtifactKeyName, fileArtifact },
                   { "InstallationType", installationType },
                   { ElapsedTimeInSecondsKeyName, elapsedSeconds }
               };
    }

    /// <summary>
    /// Returns a new dictionary of environment data plus Action, which the action payloads then
    /// extend.
    /// </summary>
    private static IDictionary<string, object> GetActionExecutedBasePayload(string action)
    {
        IDictionary<string, object> environmentPayload = MetricsHelper.GetEnvironmentData();

        return new Dictionary<string, object>(environmentPayload)
               {
                   { "Action", action }
               };
    }

    /// <summary>
    /// Null or empty gives NoFilter; any other value, even whitespace only, is returned unchanged.
    /// </summary>
    private static string GetLicenseTypeFilter(string licenseType)
    {
        if (!string.IsNullOrEmpty(licenseType))
        {
            return licenseType;
        }

        return "NoFilter";
    }
}
