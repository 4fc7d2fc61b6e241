/*
 * Abstract description of an operation to run: it carries a title, a resource name and a tag,
 * creates the operation, and lets each subclass define equality, which OperationManager uses to
 * find start infos that are already queued.
 */
using Telerik.OperationFramework.Operation;
using System;

namespace Telerik.OperationFramework
{
    public abstract class OperationStartInfoBase
    {
        /// <summary>
        /// Leaves OperationTitle and OperationResourceName null.
        /// </summary>
        public OperationStartInfoBase() { }

        public OperationStartInfoBase(string operationTitle, string operationResourceName)
        {
            this.OperationTitle = operationTitle;
            this.OperationResourceName = operationResourceName;
        }

		public string OperationTitle { get; private set; }
	    
        public string OperationResourceName { get; private set; }

        public virtual Object Tag { get; set; }

		protected internal abstract OperationBase CreateOperation();

        protected abstract bool EqualTo(object obj);

        protected abstract int GenerateHashCode();

        public override bool Equals(object obj)
        {
           // Equals and GetHashCode both defer to the subclass, and the two must agree for
           // dictionary lookups to find an entry.
           return EqualTo(obj);
        }

        public override int GetHashCode()
        {
            return GenerateHashCode();
        }
    }
}
