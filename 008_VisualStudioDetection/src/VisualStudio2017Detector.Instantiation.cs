using Microsoft.VisualStudio.Setup.Configuration;

namespace VisualStudioDetection
{
    public partial class VisualStudio2017Detector
    {
        /// <summary>
        /// Creates the setup configuration COM object of the Visual Studio 2017-or-later installer.
        /// </summary>
        private static ISetupConfiguration InstantiateSetupConfiguration()
        {
            return new SetupConfiguration();
        }
    }
}
