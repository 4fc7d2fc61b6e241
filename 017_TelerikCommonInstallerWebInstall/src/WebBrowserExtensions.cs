/*
 * Attached properties that let XAML bind a WebBrowser's address as a string and route its
 * Navigating event to a command. Setting BrowserSource converts the string to a Uri and assigns
 * it. Setting Navigating subscribes one shared static handler, which looks up the current command
 * each time the event fires. Both properties ignore elements that are not WebBrowser.
 */
namespace Telerik.CommonInstaller.WebInstaller
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;

    public static class WebBrowserExtensions
    {
        public static readonly DependencyProperty BrowserSourceProperty =
            DependencyProperty.RegisterAttached("BrowserSource", typeof(string), typeof(WebBrowserExtensions),
            new UIPropertyMetadata(null, BrowserSourcePropertyChanged));

        public static readonly DependencyProperty NavigatingProperty =
            DependencyProperty.RegisterAttached("Navigating", typeof(ICommand), typeof(WebBrowserExtensions),
            new UIPropertyMetadata(NavigatingChanged));

        public static string GetBrowserSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BrowserSourceProperty);
        }

        public static void SetBrowserSource(DependencyObject obj, string value)
        {
            obj.SetValue(BrowserSourceProperty, value);
        }

        public static ICommand GetNavigating(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(NavigatingProperty);
        }

        public static void SetNavigating(DependencyObject obj, ICommand value)
        {
            obj.SetValue(NavigatingProperty, value);
        }

        private static void BrowserSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var browser = obj as WebBrowser;
            if (browser != null)
            {
                var newSource = e.NewValue as string;
                // Null clears the source. Any other string must be an absolute URI, since new
                // Uri(string) throws otherwise, for example on "page.html".
                browser.Source = (newSource != null) ? new Uri(newSource) : null;
            }

        }

        private static void NavigatingChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var browser = target as WebBrowser;

            if (browser != null)
            {
                if (e.NewValue != null)
                {
                    // Subscribed on a non-null value and removed on null. The handler is static,
                    // so the command itself is never captured in the subscription.
                    browser.Navigating -= Navigating;
                    browser.Navigating += Navigating;
                }
                else
                {
                    browser.Navigating -= Navigating;
                }
            }
        }

        private static void Navigating(object sender, NavigatingCancelEventArgs e)
        {
            var browser = sender as WebBrowser;
            var command = WebBrowserExtensions.GetNavigating(browser);
            if (command != null)
            {
                // CanExecute receives null while Execute receives the event args, which lets the
                // command read the target URI or set Cancel.
                if (command.CanExecute(null))
                {
                    command.Execute(e);
                }
            }
        }
    }
}
