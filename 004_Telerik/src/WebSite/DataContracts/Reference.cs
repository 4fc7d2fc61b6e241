namespace Telerik.WebSite.DataContracts
{
    #region Using Directives

    using System.Runtime.Serialization;

    #endregion




    #region UserCredential class

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="UserCredential", Namespace="http://schemas.datacontract.org/2004/07/Telerik.WebSite.DataContracts")]
    public class UserCredential : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string HashedKeyField;
        
        private bool IsRememberedField;
        
        private string NameField;
        
        private string PasswordField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string HashedKey
        {
            get
            {
                return this.HashedKeyField;
            }
            set
            {
                this.HashedKeyField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool IsRemembered
        {
            get
            {
                return this.IsRememberedField;
            }
            set
            {
                this.IsRememberedField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Password
        {
            get
            {
                return this.PasswordField;
            }
            set
            {
                this.PasswordField = value;
            }
        }
    }

    #endregion
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IErrorNotificationService")]
public interface IErrorNotificationService
{
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErrorNotificationService/GetUserCredential", ReplyAction="http://tempuri.org/IErrorNotificationService/GetUserCredentialResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IErrorNotificationService/GetUserCredentialStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.UserCredential GetUserCredential(string username, string password);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IErrorNotificationService/GetUserCredential", ReplyAction="http://tempuri.org/IErrorNotificationService/GetUserCredentialResponse")]
    System.IAsyncResult BeginGetUserCredential(string username, string password, System.AsyncCallback callback, object asyncState);
    
    Telerik.WebSite.DataContracts.UserCredential EndGetUserCredential(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErrorNotificationService/ValidateUserCredential", ReplyAction="http://tempuri.org/IErrorNotificationService/ValidateUserCredentialResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IErrorNotificationService/ValidateUserCredentialStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    bool ValidateUserCredential(Telerik.WebSite.DataContracts.UserCredential user);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IErrorNotificationService/ValidateUserCredential", ReplyAction="http://tempuri.org/IErrorNotificationService/ValidateUserCredentialResponse")]
    System.IAsyncResult BeginValidateUserCredential(Telerik.WebSite.DataContracts.UserCredential user, System.AsyncCallback callback, object asyncState);
    
    bool EndValidateUserCredential(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IErrorNotificationService/AddNewErrorNotification", ReplyAction="http://tempuri.org/IErrorNotificationService/AddNewErrorNotificationResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(string), Action="http://tempuri.org/IErrorNotificationService/AddNewErrorNotificationStringFault", Name="string", Namespace="http://schemas.microsoft.com/2003/10/Serialization/")]
    Telerik.WebSite.DataContracts.Support.GeneralFeedback AddNewErrorNotification(Telerik.WebSite.DataContracts.Support.GeneralFeedback generalFeedback, Telerik.WebSite.DataContracts.UserCredential user);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IErrorNotificationService/AddNewErrorNotification", ReplyAction="http://tempuri.org/IErrorNotificationService/AddNewErrorNotificationResponse")]
    System.IAsyncResult BeginAddNewErrorNotification(Telerik.WebSite.DataContracts.Support.GeneralFeedback generalFeedback, Telerik.WebSite.DataContracts.UserCredential user, System.AsyncCallback callback, object asyncState);
    
    Telerik.WebSite.DataContracts.Support.GeneralFeedback EndAddNewErrorNotification(System.IAsyncResult result);
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class ErrorNotificationServiceClient : System.ServiceModel.ClientBase<IErrorNotificationService>, IErrorNotificationService
{
    
    public ErrorNotificationServiceClient()
    {
    }
    
    public ErrorNotificationServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName)
    {
    }
    
    public ErrorNotificationServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }
    
    public ErrorNotificationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress)
    {
    }
    
    public ErrorNotificationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress)
    {
    }
    
    public Telerik.WebSite.DataContracts.UserCredential GetUserCredential(string username, string password)
    {
        return base.Channel.GetUserCredential(username, password);
    }
    
    public System.IAsyncResult BeginGetUserCredential(string username, string password, System.AsyncCallback callback, object asyncState)
    {
        return base.Channel.BeginGetUserCredential(username, password, callback, asyncState);
    }
    
    public Telerik.WebSite.DataContracts.UserCredential EndGetUserCredential(System.IAsyncResult result)
    {
        return base.Channel.EndGetUserCredential(result);
    }
    
    public bool ValidateUserCredential(Telerik.WebSite.DataContracts.UserCredential user)
    {
        return base.Channel.ValidateUserCredential(user);
    }
    
    public System.IAsyncResult BeginValidateUserCredential(Telerik.WebSite.DataContracts.UserCredential user, System.AsyncCallback callback, object asyncState)
    {
        return base.Channel.BeginValidateUserCredential(user, callback, asyncState);
    }
    
    public bool EndValidateUserCredential(System.IAsyncResult result)
    {
        return base.Channel.EndValidateUserCredential(result);
    }
    
    public Telerik.WebSite.DataContracts.Support.GeneralFeedback AddNewErrorNotification(Telerik.WebSite.DataContracts.Support.GeneralFeedback generalFeedback, Telerik.WebSite.DataContracts.UserCredential user)
    {
        return base.Channel.AddNewErrorNotification(generalFeedback, user);
    }
    
    public System.IAsyncResult BeginAddNewErrorNotification(Telerik.WebSite.DataContracts.Support.GeneralFeedback generalFeedback, Telerik.WebSite.DataContracts.UserCredential user, System.AsyncCallback callback, object asyncState)
    {
        return base.Channel.BeginAddNewErrorNotification(generalFeedback, user, callback, asyncState);
    }
    
    public Telerik.WebSite.DataContracts.Support.GeneralFeedback EndAddNewErrorNotification(System.IAsyncResult result)
    {
        return base.Channel.EndAddNewErrorNotification(result);
    }
}

namespace Telerik.WebSite.DataContracts.Support
{
    #region Using Directives

    using System.Runtime.Serialization;

    #endregion

    #region GeneralFeedback class

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="GeneralFeedback", Namespace="http://schemas.datacontract.org/2004/07/Telerik.WebSite.DataContracts.Support")]
    public class GeneralFeedback : System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int AssignedSupportGroupIdField;
        
        private string DescriptionField;
        
        private string ProductCodeField;
        
        private int SupportThreadIdField;
        
        private string TitleField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int AssignedSupportGroupId
        {
            get
            {
                return this.AssignedSupportGroupIdField;
            }
            set
            {
                this.AssignedSupportGroupIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute(IsRequired=true)]
        public string ProductCode
        {
            get
            {
                return this.ProductCodeField;
            }
            set
            {
                this.ProductCodeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int SupportThreadId
        {
            get
            {
                return this.SupportThreadIdField;
            }
            set
            {
                this.SupportThreadIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Title
        {
            get
            {
                return this.TitleField;
            }
            set
            {
                this.TitleField = value;
            }
        }
    }

    #endregion
}
