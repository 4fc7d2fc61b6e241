/*
 * Registers a fresh account with AuthenticationService and signs it in by its remembered token. It
 * then ends the session, signs out and checks what LoadLoginData keeps. The second test plants a
 * refresh token that the service never issued and checks that it is dropped.
 */
using System;
using System.Linq;
using System.Text;
using Telerik.CommonInstaller.Application.CredentialsRepository;
using Telerik.CommonInstaller.Application.Encryption;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.Tests.Services;
using Telerik.REST.Client.Models;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P018
{
    // Sign-in and sign-out through AuthenticationService at the stand-in. The browser sign-in cannot complete on this
    // machine (README): the account comes from the sign-up, which keeps its token as a remembered sign-in does.
    [Collection(ServicesStandIn.Collection)]
    public class SignInTests
    {
        [Fact]
        public void ARememberedSignInStartsTheSessionWithoutTheBrowserAndTheSignOutForgetsIt()
        {
            Catalogue.Write(new string[0], new Catalogue.Release("GRID", "1.0.0", "Free", DateTime.Today));
            var authentication = AuthenticationService.Instance;
            // A new address per run keeps the registration from clashing with accounts that
            // earlier runs left behind.
            string email = Guid.NewGuid().ToString("N") + "@example.test";

            Assert.True(authentication.RegisterNewUser("New", "User", "Company", 13, email, "", "welcome", "pw").OperationSuccessful);
            // No password is passed; with the remember flag set, the sign-up's token carries the
            // login.
            Assert.Equal(AuthenticationResult.Success, authentication.Login(email, null, true));

            Assert.Equal(email, authentication.UserEmail);
            Assert.True(authentication.UserCredentialsValid);
            // Read before the session ends, so that its events can be found afterwards.
            Guid session = SessionService.Instance.SessionId;
            Assert.Equal(Catalogue.Collection, SessionService.Instance.SessionInstallerCollection.Code);
            Assert.True(authentication.LoadLoginData().IsHashRemembered);

            // The session is ended with the user-logged-out reason before SignOut clears the
            // credentials.
            SessionService.Instance.EndSession(SessionEndReasonType.UserLoggedOut, false);
            authentication.SignOut();

            // After sign-out the email is kept but the remembered hash is not, and the credentials
            // no longer count as valid.
            LoginCredential forgotten = authentication.LoadLoginData();
            Assert.Equal(email, forgotten.Email);
            Assert.False(forgotten.IsHashRemembered);
            Assert.False(authentication.UserCredentialsValid);
            // Events are matched by the session id in their text, and exactly two refer to this
            // session.
            var events = ServicesStandIn.Received("events").Where(e => e.ToString().Contains(session.ToString())).ToArray();
            Assert.Equal(2, events.Length);
        }

        [Fact]
        public void ARememberedSignInWhoseRefreshTokenTheServiceRefusesIsForgotten()
        {
            Catalogue.Write(new string[0], new Catalogue.Release("GRID", "1.0.0", "Free", DateTime.Today));
            string email = Guid.NewGuid().ToString("N") + "@example.test";
            Assert.True(AuthenticationService.Instance.RegisterNewUser("New", "User", "Company", 13, email, "", "welcome", "pw").OperationSuccessful);
            // Writes over the stored token through AccessTokenRepository with a Unicode
            // StringEncryptor, using a refresh token the service did not issue.
            new AccessTokenRepository(new StringEncryptor(Encoding.Unicode)).SetAccessToken(new AccessToken { Token = "t", RefreshToken = "not-issued" });

            // Once that refresh token is refused, nothing remembered survives: there is no hash
            // and no current access token.
            Assert.False(AuthenticationService.Instance.LoadLoginData().IsHashRemembered);
            Assert.Null(AuthenticationService.Instance.CurrentAccessToken);
        }
    }
}
