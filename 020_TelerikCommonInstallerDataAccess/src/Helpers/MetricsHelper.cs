/*
 * Collects diagnostic dictionaries for metric reports. They hold environment facts (OS description
 * and build, .NET version, machine id) and the message, type, data and web response details of the
 * innermost exception. The exception methods merge both into one dictionary, or for several
 * exceptions put per-exception dictionaries under a List key. Each environment probe catches its
 * own errors and yields Unknown. The public exception methods return an empty string if building
 * the dictionary fails, which is why they return object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telerik.CommonInstaller.SystemWrappers.OperatingSystem;
using Telerik.CommonInstaller.SystemWrappers.Registry;
using Telerik.CommonInstaller.SystemWrappers.Registry.Interfaces;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public static class MetricsHelper
{
    private const string UNKNOWN_VALUE = "Unknown";

    /// <summary>
    /// One shared instance, created with the type; its Id is read again on every GetEnvironmentData
    /// call.
    /// </summary>
    private static readonly SystemWrappers.Machine.IMachine Machine = new SystemWrappers.Machine.Machine();

    public static object GetInnerMostExceptionMessage(Exception ex)
    {
        try
        {
            IDictionary<string, object> exceptionData = GetInnerMostExceptionMessagePrivate(ex);
            IDictionary<string, object> environmentData = GetEnvironmentData();

            // Exception keys are added into the environment dictionary. Add throws on a key
            // already present, and the catch then turns the whole result into an empty string.
            foreach (KeyValuePair<string, object> environmentItem in exceptionData)
            {
                environmentData.Add(environmentItem.Key, environmentItem.Value);
            }

            return environmentData;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// A single exception gives the same flat shape as GetInnerMostExceptionMessage. Null or any
    /// other count takes the list path: null makes Select throw and returns an empty string, and an
    /// empty array gives an empty List. Select is deferred, so the exceptions are read when the
    /// List value is enumerated, not inside this try.
    /// </summary>
    public static object GetInnerMostExceptionsMessages(Exception[] exceptions)
    {
        if (exceptions != null && exceptions.Length == 1)
        {
            return GetInnerMostExceptionMessage(exceptions[0]);
        }

        try
        {
            IEnumerable<IDictionary<string, object>> exceptionsData = exceptions.Select(GetInnerMostExceptionMessagePrivate);
            IDictionary<string, object> environmentData = GetEnvironmentData();

            environmentData.Add("List", exceptionsData);

            return environmentData;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Builds a new dictionary on each call and reads OS and registry data afresh, so callers can
    /// add keys to it without affecting one another.
    /// </summary>
    public static IDictionary<string, object> GetEnvironmentData()
    {
        return new Dictionary<string, object>
               {
                   { "OS", GetOSInformation() },
                   { "OSBuild", GetOSBuildNumber() },
                   { "CLR", GetCLRVersion() },
                   { "MachineId", Machine.Id }
               };
    }

    private static IDictionary<string, object> GetInnerMostExceptionMessagePrivate(Exception ex)
    {
        Exception innerMostException = Exceptions.InnerExceptionSearcher.GetInnerMostException(ex);
        return GetExceptionMessage(innerMostException);
    }

    /// <summary>
    /// A non-null exception always yields Message and Type. Data keeps only entries with string
    /// keys. A WebException adds Status, and one carrying an HttpWebResponse adds StatusCode,
    /// headers, body and request method.
    /// </summary>
    private static IDictionary<string, object> GetExceptionMessage(Exception ex)
    {
        var data = new Dictionary<string, object>();

        if (ex == null)
        {
            return data;
        }

        data["Message"] = ex.Message;
        data["Type"] = ex.GetType().Name;

        if (ex.Data != null && ex.Data.Count > 0)
        {
            data["Data"] = ex.Data.Keys.OfType<string>().ToDictionary(key => key, key => ex.Data[key]);
        }

        var wex = ex as WebException;

        if (wex != null)
        {
            data["Status"] = wex.Status;
            var response = wex.Response as HttpWebResponse;

            if (response != null)
            {
                Dictionary<string, string> headers = response.Headers.Keys.OfType<string>().ToDictionary(key => key, key => response.Headers[key]);

				data["StatusCode"] = response.StatusCode;
                data["ResponseHeaders"] = headers;

                // StreamReader throws ArgumentException when the stream is not readable. In that
                // case ResponseBody and Method are both left out, while the status and headers
                // already set remain.
                try
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var sr = new System.IO.StreamReader(stream))
                        {
                            data["ResponseBody"] = sr.ReadToEnd();
                            data["Method"] = response.Method;
                        }
                    }
                }
                catch (ArgumentException)
                {
                }
            }
        }
        return data;
    }

    private static string GetOSInformation()
    {
        try
        {
            IOperatingSystem os = new SystemWrappers.OperatingSystem.OperatingSystem(new RegistryOperator());
            // With Name "Windows 10", Architecture "x64", Version "10.0" and an empty ServicePack
            // this gives "Windows 10 x64 v.10.0 ", trailing space included.
            return string.Format("{0} {1} v.{2} {3}", os.Name, os.Architecture, os.Version, os.ServicePack);
        }
        catch
        {
            return UNKNOWN_VALUE;
        }
    }

    private static string GetOSBuildNumber()
    {
        try
        {
            IOperatingSystem os = new SystemWrappers.OperatingSystem.OperatingSystem(new RegistryOperator());
            return os.BuildNumber;
        }
        catch
        {
            return UNKNOWN_VALUE;
        }
    }

    private static string GetCLRVersion()
    {
        try
        {
            IRegistryOperator registryOperator = new RegistryOperator();

            string keyName;
            keyName = "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\";

            // A missing key or Release value falls back to Environment.Version. A Release that is
            // not an int fails the cast, and the catch yields Unknown.
            IRegistryKey key = registryOperator.OpenRegistryKey(RegistryRoot.LocalMachine, RegistryPlatform.Base, keyName, false);
            if (key != null)
            {
                if (key.GetValue("Release") != null)
                {
                    return CheckFor45PlusVersion((int)key.GetValue("Release"));
                }
            }

            //no registry entry found, use basic version from System.Environment.Version
            return Environment.Version.ToString();

        }
        catch
        {
            return UNKNOWN_VALUE;
        }
    }

    /// <summary>
    /// Thresholds are tested from highest to lowest, so the first match is the newest version whose
    /// minimum the key reaches. For example, 461814 fails 528040 but passes 461808 and gives 4.7.2,
    /// and anything under 378389 gives &lt;4.5.
    /// </summary>
    private static string CheckFor45PlusVersion(int releaseKey)
    {
        if (releaseKey >= 528040)
        {
            return "4.8";
        }

        if (releaseKey >= 461808)
        {
            return "4.7.2";
        }

        if (releaseKey >= 461308)
        {
            return "4.7.1";
        }

        if (releaseKey >= 460798)
        {
            return "4.7";
        }

        if (releaseKey >= 394802)
        {
            return "4.6.2";
        }

        if (releaseKey >= 394254)
        {
            return "4.6.1";
        }

        if (releaseKey >= 393295)
        {
            return "4.6";
        }

        if (releaseKey >= 379893)
        {
            return "4.5.2";
        }

        if (releaseKey >= 378675)
        {
            return "4.5.1";
        }

        if (releaseKey >= 378389)
        {
            return "4.5";
        }

        return "<4.5";
    }
}
