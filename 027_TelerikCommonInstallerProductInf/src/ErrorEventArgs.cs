/*
 * Carries a failed operation's exception to event handlers; handlers can set ShouldRetry to ask
 * for another attempt, and Handled is a further flag they may set.
 */
using System;

namespace Telerik.CommonInstaller.ProductInfoService {
    public class ErrorEventArgs : EventArgs {

        public ErrorEventArgs(Exception e) {
            this.Exception = e;
        }

        public Exception Exception {
            get;
            private set;
        }

        public bool ShouldRetry {
            get;
            set;
        }

        public bool Handled {
            get;
            set;
        }
    }
}
