/*
 * Exception type with an optional message, carrying no data beyond what Exception itself holds.
 */
using System;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class UpdateCancelledException : Exception
    {
        public UpdateCancelledException()
        {
        }

        public UpdateCancelledException(string message)
            : base(message)
        {
        }
    }
}
