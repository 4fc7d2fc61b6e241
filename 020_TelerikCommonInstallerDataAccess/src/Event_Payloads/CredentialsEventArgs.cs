namespace Telerik.CommonInstaller.DataAccess.Event_Payloads
{
    using System;

    /// <summary>
    /// Arguments passed to the event handlers executed when a user has signed in: the email and
    /// password the user signed in with.
    /// </summary>
    public class CredentialsEventArgs : EventArgs
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }
}
