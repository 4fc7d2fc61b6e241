// The program's Properties namespace (where a WPF program keeps its settings and resources). The program holds
// nothing there; the troubleshooting view's code-behind (030, compiled from where it stands) imports it.
namespace Telerik.CommonInstaller.ControlPanel.Properties
{
}
