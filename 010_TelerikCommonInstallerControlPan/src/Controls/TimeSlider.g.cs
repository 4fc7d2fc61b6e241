namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Diagnostics;
    using System.Windows.Media.Animation;
    
    
    public class TimeSlider : System.Windows.Controls.Slider, System.Windows.Markup.IComponentConnector {
        private TextBlock textBlock1;
        private TextBlock textBlock2;
        private TextBlock textBlock3;
        
        private bool _contentLoaded;
        
        public TimeSlider() {
            this.InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            textBlock1 = Template.FindName("textBlock1", this) as TextBlock;
            textBlock2 = Template.FindName("textBlock2", this) as TextBlock;
            textBlock3 = Template.FindName("textBlock3", this) as TextBlock;

            if (textBlock1 == null || textBlock2 == null || textBlock3 == null)
            {
                throw new Exception("TextBlock not found");
            }

            SetActiveTextBlock();
        }

        private void OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetActiveTextBlock();
        }

        private void SetActiveTextBlock()
        {
            if (textBlock1 != null && textBlock2 != null && textBlock3 != null)
            {
                if (Value < Minimum + (Maximum - Minimum) / 3)
                {
                    textBlock1.Opacity = 1;
                    textBlock2.Opacity = 0.5;
                    textBlock3.Opacity = 0.5;
                }
                else if (Value >= Minimum + (Maximum - Minimum) / 3 && Value < Maximum - (Maximum - Minimum) / 3)
                {
                    textBlock1.Opacity = 0.5;
                    textBlock2.Opacity = 1;
                    textBlock3.Opacity = 0.5;
                }
                else
                {
                    textBlock1.Opacity = 0.5;
                    textBlock2.Opacity = 0.5;
                    textBlock3.Opacity = 1;
                }
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Telerik.CommonInstaller.ControlPanel.Styles2;component/controls/timeslider.xaml", System.UriKind.Relative);

#line 1 "..\..\Controls\TimeSlider.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

#line default
#line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:

#line 6 "..\..\Controls\TimeSlider.xaml"
                ((Telerik.CommonInstaller.ControlPanel.Styles2.Controls.TimeSlider)(target)).ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.OnValueChanged);

#line default
#line hidden
                return;
            }
            this._contentLoaded = true;
        }
    }
}
