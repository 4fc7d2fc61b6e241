/*
 * Holds a titled, numbered group of web installer product versions and the code of the product
 * selected in it. Instances come only from Create, and no property can be changed afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Telerik.CommonInstaller.Application.DataModel.WebInstaller
{
    public class ProductCollection
    {
        private ProductCollection()
        {
        }

        public string Title
        {
            get;
            private set;
        }

        public virtual IList<WebInstallerProductVersion> Products
        {
            get;
            private set;
        }

        public string SelectedProductCode
        {
            get;
            private set;
        }

        internal int ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Products is a ReadOnlyCollection over the given list, so callers cannot add or remove
        /// through it. Changes made to the caller's own list still show through, and a null list
        /// throws ArgumentNullException.
        /// </summary>
        public static ProductCollection Create(int id, string name, string selectedProductCode, IList<WebInstallerProductVersion> products)
        {
            return new ProductCollection()
            {
                ID = id,
                Title = name,
                SelectedProductCode = selectedProductCode,
                Products = new ReadOnlyCollection<WebInstallerProductVersion>(products)
            };
        }
    }
}
