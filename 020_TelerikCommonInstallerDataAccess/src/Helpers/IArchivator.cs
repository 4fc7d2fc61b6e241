/*
 * Contract for compressing a byte array into another byte array.
 */
namespace Telerik.CommonInstaller.DataAccess.Helpers
{
    public interface IArchivator
    {
        byte[] Compress(byte[] value);
    }
}
