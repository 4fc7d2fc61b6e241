/*
 * A UserControl that shows and hides itself with a pair of storyboards, controlled through
 * ControlVisibility rather than Visibility. Setting ControlVisibility to Visible makes the control
 * visible at once and plays the opening animation. Any other value plays the reversed animation,
 * and the control collapses only when that animation finishes. The other dependency properties
 * hold commands, command parameters, button text and an inner template; nothing in this code reads
 * them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls
{
    /// <summary>
    /// Interaction logic for ModalDialog.xaml
    /// </summary>
    public partial class ModalDialog : UserControl
    {
        public static readonly DependencyProperty CloseButtonCommandProperty = DependencyProperty.Register("CloseButtonCommand", typeof (ICommand), typeof (ModalDialog));
        public static readonly DependencyProperty ActionButtonContentProperty = DependencyProperty.Register("ActionButtonContent", typeof (String), typeof (ModalDialog));
        public static readonly DependencyProperty InnerContentProperty = DependencyProperty.Register("InnerContent", typeof (DataTemplate), typeof (ModalDialog));
        public static readonly DependencyProperty ActionButtonCommandProperty = DependencyProperty.Register("ActionButtonCommand", typeof (ICommand), typeof (ModalDialog));
        public static readonly DependencyProperty CloseButtonCommandParameterProperty = DependencyProperty.Register("CloseButtonCommandParameter", typeof (Object), typeof (ModalDialog));
        public static readonly DependencyProperty ActionButtonCommandParameterProperty = DependencyProperty.Register("ActionButtonCommandParameter", typeof (Object), typeof (ModalDialog));
        /// <summary>
        /// Defaults to Collapsed. The change callback runs only when the value actually changes, so
        /// leaving the default plays no animation.
        /// </summary>
        public static readonly DependencyProperty ControlVisibilityProperty = DependencyProperty.Register("ControlVisibility", typeof (Visibility), typeof (ModalDialog), new PropertyMetadata(Visibility.Collapsed, OnControlVisibilityPropertyChanged));
        private Storyboard storyboard;
        private Storyboard storyboardReversed;

        public ModalDialog()
        {
            this.InitializeComponent();

            // Resources declared in the XAML are available only after InitializeComponent, and
            // FindResource throws if either key is missing.
            storyboard = (Storyboard)this.FindResource("ModalDialogAnimation");
            storyboardReversed = (Storyboard)this.FindResource("ModalDialogAnimationReversed");
            // Collapsing is deferred to the end of the reversed animation, so the closing
            // animation stays visible while it plays.
            storyboardReversed.Completed += OnModalAnimationReversedCompleted;
        }

        public ICommand CloseButtonCommand
        {
            get
            {
                return (ICommand)GetValue(CloseButtonCommandProperty);
            }
            set
            {
                SetValue(CloseButtonCommandProperty, value);
            }
        }

        public String ActionButtonContent
        {
            get
            {
                return (string)GetValue(ActionButtonContentProperty);
            }
            set
            {
                SetValue(ActionButtonContentProperty, value);
            }
        }

        public DataTemplate InnerContent
        {
            get
            {
                return (DataTemplate)GetValue(InnerContentProperty);
            }
            set
            {
                SetValue(InnerContentProperty, value);
            }
        }

        public ICommand ActionButtonCommand
        {
            get
            {
                return (ICommand)GetValue(ActionButtonCommandProperty);
            }
            set
            {
                SetValue(ActionButtonCommandProperty, value);
            }
        }

        public Object CloseButtonCommandParameter
        {
            get
            {
                return GetValue(CloseButtonCommandParameterProperty);
            }
            set
            {
                SetValue(CloseButtonCommandParameterProperty, value);
            }
        }

        public Object ActionButtonCommandParameter
        {
            get
            {
                return GetValue(ActionButtonCommandParameterProperty);
            }
            set
            {
                SetValue(ActionButtonCommandParameterProperty, value);
            }
        }

        public Visibility ControlVisibility
        {
            get
            {
                return (Visibility)GetValue(ControlVisibilityProperty);
            }
            set
            {
                SetValue(ControlVisibilityProperty, value);
            }
        }

        private static void OnControlVisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ModalDialog modalDialog = (ModalDialog)sender;
            if ((Visibility)args.NewValue == Visibility.Visible)
            {
                modalDialog.Visibility = Visibility.Visible;
                // Visibility is set before the storyboard begins, so the opening animation plays
                // on a visible control.
                modalDialog.storyboard.Begin(modalDialog);
            }
            else
            {
                // Visibility is left unchanged here; OnModalAnimationReversedCompleted collapses
                // it later. Hidden also takes this path and ends up Collapsed, not Hidden.
                modalDialog.storyboardReversed.Begin(modalDialog);
            }
        }

        private void OnModalAnimationReversedCompleted(Object sender, EventArgs args)
        {
            // Rechecked because the dialog may have been reopened while the closing animation ran,
            // and collapsing then would hide an open dialog.
            if (this.ControlVisibility != Visibility.Visible)
            {
                this.Visibility = Visibility.Collapsed;
            }
        }
    }
}
