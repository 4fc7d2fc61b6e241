using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.ErrorReports.ProductInstallation;
using Telerik.CommonInstaller.Application.Exceptions;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.Application.Helpers.OperationMetadata;

using Telerik.OperationFramework.Interfaces;

using Telerik.CommonInstaller.Application.ProgressTracking;
using Telerik.CommonInstaller.DataAccess.Exceptions;

namespace Telerik.CommonInstaller.Application.Actions
{
	/// <summary>
	/// Base action used to install, modify, repair and uninstall products.
	/// </summary>
	public abstract class InstallActionBase
	{
		#region Fields

		private List<OperationWrap> trackableOperations;
		private EventHandler stateChanged;
        private ActionState actionState;
		private IOperationSequenceCookie sequenceCookie;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the state of the action changes.
		/// </summary>
		public virtual event EventHandler StateChanged
		{
			add { stateChanged += value; }
			remove { stateChanged -= value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InstallActionBase"/> class.
		/// </summary>
		public InstallActionBase(ProductVersion product)
		{
			Product = product;
            ActionState = ActionState.NotStarted;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the product, that will be installed, modified, repaired or uninstalled.
		/// </summary>
		public virtual ProductVersion Product { get; private set; }

		/// <summary>
		/// Gets the trackable operations.
		/// </summary>
		public List<OperationWrap> TrackableOperations
		{
			get
			{
				if (trackableOperations == null)
				{
					trackableOperations = GetTrackableOperations();
				}

				return trackableOperations;
			}
		}

		/// <summary>
		/// Gets the action state.
		/// </summary>
		/// <value>The action state.</value>
		public virtual ActionState ActionState
		{
			get { return actionState; }
			protected set
			{
                if (actionState == value)
                    return;

                actionState = value;
                OnStateChanged();
            }
		}

        /// <summary>
        /// Gets the error information that is available if the action fails.
        /// </summary>
        /// <value>The error information.</value>
        public ProductInstallationErrorInfo ErrorInfo { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is initialized.
		/// </summary>
		/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
		protected bool Initialized { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance has no operations intended to be operated
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has no operations; otherwise, <c>false</c>.
		/// </value>
		private bool HasNoOperations { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Starts the action.
		/// </summary>
		/// <exception cref="ActionStateException">Thrown if the current state of the action does not allow action start.</exception>
		public virtual void Start()
		{
			EnsureInitialized();		

			if (HasNoOperations)
			{
				ActionState = ActionState.Completed;
				return;
			}

			// Attach to the state change event of each operation cookie

			foreach (var operationCookie in sequenceCookie.OperationCookies)
			{
				operationCookie.OperationStateChanged += OperationCookie_OperationStateChanged;
			}

			sequenceCookie.StartSequence();

			ActionState = GetActionState();
		}

		/// <summary>
		/// Cancels the action.
		/// </summary>
		/// <exception cref="ActionStateException">Thrown if the current state of the action does not allow action cancel.</exception>
		public virtual void Cancel()
		{
			if (Initialized && !HasNoOperations)
			{
				if (ActionState == ActionState.NotStarted || ActionState == ActionState.InProgress)
				{
					sequenceCookie.CancelSequence();
				}
			}
		}

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">If an error occurs, while getting the sequence cookie.</exception>
		public void Initialize()
		{
			try
			{
				this.sequenceCookie = GetSequenceCookie();
                if (this.sequenceCookie == null)
                {
                    this.HasNoOperations = true;
                }

				Initialized = true;
			}
            catch (ConnectivityException)
            {
                throw;
            }
			catch (Exception ex)
			{
				throw new InvalidOperationException(GetActionInitializeExceptionMessage(ex.Message), ex);
			}
		}
		#endregion

		#region Methods

		/// <summary>
        /// Gets the error classifier of a specified operation cookie.
        /// </summary>
		internal static ErrorClassifier GetErrorClassifier(IOperationStateCookie operationCookie)
		{
			var trackOperationCookieTag = operationCookie.Tag as TrackableOperationTag;
			if (trackOperationCookieTag != null)
			{
				if (trackOperationCookieTag.OperationType == TrackableOperationType.Download)
				{
					return trackOperationCookieTag.IsTelerikProduct ? ErrorClassifier.TelerikProductDownload : ErrorClassifier.NonTelerikProductDownload;
				}

				if (trackOperationCookieTag.OperationType == TrackableOperationType.Installation 
                    || trackOperationCookieTag.OperationType == TrackableOperationType.Uninstallation)
				{
					return trackOperationCookieTag.IsTelerikProduct ? ErrorClassifier.TelerikProductInstallation : ErrorClassifier.NonTelerikProductInstallation;
				}
			}

			return ErrorClassifier.NotClassified;
		}

	    /// <summary>
	    /// Gets the title of the specified operation cookie.
	    /// </summary>
	    internal static string GetOperationTitle(IOperationStateCookie operationCookie)
	    {
	        var trackOperationCookieTag = operationCookie.Tag as TrackableOperationTag;
	        if (trackOperationCookieTag != null)
	        {
	            return trackOperationCookieTag.OperationTitle;
	        }

	        return null;
	    }

        /// <summary>
        /// Gets the resource name that is used by the installer to identify the product of the specified operation cookie.
        /// </summary>
        internal static string GetInstallerName(IOperationStateCookie operationCookie)
        {
            var trackOperationCookieTag = operationCookie.Tag as TrackableOperationTag;
            if (trackOperationCookieTag != null)
            {
                return trackOperationCookieTag.OperationResourceName;
            }

            return null;
        }

		/// <summary>
		/// Raises the StateChanged event.
		/// </summary>
		protected virtual void OnStateChanged()
		{
			// Refresh the current state flags, the product version expose.
			// This is needed because there is no way for the ProductVersion object to know when refresh the flags. The state can not be re-calculated in this              // case, because the detection is performed with downloaded files.
            if (ActionState == ActionState.Completed)
            {
                Product.RefreshState();
            }

			if (stateChanged != null)
				stateChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets the state of the action.
		/// </summary>
		/// <returns></returns>
		protected ActionState GetActionState()
		{
			if (!Initialized || sequenceCookie.OperationCookies.All(oc => oc.OperationState == Telerik.OperationFramework.Interfaces.OperationState.Pending))
			{
				return ActionState.NotStarted;
			}

            if (sequenceCookie.AllOperationsFinished())
            {
                // Check if any operation failed.
                var operationCookie = sequenceCookie.OperationCookies.FirstOrDefault(oc => oc.OperationState == Telerik.OperationFramework.Interfaces.OperationState.Failed);
                if (operationCookie != null)
                {
                    var errorDetails = operationCookie.ErrorDetails;

                    var errorClassifier = InstallActionBase.GetErrorClassifier(operationCookie);
                    string operationTitle = InstallActionBase.GetOperationTitle(operationCookie);
                    string installerName = InstallActionBase.GetInstallerName(operationCookie);

                    var productInfo = new ProductInfo(Product.Name, Product.Version, Product.LicenseType.ToString());
                    this.ErrorInfo = CreateErrorInfo(errorDetails, productInfo, operationTitle, installerName, errorClassifier);

                    return ActionState.Failed;
                }

                // Check if any operation is cancelled.
                if (sequenceCookie.OperationCookies.Any(oc => oc.OperationState == Telerik.OperationFramework.Interfaces.OperationState.Cancelled))
                {
                    return ActionState.Cancelled;
                }

                return ActionState.Completed;
            }

			return ActionState.InProgress;
		}

        private static ProductInstallationErrorInfo CreateErrorInfo(
            Telerik.OperationFramework.Operation.ErrorDetails errorDetails, ProductInfo productInfo, string operationTitle, string installerName, ErrorClassifier errorClassifier)
        {
            if (errorDetails.Exception != null)
            {
                var descriptionFactory = new ErrorMessageFactory();
                var shortDescription = descriptionFactory.GetShortDescription(errorDetails.Exception);
                var longDescription = descriptionFactory.GetDetailedDescription(errorDetails.Exception, errorDetails.Details);

                return new ProductInstallationErrorInfo(shortDescription, longDescription, productInfo, operationTitle, installerName, errorClassifier);
            }

            if (!string.IsNullOrEmpty(errorDetails.ShortDescription) && !string.IsNullOrEmpty(errorDetails.LogFilePath))
            {
                return new ProductInstallationLogErrorInfo(errorDetails.ShortDescription, errorDetails.Details, errorDetails.LogFilePath, productInfo, operationTitle, installerName, errorClassifier);
            }

            if (!string.IsNullOrEmpty(errorDetails.ShortDescription))
            {
                return new ProductInstallationErrorInfo(errorDetails.ShortDescription, errorDetails.Details, productInfo, operationTitle, installerName, errorClassifier);
            }
	
            return new ProductInstallationErrorInfo("Action failed", errorDetails.Details, productInfo, operationTitle, installerName, errorClassifier);
        }

		/// <summary>
		/// Gets the trackable operations.
		/// </summary>
		/// <returns></returns>
		private List<OperationWrap> GetTrackableOperations()
		{
			EnsureInitialized();
			if (HasNoOperations)
			{
				return new List<OperationWrap>();
			}

			var operations = new List<OperationWrap>();

			foreach (var operationCookie in sequenceCookie.OperationCookies)
			{
				// Check if current operation is meant to be tracked
				if (operationCookie.Tag is TrackableOperationTag)
				{
					var operation = OperationWrapFactory.CreateOperationWrap(operationCookie, this.sequenceCookie, Product);
					operations.Add(operation);
				}
			}

			return operations;
		}

		/// <summary>
		/// Gets the sequence cookie to start.
		/// </summary>
		/// <returns></returns>
		protected abstract IOperationSequenceCookie GetSequenceCookie();

		/// <summary>
		/// Ensures the initialized.
		/// </summary>
		private void EnsureInitialized()
		{
			if (!Initialized)
				Initialize();
		}

		/// <summary>
		/// Handles the OperationStateChanged event of the OperationCookie.
		/// </summary>
		private void OperationCookie_OperationStateChanged(object sender, EventArgs e)
		{
			ActionState = GetActionState();
		}

		private string GetActionInitializeExceptionMessage(string originalMessage)
		{
			var productSummaryBuilder = new StringBuilder();

			var productShortString = string.Format("{0}, {1}, {2}", Product.Name, Product.Version, Product.ProductInstallationState);
			productSummaryBuilder.Append(productShortString);
			if (Product.IsIdenticalInstalled)
			{
				productSummaryBuilder.Append(", identical installed");
			}
			if (Product.IsNewerInstalled)
			{
				productSummaryBuilder.Append(", newer installed");
			}
			if (Product.HasInstallationBlockingIssues)
			{
				productSummaryBuilder.AppendFormat(", {0}", Product.BlockingIssuesShortDescription);
			}

			return string.Format("Product: {0}{1}OriginalMessage: {2}", productSummaryBuilder.ToString(), Environment.NewLine, originalMessage);
		}

		#endregion
	}
}
