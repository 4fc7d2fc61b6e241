namespace Telerik.CommonInstaller.SystemWrappers.Registry
{
    /// <summary>
    /// The registry view a key is read in: the process's own view (Default, Implicit), the
    /// operating system's native view (Base), the 32-bit or the 64-bit view, or the 64-bit view
    /// and then the 32-bit one (Both).
    /// </summary>
    public enum RegistryPlatform
    {
        Default,
        Implicit = Default,
        Base,
        Platform32Bit,
        Platform64Bit,
        Both
    }
}
