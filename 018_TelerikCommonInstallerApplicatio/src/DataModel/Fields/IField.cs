/*
 * Contract for an input field that renders itself as an argument string.
 */
namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public interface IField
    {
        string GetArguments();
    }
}
