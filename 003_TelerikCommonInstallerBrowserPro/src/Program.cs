/*
 * Starts the first command-line argument as a process and turns each failure into its own exit
 * code. A normal finish returns zero.
 */
using System;

namespace Telerik.CommonInstaller.BrowserProcess
{
    class Program
    {
        static void Main(string[] args)
        {
            // GetCommandLineArgs puts the program path at index 0, so index 1 is the first user
            // argument, unlike args.
            string[] argv = Environment.GetCommandLineArgs();
            if (argv == null || argv.Length < 2)
            {
                // Environment.Exit does not return, so argv[1] below is reached only with an
                // argument present.
                Environment.Exit((int)ExitCodes.MissingArgumentsError);
            }

            string urlArg = argv[1];
            try
            {
                System.Diagnostics.Process.Start(urlArg);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                Environment.Exit((int)ExitCodes.Win32Exception);
            }
            catch (System.ObjectDisposedException)
            {
                Environment.Exit((int)ExitCodes.ObjectDisposedException);
            }
            catch (System.IO.FileNotFoundException)
            {
                Environment.Exit((int)ExitCodes.FileNotFoundException);
            }
            catch
            {
                Environment.Exit((int)ExitCodes.UnknownError);
            }
        }
    }

    /// <summary>
    /// Each value is a distinct power of two, though each run exits with one alone.
    /// </summary>
    [Flags]
    enum ExitCodes
    {
        Success = 0,
        Win32Exception = 1,
        ObjectDisposedException = 2,
        FileNotFoundException = 4,
        MissingArgumentsError = 8,
        UnknownError = 16
    }
}
