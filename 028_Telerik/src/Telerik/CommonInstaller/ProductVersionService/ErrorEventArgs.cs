/*
 * Event data that carries an exception together with two settable flags, ShouldRetry and Handled,
 * for a handler to set; the exception itself can only be assigned by the constructor.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Telerik.WebSite.Data;
using Telerik.WebSite.Data.CustomDataObjects;
using Telerik.WebSite.DataContracts;
using Telerik.WebSite.DataContracts.InstallerCollection;
using Telerik.WebSite.DataContracts.Products;
using Telerik.WebSite.DataContracts.Subscription;

namespace Telerik.CommonInstaller.ProductVersionService
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception e)
        {
            this.Exception = e;
        }

        public Exception Exception { get; private set; }

        public bool ShouldRetry { get; set; }

        public bool Handled { get; set; }
    }
}
