/*
 * Builds the product collection for the control panel.
 */
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Services;

public interface IProductService
{
    ProductCollection GetControlPanelProductCollection();
}
