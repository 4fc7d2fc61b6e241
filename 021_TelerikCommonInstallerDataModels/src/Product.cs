/*
 * Plain product record with a numeric id, product code text, name, type text and a selection flag.
 * AdditionalInfo starts as an empty dictionary, so a new product can take entries at once.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.DataModels
{
    public class Product
    {
        public Product()
        {
            AdditionalInfo = new Dictionary<string, string>();
        }

        public int ProductId { get; set; }
        
        public string ProductCode { get; set; }

        public string Name { get; set; }
        
        public bool Selected { get; set; }
        
        public string Type { get; set; }

        public Dictionary<string, string> AdditionalInfo{ get; set; }
    }
}
