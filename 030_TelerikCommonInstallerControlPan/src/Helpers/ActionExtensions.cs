    using System;
    using System.Windows;

    namespace Telerik.CommonInstaller.ControlPanel.Helpers
    {
        public static class ActionExtensions
        {
            public static void DispatcherInvoke(this Action action, Action callback)
            {
                action.BeginInvoke(
                    result => Application.Current.Dispatcher.Invoke(
                        new Action(
                            () =>
                            {
                                action.EndInvoke(result);
                                callback();
                            })),
                    null);
            }
        }
    }
