/*
 * Finds the first field of type T for a product version, searching its install fields before its
 * post-install fields and returning null when neither list holds one.
 */
using System.Linq;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class FieldRetriever<T> : IFieldRetriever<T> where T : class, IField
    {
        public T GetFieldOrDefault(ProductVersion product)
        {
            var installFields = product.InstallFields.Where(f => f is T).FirstOrDefault();
            if (installFields != null)
            {
                return installFields as T;
            }

            var postInstallFields = product.PostInstallFields.Where(f => f is T).FirstOrDefault();
            return postInstallFields as T;
        }
    }
}
