/*
 * Three-way installation state of a product: fully installed, partially installed, or not
 * installed.
 */
namespace Telerik.CommonInstaller.Application.Helpers;

public enum ProductInstallationState
{
    FullyInstalled,
    PartiallyInstalled,
    NotInstalled
}
