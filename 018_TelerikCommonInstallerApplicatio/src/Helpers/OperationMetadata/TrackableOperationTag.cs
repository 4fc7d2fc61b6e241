/*
 * Describes a tracked operation: its operation type, the IsTelerikProduct flag, a display title
 * and a resource name. The constructor sets all four, and the setters are private, so a tag never
 * changes once it is created. Values are stored as passed, and null strings are accepted without
 * checks.
 */
namespace Telerik.CommonInstaller.Application.Helpers.OperationMetadata
{
    public class TrackableOperationTag
    {
        /// <summary>
        /// No argument is checked or changed, so callers decide whether title and resource name may
        /// be null.
        /// </summary>
        public TrackableOperationTag(TrackableOperationType operationType, bool isTelerikProduct, string operationTitle, string operationResourceName)
        {
            OperationType = operationType;
            IsTelerikProduct = isTelerikProduct;
            OperationTitle = operationTitle;
            OperationResourceName = operationResourceName;
        }

        public TrackableOperationType OperationType
        {
            get;
            private set;
        }

        public bool IsTelerikProduct
        {
            get;
            private set;
        }

        public string OperationTitle
        {
            get;
            private set;
        }

        public string OperationResourceName
        {
            get;
            private set;
        }
    }
}
