namespace Telerik.REST.Client.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class AccessToken
    {
        /// <summary>
        /// Gets or sets the user's access token.
        /// </summary>
        [DataMember(Name = "access_token")]
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the user's refresh token.
        /// </summary>
        [DataMember(Name = "refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the user's info.
        /// </summary>
        [DataMember(Name = "user_info")]
        public UserInfo UserInfo { get; set; }
    }
}
