/*
 * StartSession fetches the installer collection, keeps it in SessionInstallerCollection, creates a
 * new SessionId and logs the start with the user and machine ids. EndSession logs the end once,
 * with or without waiting. The two flags make EndSession do nothing before any start and after the
 * first end, until StartSession resets them. Instance creates one shared service over
 * RuntimeServiceClient.Instance the first time it is read.
 */
using System;
using Telerik.CommonInstaller.DataAccess;
using Telerik.CommonInstaller.DataAccess.Helpers;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.SystemWrappers.Machine;

namespace Telerik.CommonInstaller.Application.Services
{
    /// <summary>
    /// Starts a session for an installer collection (which it keeps for the product service) and logs its start
    /// and end through the runtime service client. A session is ended once; starting again opens a new one.
    /// </summary>
    public class SessionService : ISessionService
    {
        private static SessionService instance;

        private readonly IRuntimeServiceClient runtimeServiceClient;

        public SessionService(IRuntimeServiceClient runtimeServiceClient)
        {
            this.runtimeServiceClient = runtimeServiceClient;
        }

        public static SessionService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SessionService(RuntimeServiceClient.Instance);
                }

                return instance;
            }
        }

        public bool IsSessionStarted { get; private set; }

        public bool IsSessionEnded { get; private set; }

        public Guid SessionId { get; private set; }

        public DownloadsInstallerInfo SessionInstallerCollection { get; private set; }

        public void StartSession(string collectionCode)
        {
            this.StartSession(collectionCode, collectionCode);
        }

        public void StartSession(string sessionCollectionCode, string installerCollectionCode)
        {
            var installerCollection = this.runtimeServiceClient.GetInstallerCollection(installerCollectionCode);
            // When both codes are the same, the collection is fetched once and used for both;
            // otherwise the start is logged against a different collection from the one kept.
            var sessionCollection = sessionCollectionCode == installerCollectionCode
                ? installerCollection
                : this.runtimeServiceClient.GetInstallerCollection(sessionCollectionCode);

            this.SessionInstallerCollection = installerCollection;
            this.SessionId = Guid.NewGuid();
            // The start is logged before the flags are set, so if fetching or logging throws,
            // IsSessionStarted keeps its earlier value.
            this.runtimeServiceClient.LogSessionStartAsync(this.SessionId, sessionCollection, new MachineGuidDataHelper().GetUserGuid(), new Machine().Id);

            this.IsSessionStarted = true;
            this.IsSessionEnded = false;
        }

        public void EndSession(SessionEndReasonType sessionState, bool endSessionAsync = true)
        {
            if (!this.IsSessionStarted || this.IsSessionEnded)
            {
                return;
            }

            // The flag is set before logging, so a second call returns early even if the log call
            // throws.
            this.IsSessionEnded = true;
            if (endSessionAsync)
            {
                this.runtimeServiceClient.LogSessionEndAsync(sessionState.ToString());
            }
            else
            {
                this.runtimeServiceClient.LogSessionEnd(sessionState.ToString());
            }
        }
    }
}
