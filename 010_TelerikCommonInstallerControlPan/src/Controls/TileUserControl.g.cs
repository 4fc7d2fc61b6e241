namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Diagnostics;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.Media3D;
    
    
    public class TileUserControl : System.Windows.Controls.Button, System.Windows.Markup.IComponentConnector {
        
        private System.Windows.Media.Media3D.AxisAngleRotation3D rotationX;
        
        private System.Windows.Media.Media3D.AxisAngleRotation3D rotationY;

        private System.Windows.Media.Media3D.MeshGeometry3D projectionGeometry;

        private System.Windows.Controls.Viewport3D viewport;
        
        internal Telerik.CommonInstaller.ControlPanel.Styles2.Controls.TileUserControl UserControl;
        
        private bool _contentLoaded;
        
        public static readonly System.Windows.DependencyProperty MaxRotationAngleXProperty = System.Windows.DependencyProperty.Register("MaxRotationAngleX", typeof(float), typeof(TileUserControl), new PropertyMetadata());
        public static readonly System.Windows.DependencyProperty MaxRotationAngleYProperty = System.Windows.DependencyProperty.Register("MaxRotationAngleY", typeof(float), typeof(TileUserControl), new PropertyMetadata());
        public static readonly System.Windows.DependencyProperty ObjectPaddingProperty = System.Windows.DependencyProperty.Register("Padding", typeof(float), typeof(TileUserControl), new PropertyMetadata());
        private static DependencyProperty ApproxRectSizeProperty = System.Windows.DependencyProperty.Register("ApproxRectSize", typeof(Size), typeof(TileUserControl), new PropertyMetadata());
        
        public TileUserControl() {
            this.InitializeComponent();
        }

        public float MaxRotationAngleX
        {
            get
            {
                return (float)GetValue(TileUserControl.MaxRotationAngleXProperty);
            }
            set
            {
                SetValue(TileUserControl.MaxRotationAngleXProperty, value);
            }
        }

        public float MaxRotationAngleY
        {
            get
            {
                return (float)GetValue(TileUserControl.MaxRotationAngleYProperty);
            }
            set
            {
                SetValue(TileUserControl.MaxRotationAngleYProperty, value);
            }
        }

        public float ObjectPadding
        {
            get
            {
                return (float)GetValue(TileUserControl.ObjectPaddingProperty);
            }
            set
            {
                SetValue(TileUserControl.ObjectPaddingProperty, value);
            }
        }

        private Size ApproxRectSize
        {
            get
            {
                return (Size)GetValue(ApproxRectSizeProperty);
            }
            set
            {
                SetValue(ApproxRectSizeProperty, value);
            }
        }

        private void OnUserControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResizeInnerObject();
            CalculateApproxRectSize();
        }

        /// <summary>
        /// Convert degree angle to radian
        /// </summary>
        /// <param name="degree">Angle in degree</param>
        /// <returns>Angle in radian</returns>
        static float ConvertDegreeToRadian(float degree)
        {
            var radian = (float)(Math.PI / 180) * degree;
            return (float)radian;
        }

        /// <summary>
        /// Calculates approximate rectangle size
        /// </summary>
        private void CalculateApproxRectSize()
        {
            var width = (float)(Math.Cos(ConvertDegreeToRadian(MaxRotationAngleY)) * (ActualWidth - ObjectPadding * 4));
            var height = (float)(Math.Cos(ConvertDegreeToRadian(MaxRotationAngleX)) * (ActualHeight - ObjectPadding * 4));

            ApproxRectSize = new Size(width, height);
        }

        /// <summary>
        /// Resizes inner object of UserControl
        /// </summary>
        private void ResizeInnerObject()
        {
            var innerObjectZCoord = 0;

            var sideWidth = (float)(1 * ((ActualWidth - 2 * ObjectPadding) / ActualWidth));
            var sideHeight = (float)(1 * ((ActualHeight - 2 * ObjectPadding) / ActualHeight));

            if (ActualWidth > ActualHeight)
            {
                var coeff = (float)(ActualHeight / ActualWidth);

                projectionGeometry.Positions.Clear();
                projectionGeometry.Positions.Add(new Point3D(-sideWidth, sideHeight * coeff, innerObjectZCoord));
                projectionGeometry.Positions.Add(new Point3D(-sideWidth, -(sideHeight * coeff), innerObjectZCoord));
                projectionGeometry.Positions.Add(new Point3D(sideWidth, -(sideHeight * coeff), innerObjectZCoord));
                projectionGeometry.Positions.Add(new Point3D(sideWidth, sideHeight * coeff, innerObjectZCoord));
            }
            else
            {
                var coeff = (float)(ActualHeight / ActualWidth);

                projectionGeometry.Positions.Clear();
                projectionGeometry.Positions.Add(new Point3D(-sideWidth, sideHeight * coeff, innerObjectZCoord));
                projectionGeometry.Positions.Add(new Point3D(-sideWidth, -(sideHeight * coeff), innerObjectZCoord));
                projectionGeometry.Positions.Add(new Point3D(sideWidth, -(sideHeight * coeff), innerObjectZCoord));
                projectionGeometry.Positions.Add(new Point3D(sideWidth, sideHeight * coeff, innerObjectZCoord));
            }
        }

        /// <summary>
        /// Rotates User Control on mouse outside
        /// </summary>
        private void RotateOnMouseOutside()
        {
            var rectXCoord = (float)(ActualWidth - ApproxRectSize.Width) / 2;
            var rectYCoord = (float)(ActualHeight - ApproxRectSize.Height) / 2;

            var mouseXCoord = (float)Mouse.GetPosition(this).X;
            var mouseYCoord = (float)Mouse.GetPosition(this).Y;

            var rotationStepX = rectYCoord / MaxRotationAngleX;
            var rotationStepY = rectXCoord / MaxRotationAngleY;

            if (mouseXCoord < rectXCoord)
            {
                var offset = mouseXCoord;
                rotationY.Angle = -(offset / rotationStepY);

                var rotationChange = CalculateRotationAngleOnMouseOver((float)ActualHeight, mouseYCoord, (float)((ApproxRectSize.Height / 2) / MaxRotationAngleX));
                rotationX.Angle = offset * (rotationChange / rectXCoord);
            }
            else if (mouseXCoord > rectXCoord + ApproxRectSize.Width)
            {
                var offset = (float)ActualWidth - mouseXCoord;
                rotationY.Angle = offset / rotationStepY;

                var rotationChange = CalculateRotationAngleOnMouseOver((float)ActualHeight, mouseYCoord, (float)((ApproxRectSize.Height / 2) / MaxRotationAngleX));
                rotationX.Angle = offset * (rotationChange / rectXCoord);
            }

            if (mouseYCoord < rectYCoord)
            {
                var offset = mouseYCoord;
                rotationX.Angle = -(offset / rotationStepX);

                var rotationChange = CalculateRotationAngleOnMouseOver((float)ActualWidth, mouseXCoord, (float)((ApproxRectSize.Width / 2) / MaxRotationAngleY));
                rotationY.Angle = offset * (rotationChange / rectYCoord);
            }
            else if (mouseYCoord > rectYCoord + ApproxRectSize.Height)
            {
                var offset = (float)ActualHeight - mouseYCoord;
                rotationX.Angle = offset / rotationStepX;

                var rotationChange = CalculateRotationAngleOnMouseOver((float)ActualWidth, mouseXCoord, (float)((ApproxRectSize.Width / 2) / MaxRotationAngleY));
                rotationY.Angle = offset * (rotationChange / rectYCoord);
            }
        }

        /// <summary>
        /// Rotates User Control on mouse over
        /// </summary>
        private void RotateOnMouseOver()
        {
            var rotationStepX = (float)((ApproxRectSize.Height / 2) / MaxRotationAngleX);
            var rotationStepY = (float)((ApproxRectSize.Width / 2) / MaxRotationAngleY);

            var mouseXCoord = (float)Mouse.GetPosition(this).X;
            var mouseYCoord = (float)Mouse.GetPosition(this).Y;

            rotationX.Angle = CalculateRotationAngleOnMouseOver((float)ActualHeight, mouseYCoord, rotationStepX);
            rotationY.Angle = CalculateRotationAngleOnMouseOver((float)ActualWidth, mouseXCoord, rotationStepY);
        }

        /// <summary>
        /// Calculates angle between X coordinates (Or Y)
        /// </summary>
        private static float CalculateRotationAngleOnMouseOver(float length, float coord, float rotationStep)
        {
            var middleCoordLength = length / 2;
            var offsetFromMiddleCoord = Math.Abs(middleCoordLength - coord);
            var changeInRotation = offsetFromMiddleCoord / rotationStep;
            var resultRotation = coord < middleCoordLength ? -1 * changeInRotation : changeInRotation;

            return resultRotation;
        }

        /// <summary>
        /// Checks if mouse is over UserControl
        /// </summary>
        /// <returns>True if mouse is over UserControl else false</returns>
        private bool IsMouseOverObject()
        {
            var mouseXCoord = (float)Mouse.GetPosition(this).X;
            var mouseYCoord = (float)Mouse.GetPosition(this).Y;

            var rectXCoord = (float)((ActualWidth - ApproxRectSize.Width) / 2);
            var rectYCoord = (float)((ActualHeight - ApproxRectSize.Height) / 2);

            if (mouseXCoord >= rectXCoord && mouseXCoord <= rectXCoord + ApproxRectSize.Width
                && mouseYCoord >= rectYCoord && mouseYCoord <= rectYCoord + ApproxRectSize.Height)
            {
                return true;
            }

            return false;
        }

        private void OnMouseMoved(object sender, MouseEventArgs e)
        {
            if (IsMouseOverObject())
            {
                RotateOnMouseOver();
            }
            else
            {
                RotateOnMouseOutside();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            rotationX = this.Template.FindName("RotationX", this) as AxisAngleRotation3D;
            rotationY = this.Template.FindName("RotationY", this) as AxisAngleRotation3D;

            if (rotationX == null || rotationY == null)
            {
                throw new InvalidOperationException("Rotation not found");
            }

            projectionGeometry = this.Template.FindName("projection", this) as MeshGeometry3D;

            if (projectionGeometry == null)
            {
                throw new InvalidOperationException("Projection not found");
            }

            viewport = this.Template.FindName("viewport", this) as Viewport3D;

            if (viewport == null)
            {
                throw new InvalidOperationException("ViewportNotFound");
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            rotationX.Angle = 0;
            rotationY.Angle = 0;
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
            System.Uri resourceLocater = new System.Uri("/Telerik.CommonInstaller.ControlPanel.Styles2;component/controls/tileusercontrol." +
                    "xaml", System.UriKind.Relative);

#line 1 "..\..\Controls\TileUserControl.xaml"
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

#line 5 "..\..\Controls\TileUserControl.xaml"
                ((Telerik.CommonInstaller.ControlPanel.Styles2.Controls.TileUserControl)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.OnUserControlSizeChanged);

#line default
#line hidden

#line 5 "..\..\Controls\TileUserControl.xaml"
                ((Telerik.CommonInstaller.ControlPanel.Styles2.Controls.TileUserControl)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.OnMouseLeave);

#line default
#line hidden

#line 5 "..\..\Controls\TileUserControl.xaml"
                ((Telerik.CommonInstaller.ControlPanel.Styles2.Controls.TileUserControl)(target)).MouseMove += new System.Windows.Input.MouseEventHandler(this.OnMouseMoved);

#line default
#line hidden
                this.UserControl = ((Telerik.CommonInstaller.ControlPanel.Styles2.Controls.TileUserControl)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
