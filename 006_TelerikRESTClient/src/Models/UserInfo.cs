namespace Telerik.REST.Client.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class UserInfo
    {
        /// <summary>
        /// Gets the activation email template name.
        /// </summary>
        [DataMember]
        public string ActivationEmailTemplateName { get; set; }

        /// <summary>
        /// Gets the user's email.
        /// </summary>
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Gets the user's password.
        /// </summary>
        [DataMember]
        public string Password { get; set; }
               
        /// <summary>
        /// Gets the user's first name.
        /// </summary>
        [DataMember]
        public string FirstName { get; set; }
        
        /// <summary>
        /// Gets the user's last name.
        /// </summary>
        [DataMember]
        public string LastName { get; set; }
        
        /// <summary>
        /// Gets the user's company.
        /// </summary>
        [DataMember]
        public string Company { get; set; }
        
        /// <summary>
        /// Gets the user's country.
        /// </summary>
        [DataMember]
        public int Country { get; set; }
        
        /// <summary>
        /// Gets the user's phone.
        /// </summary>
        [DataMember]
        public string Phone { get; set; }
        
        /// <summary>
        /// Gets the user's id.
        /// </summary>
        [DataMember]
        public string Id { get; set; }
    }
}
