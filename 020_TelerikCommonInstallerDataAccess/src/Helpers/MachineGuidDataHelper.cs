/*
 * Keeps one GUID per user in an encoded XML file, User.data, under the user settings directory.
 * GetUserGuid first tries to read it. If the file is missing or holds empty text, a fresh GUID is
 * generated and written. Any exception along the way is reported as a handled error, and a GUID
 * fixed for the process is returned instead.
 */
using System;
using System.IO;
using System.Xml;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;
using Telerik.CommonInstaller.SystemWrappers.Helpers;
using Telerik.IO.FileSystem;

namespace Telerik.CommonInstaller.DataAccess.Helpers;

public class MachineGuidDataHelper
{
    private readonly IFileSystemOperator fileOperator;
    private const string UserGuidDataFile = "User.data";
    private const string UserGuidNode = "UserGuid";
    /// <summary>
    /// Made once per process, so repeated failures within one run return the same fallback value.
    /// </summary>
    private static readonly Guid UserGuid = Guid.NewGuid();

    public MachineGuidDataHelper()
        : this(new FileSystemOperator())
    {

    }

    public MachineGuidDataHelper(IFileSystemOperator fileOperator)
    {
        this.fileOperator = fileOperator;
    }

    public Guid GetUserGuid()
    {
        try
        {
            Guid? existingGuid = TryLoadUserGuid();

            if (existingGuid.HasValue)
            {
                return existingGuid.Value;
            }

            Guid userGuid = Guid.NewGuid();

            SaveUserGuid(userGuid);

            return userGuid;
        }
        catch (Exception e)
        {
            // A file system error lands here instead of reaching the caller, and so does a corrupt
            // file: XML that fails to parse, a missing UserGuid node, or text that is not a GUID.
            new HandledErrorMetricsReporter().ReportAsync(e, "MachineGuidRetrievingError");
            return UserGuid;
        }
    }

    private void SaveUserGuid(Guid userGuid)
    {
        var directory = new DirectoryLocator().GetUserSettingsDirectory();
        if (!fileOperator.DirectoryExists(directory))
        {
            fileOperator.CreateDirectory(directory);
        }

        var filePath = Path.Combine(directory, UserGuidDataFile);

        var xmlData = new XmlDocument();
        XmlElement userGuidElement = xmlData.CreateElement(UserGuidNode);
        userGuidElement.InnerText = userGuid.ToString();
        xmlData.AppendChild(userGuidElement);

        // TryLoadUserGuid reads this back with FileEncoder.Decode, so the two calls must stay
        // paired.
        FileEncoder.Encode(xmlData.OuterXml, filePath);
    }

    private Guid? TryLoadUserGuid()
    {
        var filePath = Path.Combine(new DirectoryLocator().GetUserSettingsDirectory(), UserGuidDataFile);

        if (!fileOperator.FileExists(filePath))
        {
            return null;
        }

        var xmlData = new XmlDocument();
        string decodedUserGuidData = FileEncoder.Decode(filePath);
        xmlData.LoadXml(decodedUserGuidData);
        string userGuidString = xmlData.SelectSingleNode(UserGuidNode).InnerText;

        if (string.IsNullOrEmpty(userGuidString))
        {
            return null;
        }

        return new Guid(userGuidString);
    }
}
