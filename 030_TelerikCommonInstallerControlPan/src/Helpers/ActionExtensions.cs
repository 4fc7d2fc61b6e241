    /*
     * Runs an action asynchronously, then runs a callback on the application's UI dispatcher once
     * the action finishes.
     */
    using System;
    using System.Windows;

    namespace Telerik.CommonInstaller.ControlPanel.Helpers
    {
        public static class ActionExtensions
        {
            public static void DispatcherInvoke(this Action action, Action callback)
            {
                action.BeginInvoke(
                    result => System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(
                            () =>
                            {
                                // EndInvoke rethrows any exception from the action, here on the UI
                                // thread, and the callback is then skipped.
                                action.EndInvoke(result);
                                callback();
                            })),
                    null);
            }
        }
    }
