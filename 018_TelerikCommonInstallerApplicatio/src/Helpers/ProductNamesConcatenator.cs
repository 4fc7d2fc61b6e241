/*
 * Builds the subject-and-verb prefix of a sentence naming products, using "requires" for one name
 * and "require" otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class ProductNamesConcatenator
    {
        public static string FormatProductNamesString(IEnumerable<string> products)
        {
            var itemsCount = products.Count();

            switch (itemsCount)
            {
                case 1:
                    return string.Format("{0} requires", products.First());
                case 2:
                    return string.Format("{0} and {1} require", products.ElementAt(0), products.ElementAt(1));
                // Three or more names are comma-joined with no "and", so ["A", "B", "C"] gives "A,
                // B, C require". An empty sequence also lands here and gives " require".
                default:
                    var joinedProducts = string.Join(", ", products.ToArray());
                    return
                        string.Format("{0} require", joinedProducts);
            }
        }
    }
}
