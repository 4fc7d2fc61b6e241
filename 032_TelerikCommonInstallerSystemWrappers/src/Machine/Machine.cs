using Telerik.Licensing;

namespace Telerik.CommonInstaller.SystemWrappers.Machine
{
    /// <summary>
    /// This machine, known by the hardware id of <see cref="UniqueMachineId"/>, read once.
    /// </summary>
    public class Machine : IMachine
    {
        public string Id { get; } = UniqueMachineId.GetIdWithDefaultHash();
    }
}
