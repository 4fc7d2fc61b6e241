/*
 * Describes an operation that runs a delegate, with an identity taken from the hash code the
 * caller supplies rather than from the delegate or title.
 */
using System;

namespace Telerik.OperationFramework.Operation
{
    public class ActionOperationStartInfo : OperationStartInfoBase
    {
        private readonly int hashCode;

        public ActionOperationStartInfo(string title, Action action, int hashCode)
            :base(title, string.Empty)
        {
            this.Action = action;
            this.hashCode = hashCode;
        }

        public Action Action { get; private set; }
        public bool IgnoreErrors { get; set; }

        protected internal override OperationBase CreateOperation()
        {
            return new ActionOperation(this);
        }

        protected override bool EqualTo(object obj)
        {
            // Any object with a matching GetHashCode counts as equal, so two infos built with the
            // same hashCode share one queued operation in OperationManager.
            return obj.GetHashCode() == GetHashCode();
        }

        protected override int GenerateHashCode()
        {
            return this.hashCode;
        }
    }
}
