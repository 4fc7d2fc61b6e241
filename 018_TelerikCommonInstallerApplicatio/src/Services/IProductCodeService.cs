/*
 * Supplies one product code string for single selection.
 */
using Telerik.CommonInstaller.DataModels;

namespace Telerik.CommonInstaller.Application.Services;

public interface IProductCodeService
{
    string SingleSelectionProductCode { get; }
}
