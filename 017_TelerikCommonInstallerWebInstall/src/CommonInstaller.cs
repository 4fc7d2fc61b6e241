/*
 * Program entry point: initializes the runtime service, then shows a splash screen chosen by an
 * app setting, then builds and runs the App. The splash closes as soon as the main window is ready
 * or an error occurs.
 */
using System.Configuration;
using System.Windows;
using Telerik.CommonInstaller.DataAccess;

namespace Telerik.CommonInstaller.WebInstaller
{
    using System;

    public class CommonInstaller
    {
        private const string ApplicationName = "Installer";

        private const string DefaultSplashScreen = "DevCraftUltimate.png";

        [STAThread]
        public static void Main()
        {
            RuntimeServiceClient.InitializeService(ApplicationName);

            var splashScreenImage = GetSplashScreenName();
            var splashScreen = new SplashScreen($@"Resources\SplashScreenImages\{splashScreenImage}");
            // Passing false turns off auto-close, so the splash stays up until one of the two
            // handlers below closes it with no fade.
            splashScreen.Show(false);

            var app = new App();
            app.MainWindowReady += (s, a) => { splashScreen.Close(TimeSpan.FromSeconds(0)); };
            app.ErrorOccur += (s, a) => { splashScreen.Close(TimeSpan.FromSeconds(0)); };

            app.InitializeComponent();
            app.Run();
        }

        private static string GetSplashScreenName()
        {
            try
            {
                return ConfigurationManager.AppSettings["SplashScreen"] ?? DefaultSplashScreen;
            }
            catch
            {
                return DefaultSplashScreen;
            }
        }
    }
}
