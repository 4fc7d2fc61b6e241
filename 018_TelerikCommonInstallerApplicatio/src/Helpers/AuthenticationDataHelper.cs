/*
 * Stores and reads two kinds of user data. Login data goes through the injected single sign-on
 * helper. Registration data is written as a small XML document with a LoginDetails root holding
 * Username and Cookie elements. FileEncoder encodes that document into a file in the user settings
 * directory. Registration data is saved to and read from RegistrationData2 only. The
 * RegistrationData file is read only as a fallback for the last email and is deleted on clear.
 * Each file operation locates the settings directory again.
 */
using System;
using Telerik.WebSite.DataContracts;
using Telerik.CommonInstaller.SystemWrappers;
using System.Xml;
using Telerik.CommonInstaller.SystemWrappers.Helpers;
using System.IO;

namespace Telerik.CommonInstaller.Application.Helpers
{
    internal class AuthenticationDataHelper : IAuthenticationDataHelper
    {
        private const string RegistrationDataFile = "RegistrationData";
        private const string RegistrationData2File = "RegistrationData2";
        private const string LoginDetailsNodeName = "LoginDetails";
        private const string UsernameNodeName = "Username";
        private const string CookieNodeName = "Cookie";

        private const string XPathSeparatorChar = "/";
        /// <summary>
        /// Both paths expect LoginDetails as the root element, matching the document that
        /// SaveUserCredential builds.
        /// </summary>
        private const string UsernameXPath = XPathSeparatorChar + LoginDetailsNodeName + XPathSeparatorChar + UsernameNodeName;
        private const string CookieXPath = XPathSeparatorChar + LoginDetailsNodeName + XPathSeparatorChar + CookieNodeName;

        private readonly ISingleSignOnHelper singleSignOnHelper;

        public AuthenticationDataHelper(ISingleSignOnHelper singleSignOnHelper)
        {
            this.singleSignOnHelper = singleSignOnHelper;
        }

        public void SaveLoginData(string username, string cookie)
        {
            this.singleSignOnHelper.SaveInfo(username, cookie);
        }

        public UserCredential ReadLoginData()
        {
            // Comes from the single sign-on helper and is null when nothing is saved or the saved
            // name is empty.
            UserCredential userCredential = this.ReadUserCredentialFromRegistry();
            return userCredential;
        }

        public void ClearLoginData()
        {
            this.singleSignOnHelper.ClearSavedInfo();
        }

        /// <summary>
        /// Overwrites any earlier registration data in RegistrationData2. An empty cookie is
        /// allowed, and ReadRegistrationData later reports it as not remembered.
        /// </summary>
        public void SaveRegistrationData(string username, string cookie)
        {
            SaveUserCredential(AuthenticationDataHelper.RegistrationData2File, username, cookie);
        }

        public UserCredential ReadRegistrationData()
        {
            return AuthenticationDataHelper.ReadUserCredential(AuthenticationDataHelper.RegistrationData2File);
        }

        /// <summary>
        /// Deletes both registration files and skips any file that does not exist.
        /// </summary>
        public void ClearRegistrationData()
        {
            AuthenticationDataHelper.DeleteFile(AuthenticationDataHelper.RegistrationDataFile);
            AuthenticationDataHelper.DeleteFile(AuthenticationDataHelper.RegistrationData2File);
        }

        /// <summary>
        /// Prefers RegistrationData2 and returns the text of its Username element. Only when that
        /// file is missing does it fall back to RegistrationData, whose decoded text is returned as
        /// it is. Returns null when neither file exists.
        /// </summary>
        public string ReadLastRegistrationEmail()
        {
            DirectoryLocator directoryLocator = new DirectoryLocator();
            string userSettingsDirectory = directoryLocator.GetUserSettingsDirectory();

            string lastRegistrationEmailFileName = Path.Combine(userSettingsDirectory, AuthenticationDataHelper.RegistrationData2File);
            if (File.Exists(lastRegistrationEmailFileName))
            {
                return ReadEmailFromRegistrationData2(lastRegistrationEmailFileName);
            }

            lastRegistrationEmailFileName = Path.Combine(userSettingsDirectory, AuthenticationDataHelper.RegistrationDataFile);
            if (!File.Exists(lastRegistrationEmailFileName))
            {
                return null;
            }

            return ReadEmailFromRegistrationData(lastRegistrationEmailFileName);
        }

