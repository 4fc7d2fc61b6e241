/*
 * Target architecture choice: 32-bit x86 or 64-bit x64.
 */
namespace Telerik.CommonInstaller.Application.DataModel
{
    public enum BitnessMode
    {
        X86,
        X64
    }
}
