namespace Telerik.CommonInstaller.SystemWrappers.Registry.Win32
{
    /// <summary>
    /// The registry operator under the name the detection and SQL Server callers use; its
    /// views are those of <see cref="RegistryOperator"/>.
    /// </summary>
    public class Win32RegistryOperator : RegistryOperator
    {
    }
}