        private static void DeleteFile(string fileName)
        {
            DirectoryLocator directoryLocator = new DirectoryLocator();
            string userSettingsDirectory = directoryLocator.GetUserSettingsDirectory();

            string authDataFile = Path.Combine(userSettingsDirectory, fileName);
            if (File.Exists(authDataFile))
            {
                File.Delete(authDataFile);
            }
        }

        private static void SaveUserCredential(string fileName, string username, string cookie)
        {
            DirectoryLocator directoryLocator = new DirectoryLocator();
            string userSettingsDirectory = directoryLocator.GetUserSettingsDirectory();

            // Creates the settings directory on the first save, so writing the file does not fail
            // on a missing folder.
            if (!Directory.Exists(userSettingsDirectory))
            {
                Directory.CreateDirectory(userSettingsDirectory);
            }

            string authDataFile = Path.Combine(userSettingsDirectory, fileName);

            // Setting InnerText escapes XML special characters, so a username or cookie containing
            // them is stored as text and read back unchanged.
            XmlDocument doc = new XmlDocument();
            XmlElement loginDetailsNode = doc.CreateElement(AuthenticationDataHelper.LoginDetailsNodeName);
            doc.AppendChild(loginDetailsNode);

            XmlElement usernameNode = doc.CreateElement(AuthenticationDataHelper.UsernameNodeName);
            usernameNode.InnerText = username;
            loginDetailsNode.AppendChild(usernameNode);

            XmlElement cookieNode = doc.CreateElement(AuthenticationDataHelper.CookieNodeName);
            cookieNode.InnerText = cookie;
            loginDetailsNode.AppendChild(cookieNode);

            FileEncoder.Encode(doc.OuterXml, authDataFile);
        }

        private static string ReadEmailFromRegistrationData(string lastRegistrationEmailFileName)
        {
            string emailData = FileEncoder.Decode(lastRegistrationEmailFileName);

            return emailData;
        }

        private static string ReadEmailFromRegistrationData2(string lastRegistrationEmailFileName)
        {
            XmlDocument dataDoc = FileEncoder.DecodeToXmlDocument(lastRegistrationEmailFileName);

            // If the decoded document has no Username element under LoginDetails, SelectSingleNode
            // returns null and the InnerText read throws NullReferenceException.
            XmlNode emailNode = dataDoc.SelectSingleNode(AuthenticationDataHelper.UsernameXPath);

            return emailNode.InnerText;
        }

        private static UserCredential ReadUserCredential(string fileName)
        {
            DirectoryLocator directoryLocator = new DirectoryLocator();
            string userSettingsDirectory = directoryLocator.GetUserSettingsDirectory();

            string authDataFile = Path.Combine(userSettingsDirectory, fileName);

            // A missing file means no saved registration, so this returns null rather than
            // throwing.
            if (!File.Exists(authDataFile))
            {
                return null;
            }

            XmlDocument doc = FileEncoder.DecodeToXmlDocument(authDataFile);
            UserCredential credential = new UserCredential();
            // If either element is missing, the InnerText read throws NullReferenceException.
            credential.Name = doc.SelectSingleNode(AuthenticationDataHelper.UsernameXPath).InnerText;
            credential.HashedKey = doc.SelectSingleNode(AuthenticationDataHelper.CookieXPath).InnerText;
            // Remembered only when a non-empty cookie was stored. For example, a file saved with
            // an empty cookie reads back with IsRemembered false.
            credential.IsRemembered = !String.IsNullOrEmpty(credential.HashedKey);
            return credential;
        }

        private UserCredential ReadUserCredentialFromRegistry()
        {
            // An empty name counts as no login, even if a token came back with it.
            UserCredential credential = this.singleSignOnHelper.LoadInfo();
            if (credential == null || String.IsNullOrEmpty(credential.Name))
            {
                return null;
            }

            return credential;
        }
    }
}
