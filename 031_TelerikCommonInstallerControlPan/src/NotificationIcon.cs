/*
 * Puts an icon in the notification area that announces pending updates and expiring subscriptions,
 * and opens the matching WPF window. The constructor builds the context menu and icon from the two
 * counts. It then hooks each window's Remind me later and Closed events and the shared
 * RemindMeTimer. What a left click does depends on the counts: with one kind of notice it opens
 * that window directly, and with both it opens the menu. Closing a window for real removes its
 * menu item, and the Close item forces both windows shut.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Telerik.CommonInstaller.ControlPanel.Notifier.Helpers;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using ToolStripSeparator = System.Windows.Forms.ToolStripSeparator;

namespace Telerik.CommonInstaller.ControlPanel.Notifier
{
    class NotificationIcon
    {
        private const string ControlPanelNotifierName = "Telerik Control Panel Notification";
        private const string UpdatesMenuItemKey = "updates";
        private const string SubscriptionsMenuItemKey = "subscriptions";
        /// <summary>
        /// Timeout in milliseconds for the first balloon only; the reminder balloon later passes 10
        /// instead.
        /// </summary>
        private const int ShowBalloonTipTimeout = 10000;
        /// <summary>
        /// Either window may be null; the constructor and menuItemExit_Click check for that before
        /// touching them.
        /// </summary>
        private readonly UpdatesWindow updatesWindow;
        private readonly SubscriptionsWindow subscriptionsWindow;

        /// <summary>
        /// Owns notifyIcon because the icon is created with this container, so disposing it in
        /// DisposeIcon disposes the icon too.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private NotifyIcon notifyIcon;
        private ContextMenuStrip notifyIconContextMenu;
        
        public NotificationIcon(int updatesCount, int subscriptionsCount, UpdatesWindow updatesWindow, SubscriptionsWindow subscriptionsWindow)
        {
            // Runs before the window fields are assigned; it only attaches handlers that read
            // those fields later, so the order is harmless.
            InitializeIcon(updatesCount, subscriptionsCount);

            this.updatesWindow = updatesWindow;
            this.subscriptionsWindow = subscriptionsWindow;
            
            if (this.updatesWindow != null)
            {
                this.updatesWindow.RemindMeLaterClicked += RemindMeLaterClicked;
                this.updatesWindow.Closed += updatesWindow_Closed;
            }

            if (this.subscriptionsWindow != null)
            {
                this.subscriptionsWindow.RemindMeLaterClicked += RemindMeLaterClicked;
                this.subscriptionsWindow.Closed +=subscriptionsWindow_Closed;
            }

            // Attached whether or not the windows exist, because a Remind me later click in either
            // window restarts this one shared timer.
            RemindMeTimer.Instance.Elapsed += remindMeLaterTimer_Elapsed;
        }

        public void DisposeIcon()
        {
            components.Dispose();
        }

        private void InitializeIcon(int updatesCount, int subscriptionsCount)
        {
            // The menu is built first so that it can be attached to the icon further down.
            this.InitializeContextMenu(updatesCount, subscriptionsCount);

            components = new System.ComponentModel.Container();
            notifyIcon = new NotifyIcon(components);

            var iconResource = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/BriviTor;component/Images/TelerikInstaller.ico"));

            using (Stream stream = iconResource.Stream)
            {
                notifyIcon.Icon = new System.Drawing.Icon(stream);
            }
            
            this.notifyIcon.ContextMenuStrip = notifyIconContextMenu;
            notifyIcon.Text = ControlPanelNotifierName;
            notifyIcon.Visible = true;
            notifyIcon.BalloonTipTitle = ControlPanelNotifierName;
            // Text depends on the counts (see GetBalloonTipText) and stays on the icon, so the
            // reminder balloon shows it again without setting it.
            notifyIcon.BalloonTipText = GetBalloonTipText(updatesCount, subscriptionsCount);
            notifyIcon.ShowBalloonTip(NotificationIcon.ShowBalloonTipTimeout);

            // Click wiring by count: updates 0 and subscriptions 2 attach only the subscriptions
            // handler, and 3 and 0 attach only the updates handler. With 3 and 2 neither is
            // attached and MouseUp opens the menu instead. With both counts 0, both click handlers
            // are attached.
            if (updatesCount == 0)
            {
                notifyIcon.MouseClick += notifyIconSubscriptions_MouseClick;
            }

            if (subscriptionsCount == 0)
            {
                notifyIcon.MouseClick += notifyIconUpdates_MouseClick;
            }

            if (updatesCount != 0 && subscriptionsCount != 0)
            {
                notifyIcon.MouseUp += notifyIcon_MouseUp;
            }
        }

        private void InitializeContextMenu(int updatesCount, int subscriptionsCount)
        {
            this.notifyIconContextMenu = new ContextMenuStrip();

            // Items get Name keys so the Closed handlers can find them with RemoveByKey. For
            // counts 3 and 0 the menu is "Updates (3)", a separator, then the Close item.
            if (updatesCount != 0)
            {
                string menuItemUpdatesText = string.Format("Updates ({0})", updatesCount);
                var menuItemUpdates = new ToolStripMenuItem(menuItemUpdatesText);
                menuItemUpdates.Name = UpdatesMenuItemKey;
                menuItemUpdates.Click += this.menuItemUpdates_Click;
                this.notifyIconContextMenu.Items.Add(menuItemUpdates);
            }
            
            if (subscriptionsCount != 0)
            {
                string menuItemSubscriptionsText = string.Format("Subscriptions ({0})", subscriptionsCount);
                var menuItemSubscriptions = new ToolStripMenuItem(menuItemSubscriptionsText);
                menuItemSubscriptions.Name = SubscriptionsMenuItemKey;
                menuItemSubscriptions.Click += this.menuItemSubscriptions_Click;
                this.notifyIconContextMenu.Items.Add(menuItemSubscriptions);
            }

            // The separator and the Close item are added whatever the counts are.
            var toolStripSeparator = new ToolStripSeparator();
            this.notifyIconContextMenu.Items.Add(toolStripSeparator);

            string menuItemCloseKey = "exit";
            string menuItemCloseText = string.Format("Close {0}", ControlPanelNotifierName);
            var menuItemClose = new ToolStripMenuItem(menuItemCloseText);
            menuItemClose.Name = menuItemCloseKey;
            menuItemClose.Click += this.menuItemExit_Click;
            this.notifyIconContextMenu.Items.Add(menuItemClose);
        }

        private string GetBalloonTipText(int updatesCount, int subscriptionsCount)
        {
            var result = new StringBuilder();

            // AppendLine puts the subscription notice on its own line: counts 2 and 1 give
            // "Updates available (2)", a line break, then "Subscription(s) about to expire".
            // Counts 0 and 0 give an empty string.
            if (updatesCount != 0)
            {
                result.AppendLine(string.Format("Updates available ({0})", updatesCount));
            }

            if (subscriptionsCount != 0)
            {
                result.Append("Subscription(s) about to expire");
            }

            return result.ToString();
        }

        private void menuItemUpdates_Click(object sender, EventArgs e)
        {
            // Only Visibility is set: the window instances live as long as this icon and are
            // hidden rather than closed when dismissed.
            this.updatesWindow.Visibility = Visibility.Visible;
        }

        private void menuItemSubscriptions_Click(object sender, EventArgs e)
        {
            this.subscriptionsWindow.Visibility = Visibility.Visible;
        }

        private void notifyIconUpdates_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click is left alone so the NotifyIcon's own context menu handling takes it.
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            this.updatesWindow.Visibility = Visibility.Visible;
        }

        private void notifyIconSubscriptions_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            this.subscriptionsWindow.Visibility = Visibility.Visible;
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            if (this.updatesWindow != null)
            {
                // Setting Closing first makes the window's OnClosing let the close through instead
                // of cancelling it and hiding the window.
                this.updatesWindow.Closing = true;
                this.updatesWindow.Close();
            }

            if (this.subscriptionsWindow != null)
            {
                this.subscriptionsWindow.Closing = true;
                this.subscriptionsWindow.Close();
            }
        }

        private void notifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {

                // Calls NotifyIcon's non-public ShowContextMenu through reflection, so a
                // left-button release opens the same menu a right click does.
                MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
                mi.Invoke(this.notifyIcon, null);
            }
        }

        void RemindMeLaterClicked(object sender, EventArgs e)
        {
            // Both windows route their Remind me later events here, so a click in either one stops
            // and restarts the same shared timer.
            RemindMeTimer.Instance.Stop();
            RemindMeTimer.Instance.Start();
        }

        private void remindMeLaterTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Shows the balloon text set at startup again, then stops the timer so there is one
            // reminder per Remind me later click.
            this.notifyIcon.ShowBalloonTip(10);
            RemindMeTimer.Instance.Stop();
        }

        private void updatesWindow_Closed(object sender, EventArgs e)
        {
            // Closed is raised only when a window really closes, after its Closing flag was set,
            // not when it is merely hidden. The item therefore stays in the menu while the window
            // can still be reopened.
            if (this.notifyIconContextMenu.Items.ContainsKey(UpdatesMenuItemKey))
            {
                this.notifyIconContextMenu.Items.RemoveByKey(UpdatesMenuItemKey);
            }

        }

        private void subscriptionsWindow_Closed(object sender, EventArgs e)
        {
            if (this.notifyIconContextMenu.Items.ContainsKey(SubscriptionsMenuItemKey))
            {
                this.notifyIconContextMenu.Items.RemoveByKey(SubscriptionsMenuItemKey);
            }
        }
    }
}
