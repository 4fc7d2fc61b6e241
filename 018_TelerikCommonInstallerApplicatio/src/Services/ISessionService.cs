/*
 * Tracks a session's id, its started and ended flags and its installer collection; StartSession
 * opens a session from collection codes, and EndSession closes it with a reason.
 */
using System;
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.Services;

public enum SessionEndReasonType
{
    Success,
    UserCanceled,
    Failure,
    UserLoggedOut,
    SelfUpdate,
    AppExiting,
    ApplicationCrash,
    RequestedByUser
}

public interface ISessionService
{
    bool IsSessionStarted { get; }
    bool IsSessionEnded { get; }
    Guid SessionId { get; }
    DownloadsInstallerInfo SessionInstallerCollection { get; }
    void StartSession(string collectionCode);
    void StartSession(string sessionCollectionCode, string installerCollectionCode);
    /// <summary>
    /// Unless endSessionAsync is passed as false, the call uses the asynchronous path.
    /// </summary>
    void EndSession(SessionEndReasonType sessionState, bool endSessionAsync = true);
}
