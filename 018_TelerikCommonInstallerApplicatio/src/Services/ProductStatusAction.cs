/*
 * Action to take for a product: install, modify, repair, uninstall, none, already installed, or
 * unable to install.
 */
namespace Telerik.CommonInstaller.Application.Services;

public enum ProductStatusAction
{
    NotInstall,
    Install,
    Modify,
    Repair,
    Uninstall,
    AlreadyInstalled,
    UnableToInstall
}
