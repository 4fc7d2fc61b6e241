using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Reflection;

namespace Telerik.CommonInstaller.Tests.P016
{
    /// <summary>
    /// What 016's WinForms tray icon needs under Mono: an X display (Xvfb, started once for the test run on a
    /// free display number) and WPF's Application.GetResourceStream, which Mono lacks: the stand-in
    /// stubs/PresentationFramework, copied to stand-ins/ in the output and loaded when the notifier asks for
    /// PresentationFramework. The pack URI scheme is registered first, as a running WPF application has it.
    /// </summary>
    internal static class TrayHost
    {
        private static readonly Lazy<Process> Display = new Lazy<Process>(Start);

        public static void Ensure()
        {
            GC.KeepAlive(Display.Value);
        }

        private static Process Start()
        {
            var xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
            AppDomain.CurrentDomain.ProcessExit += (s, e) => xvfb.Kill();

            string standIn = Path.Combine(Path.GetDirectoryName(typeof(TrayHost).Assembly.Location), "stand-ins", "PresentationFramework.dll");
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? Assembly.LoadFrom(standIn) : null;
            GC.KeepAlive(PackUriHelper.UriSchemePack);
            return xvfb;
        }
    }
}
