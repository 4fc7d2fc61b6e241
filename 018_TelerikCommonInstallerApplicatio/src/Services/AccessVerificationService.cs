/*
 * Reports the user's product selections through the shared runtime service client, which a lazily
 * created singleton holds. VerifySelectedProductsAccess copies the selections to an array and
 * passes them to the client's asynchronous logging call. Any exception thrown while making that
 * call is caught and dropped, so the caller never sees it.
 */
namespace Telerik.CommonInstaller.Application.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telerik.CommonInstaller.DataAccess;
    using Telerik.CommonInstaller.DataAccess.Events;

    public class AccessVerificationService
    {
        private static AccessVerificationService instance;
        private readonly RuntimeServiceClient accessVerificationService;

        private AccessVerificationService(RuntimeServiceClient accessVerificationService)
        {
            this.accessVerificationService = accessVerificationService;
        }

        public static AccessVerificationService Instance
        {
            get
            {
                // Created on first access, with RuntimeServiceClient.Instance as the client.
                if (instance == null)
                {
                    instance = new AccessVerificationService(RuntimeServiceClient.Instance);
                }

                return instance;
            }
        }

        public void VerifySelectedProductsAccess(IEnumerable<ProductSelection> productSelections)
        {
            try
            {
                // ToArray evaluates a lazy sequence here, inside the try, so errors from
                // enumerating it are also swallowed.
                this.accessVerificationService.LogUserSelectionAsync(productSelections.ToArray());
            }
            catch (Exception)
            {
            }
        }
    }
}
