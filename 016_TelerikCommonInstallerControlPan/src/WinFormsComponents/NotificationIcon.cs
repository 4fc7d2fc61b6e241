/*
 * Puts the notifier icon in the system tray and shows a balloon with the update and subscription
 * counts. It offers a menu to launch the control panel or to close. The balloon and the launch
 * item start the control panel and then raise RequestClose; the close item only raises it, leaving
 * the owner to shut down. When the shared reminder timer elapses, the balloon is shown again.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using Telerik.CommonInstaller.ControlPanel.Notifier.Helpers;
using Application = System.Windows.Application;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.WinFormsComponents
{
    internal class NotificationIcon
    {
        private const string ControlPanelNotifierName = "Fabrikam Control Panel Notification";
        private const string LaunchControlPanelMenuItemKey = "controlpanel";
        private const int ShowBalloonTipTimeoutInMilliseconds = 10000;

        /// <summary>
        /// Owns the NotifyIcon, so disposing it in DisposeIcon also disposes the icon.
        /// </summary>
        private IContainer components = null;
        private NotifyIcon notifyIcon = null;
        private ContextMenuStrip notifyIconContextMenu = null;
        
        public NotificationIcon(int updatesCount, int subscriptionsCount)
        {
            InitializeIcon(updatesCount, subscriptionsCount);

            RemindMeTimer.Instance.Elapsed += RemindMeLaterTimer_Elapsed;
            RemindMeTimer.Instance.Start();
        }

        public event Action RequestClose;

        public void DisposeIcon()
        {
            components.Dispose();
        }

        private void InitializeIcon(int updatesCount, int subscriptionsCount)
        {
            // Must run before the menu is assigned to the icon below, or the icon would get a null
            // menu.
            InitializeContextMenu();
            
            components = new Container();
            notifyIcon = new NotifyIcon(components);
            
            // A missing resource makes this throw, and the caller reports that as an icon error.
            var stream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/RaldaTo;component/Images/TelerikInstaller.ico")).Stream;
            notifyIcon.Icon = new System.Drawing.Icon(stream);
            notifyIcon.ContextMenuStrip = notifyIconContextMenu;
            notifyIcon.Text = ControlPanelNotifierName;
            // The icon has to be visible for the balloon below to appear.
            notifyIcon.Visible = true;

            notifyIcon.BalloonTipTitle = ControlPanelNotifierName;
            notifyIcon.BalloonTipText = GetBalloonTipText(updatesCount, subscriptionsCount);
            notifyIcon.BalloonTipClicked += (s, e) => LaunchControlPanelAndRaiseRequestClose();
            notifyIcon.ShowBalloonTip(ShowBalloonTipTimeoutInMilliseconds);

            // Opening the menu on a left click is wired only when there is a count to show.
            if (updatesCount != 0 || subscriptionsCount != 0)
            {
                notifyIcon.MouseUp += NotifyIcon_MouseUp;
            }
        }

        private void InitializeContextMenu()
        {
            notifyIconContextMenu = new ContextMenuStrip();

            var launchControlPanel = new ToolStripMenuItem();
            launchControlPanel.Text = "Launch Fabrikam Control Panel";
            launchControlPanel.Name = LaunchControlPanelMenuItemKey;
            launchControlPanel.Click += (s, e) => LaunchControlPanelAndRaiseRequestClose();
            notifyIconContextMenu.Items.Add(launchControlPanel);

            var seperator = new ToolStripSeparator();
            notifyIconContextMenu.Items.Add(seperator);

            var close = new ToolStripMenuItem();
            var closeText = string.Format("Close {0}", ControlPanelNotifierName);
            var closeMenuItemKey = "exit";
            close.Text = closeText;
            close.Name = closeMenuItemKey;
            close.Click += (s, e) => RaiseRequestClose();
            notifyIconContextMenu.Items.Add(close);
        }

        /// <summary>
        /// Builds up to two lines. For example, updates 3 and subscriptions 1 give "Updates
        /// available (3)", a line break and then "One subscription about to expire". Both counts at
        /// 0 give an empty text, and the plural subscription text has no count.
        /// </summary>
        private string GetBalloonTipText(int updatesCount, int subscriptionsCount)
        {
            var balloonTipTextBuilder = new StringBuilder();

            if (updatesCount != 0)
            {
                var updatesBalloonText = string.Empty;
                if (updatesCount == 1)
                {
                    updatesBalloonText = "One update available";
                }
                else
                {
                    updatesBalloonText = string.Format("Updates available ({0})", updatesCount);
                }

                // AppendLine puts the subscription text on its own line; with no subscriptions the
                // text ends with a line break.
                balloonTipTextBuilder.AppendLine(updatesBalloonText);
            }

            if (subscriptionsCount != 0)
            {
                var subscriptionsBalloonText = string.Empty;
                if (subscriptionsCount == 1)
                {
                    subscriptionsBalloonText = "One subscription about to expire";
                }
                else
                {
                    subscriptionsBalloonText = "Subscriptions about to expire";
                }

                balloonTipTextBuilder.Append(subscriptionsBalloonText);
            }

            return balloonTipTextBuilder.ToString();
        }

        private void LaunchControlPanelAndRaiseRequestClose()
        {
            ControlPanelLauncher.Launch();
            // Runs even when Launch skipped or failed, because Launch handles its own exceptions,
            // so the notifier closes either way.
            RaiseRequestClose();
        }

        private void RaiseRequestClose()
        {
            // Does nothing when no handler is attached.
            RequestClose?.Invoke();
        }

        private void NotifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // NotifyIcon opens its menu only on a right click; calling its non-public
                // ShowContextMenu through reflection makes a left click open it too.
                typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(notifyIcon, null);
            }
        }    

        private void RemindMeLaterTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Shows the balloon again with a 10 ms timeout, then stops the timer so the reminder
            // fires once per Start.
            notifyIcon.ShowBalloonTip(10);
            RemindMeTimer.Instance.Stop();
        }
    }
}
