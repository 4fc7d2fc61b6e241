/*
 * Pairs a product code with its status and converts the pair to the web service's product
 * selection type. Installing maps to UPDATE, already installed maps to ALREADY_INSTALLED, and
 * blocked maps to UNKNOWN.
 */
using System;
using Telerik.WebSite.Data.CustomDataObjects;
using Telerik.WebSite.Data;

namespace Telerik.CommonInstaller.Application.Services
{
    public class ProductStatusInfo
    {
        public ProductStatusInfo(string code, ProductStatus status)
        {
            this.Code = code;
            this.Status = status;
        }

        public string Code
        {
            get;
            private set;
        }

        public ProductStatus Status
        {
            get;
            private set;
        }

        public PairOfProductCodeWithClientCollectionProductSelectionType ToPairOfProductCodeWithClientCollectionProductSelectionType()
        {
            // Uses the Status given at construction, which cannot change afterwards.
            return new PairOfProductCodeWithClientCollectionProductSelectionType() { ProductCode = this.Code, ClientCollectionProductSelectionType = this.GetClientCollectionProductSelectionType(Status) };
        }

        /// <summary>
        /// Any other status throws InvalidOperationException with no message. A new ProductStatus
        /// value therefore needs its own case here before it can be converted.
        /// </summary>
        private ClientCollectionProductSelectionType GetClientCollectionProductSelectionType(ProductStatus status)
        {
            switch (status)
            {
                case ProductStatus.Installing: return ClientCollectionProductSelectionType.UPDATE;
                case ProductStatus.AlreadyInstalled: return ClientCollectionProductSelectionType.ALREADY_INSTALLED;
                case ProductStatus.Blocked: return ClientCollectionProductSelectionType.UNKNOWN;
                default: throw new InvalidOperationException();
            }
        }
    }
}
