/*
 * Turns the signed-in user's credential into launch arguments for a post-install action. The field
 * info supplies a format string, and the authentication service supplies the name and hashed key
 * at the moment the arguments are requested. AreCredentialsInitialized is the check a caller can
 * make before asking for arguments.
 */
using Telerik.CommonInstaller.Application.Services;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    /// <summary>
    /// Represents a field containing the values for all credentials for a user.
    /// </summary>
    public class RunSitefinityInputField : Field, IPostInstallField, IField
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RunSitefinityInputField"/> class.
        /// </summary>
        /// <param name="fieldInfo">The underlying field info.</param>
        public RunSitefinityInputField(RunSitefinityInputFieldInfo fieldInfo)
            : this(fieldInfo, AuthenticationService.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RunSitefinityInputField"/> class.
        /// </summary>
        /// <param name="fieldInfo">The underlying field info.</param>
        /// <param name="authenticationService">Instance of <see cref="AuthenticationService"/>.</param>
        public RunSitefinityInputField(RunSitefinityInputFieldInfo fieldInfo, AuthenticationService authenticationService)
            : base(fieldInfo)
        {
            // The service is held rather than read from a static on each use, so the two-argument
            // constructor can supply a different instance. The one-argument constructor passes the
            // shared AuthenticationService.Instance.
            this.authenticationService = authenticationService;
        }

        #endregion .ctor

        #region Public properties

        /// <summary>
        /// The unique identifier of the field within the component it's displayed in.
        /// </summary>
        public string Id => this.FieldInfo.Id;

        /// <summary>
        /// Gets whether the credentials are already initialized within <see cref="AuthenticationService"/>.
        /// </summary>
        public bool AreCredentialsInitialized =>
            this.authenticationService.CurrentUserCredential != null &&
            this.authenticationService.CurrentUserCredential.Name != null &&
            this.authenticationService.CurrentUserCredential.HashedKey != null;

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Gets the arguments of the field or null if they are missing.
        /// </summary>
        /// <returns>The arguments as a string or null in case they are missing.</returns>
        public override string GetArguments()
        {
            var fieldInfo = (RunSitefinityInputFieldInfo)this.FieldInfo;
            // Name fills {0} and HashedKey fills {1}. For example, a format "-u {0} -k {1}" with
            // name "user" and key "abc" gives "-u user -k abc". When no user is signed in,
            // CurrentUserCredential is null and null is returned.
            var credential = authenticationService.CurrentUserCredential;
            if (credential == null)
            {
                return null;
            }

            string argument = string.Format(fieldInfo.SitefinityParametersFormatString, credential.Name, credential.HashedKey);

            return argument;
        }

        #endregion Public methods

        #region Private fields & constants

        /// <summary>
        /// A constructor sets this once and nothing changes it afterward; both
        /// AreCredentialsInitialized and GetArguments read the credential through this one
        /// instance.
        /// </summary>
        private AuthenticationService authenticationService;

        #endregion Private fields & constants
    }
}
