/*
 * A window that lists available updates and, unless its closing flag is set, cancels every close
 * and hides instead, so the tray icon can reopen it. Launch sets the flag and closes the window
 * for real. Remind me later clears the flag, hides the window and then notifies listeners so they
 * can restart the reminder timer.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Telerik.CommonInstaller.ControlPanel.Notifier
{
    public partial class UpdatesWindow : Window
    {
        private bool closing;

        public UpdatesWindow()
        {
            this.InitializeComponent();
        }

        public event EventHandler<EventArgs> RemindMeLaterClicked;

        public bool Closing
        {
            get { return this.closing; }
            set { this.closing = value; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (this.closing)
            {
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void ButtonRemindMeLater_Click(object sender, RoutedEventArgs e)
        {
            // Cleared explicitly because the Exit path in the tray icon may already have set it to
            // true.
            this.closing = false;

            this.Close();
            OnRemindMeLaterClicked();
        }

        private void ButtonLaunchControlPanel_Click(object sender, RoutedEventArgs e)
        {
            this.closing = true;
            this.Close();
        }

        private void OnRemindMeLaterClicked()
        {
            var handler = this.RemindMeLaterClicked;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
