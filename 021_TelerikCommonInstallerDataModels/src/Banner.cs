/*
 * Pairs a banner file name with the product codes it applies to; the constructor copies the params
 * array into a new list.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels
{
    public class Banner
    {
        public Banner(string fileName, params string[] productCodes)
        {
            this.FileName = fileName;
            this.Products = new List<string>(productCodes);
        }

        public string FileName { get; private set; }

        public List<string> Products { get; private set; }
    }
}
