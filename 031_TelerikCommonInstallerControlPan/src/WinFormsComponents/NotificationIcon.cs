/*
 * Shows the tray icon with a one-time balloon summing up updates and expiring subscriptions, plus
 * a context menu. Clicking the balloon or the launch item starts the control panel and then raises
 * RequestClose; the close item only raises RequestClose and leaves shutting down to the owner. The
 * icon lives in a component container that DisposeIcon releases, and each RemindMeTimer tick shows
 * the balloon again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Telerik.CommonInstaller.ControlPanel.Notifier.Helpers;
using Telerik.CommonInstaller.ControlPanel.Notifier.Models;

namespace Telerik.CommonInstaller.ControlPanel.Notifier.WinFormsComponents
{
    internal class NotificationIcon
    {
        private const string ControlPanelNotifierName = "Telerik Control Panel Notification";
        private const string LaunchControlPanelMenuItemKey = "controlpanel";
        private const int ShowBalloonTipTimeoutInMilliseconds = 10000;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private ContextMenuStrip notifyIconContextMenu;

        public NotificationIcon(int updatesCount, int subscriptionsCount)
        {
            this.InitializeIcon(updatesCount, subscriptionsCount);
            RemindMeTimer.Instance.Elapsed += RemindMeLaterTimer_Elapsed;
        }

        public event Action RequestClose;

        public void DisposeIcon()
        {
            // Disposing the container also disposes the NotifyIcon registered with it, which takes
            // the icon out of the tray.
            this.components.Dispose();
        }

        private void InitializeIcon(int updatesCount, int subscriptionsCount)
        {
            // Must run first: the menu it builds is attached to the icon further down.
            this.InitializeContextMenu();

            this.components = new System.ComponentModel.Container();
            // Passing the container registers the icon with it, which is what lets DisposeIcon
            // release it.
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);

            var uri = new Uri("pack://application:,,,/BriviTor;component/Images/TelerikInstaller.ico");
            System.Windows.Resources.StreamResourceInfo sri = System.Windows.Application.GetResourceStream(uri);

            var iconStream = sri.Stream;
            this.notifyIcon.Icon = new System.Drawing.Icon(iconStream);
            this.notifyIcon.ContextMenuStrip = this.notifyIconContextMenu;
            this.notifyIcon.Text = ControlPanelNotifierName;
            this.notifyIcon.Visible = true;
            this.notifyIcon.BalloonTipTitle = ControlPanelNotifierName;
            this.notifyIcon.BalloonTipText = this.GetBalloonTipText(updatesCount, subscriptionsCount);
            this.notifyIcon.BalloonTipClicked += (s, e) =>
            {
                this.LaunchControlPanelAndRaiseRequestClose();
            };

            // ShowBalloonTip throws when BalloonTipText is empty, so at least one count must be
            // nonzero; App builds the icon only in that case.
            this.notifyIcon.ShowBalloonTip(ShowBalloonTipTimeoutInMilliseconds);

            // Right-click always opens the ContextMenuStrip; left-click opens it only when there
            // is something to report.
            if (updatesCount != 0 || subscriptionsCount != 0)
            {
                this.notifyIcon.MouseUp += new MouseEventHandler(this.NotifyIcon_MouseUp);
            }
        }

        private void InitializeContextMenu()
        {
            this.notifyIconContextMenu = new System.Windows.Forms.ContextMenuStrip();

            var controlPanelLauncherMenuItem = new System.Windows.Forms.ToolStripMenuItem("Launch Telerik Control Panel");
            controlPanelLauncherMenuItem.Name = LaunchControlPanelMenuItemKey;
            controlPanelLauncherMenuItem.Click += (s, e) =>
            {
                this.LaunchControlPanelAndRaiseRequestClose();
            };

            notifyIconContextMenu.Items.Add(controlPanelLauncherMenuItem);

            var toolStripSeperator = new System.Windows.Forms.ToolStripSeparator();
            notifyIconContextMenu.Items.Add(toolStripSeperator);

            var closeMenuItemKey = "exit";
            var closeMenuItemText = string.Format("Close {0}", ControlPanelNotifierName);
            var closeMenuItem = new System.Windows.Forms.ToolStripMenuItem(closeMenuItemText);
            closeMenuItem.Name = closeMenuItemKey;
            closeMenuItem.Click += (s, e) =>
            {
                this.RaiseRequestClose();
            };

            notifyIconContextMenu.Items.Add(closeMenuItem);
        }

        /// <summary>
        /// Gives up to two lines: 3 updates and 1 subscription give "Updates available (3)", a line
        /// break, then "One subscription about to expire". A zero count adds nothing, and more than
        /// one subscription shows no number.
        /// </summary>
        private string GetBalloonTipText(int updatesCount, int subscriptionsCount)
        {
            StringBuilder sb = new StringBuilder();

            if (updatesCount != 0)
            {
                string updatesString = string.Empty;
                if (updatesCount == 1)
                {
                    updatesString = "One update available";
                }
                else
                {
                    updatesString = string.Format("Updates available ({0})", updatesCount);
                }

                sb.AppendLine(updatesString);
            }

            if (subscriptionsCount != 0)
            {
                string subscriptionsString = string.Empty;
                if (subscriptionsCount == 1)
                {
                    subscriptionsString = "One subscription about to expire";
                }
                else
                {
                    subscriptionsString = "Subscriptions about to expire";
                }

                sb.Append(subscriptionsString);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Launch catches its own failures, so RequestClose is raised and the app closes even when
        /// the control panel could not start.
        /// </summary>
        private void LaunchControlPanelAndRaiseRequestClose()
        {
            ControlPanelLauncher.Launch();
            this.RaiseRequestClose();
        }

        private void RaiseRequestClose()
        {
            // Copying the delegate first stops a handler removed between the null check and the
            // call from causing a NullReferenceException.
            var handler = RequestClose;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// NotifyIcon opens its menu by itself only on right-click, so a left click calls its
        /// private ShowContextMenu method through reflection.
        /// </summary>
        private void NotifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Code to show the context menu strip programatically
                MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
                mi.Invoke(this.notifyIcon, null);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; shows the balloon again with a 10 ms timeout, then stops
        /// the timer so the reminder comes once per Start.
        /// </summary>
        private void RemindMeLaterTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.notifyIcon.ShowBalloonTip(10);
            RemindMeTimer.Instance.Stop();
        }
    }
}
