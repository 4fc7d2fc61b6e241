/*
 * Covariant contract returning a product's field of type T, or a default.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IFieldRetriever<out T> where T : IField
    {
        T GetFieldOrDefault(ProductVersion product);
    }
}
