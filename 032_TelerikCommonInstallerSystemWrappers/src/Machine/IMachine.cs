/*
 * Exposes the machine's identifier string, read from hardware in Machine.
 */
namespace Telerik.CommonInstaller.SystemWrappers.Machine
{
    public interface IMachine
    {
        string Id { get; }
    }
}
