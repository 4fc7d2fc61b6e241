/*
 * A Button whose template holds a 3D mesh named projection, and the code keeps that mesh's four
 * corner vertices matched to the button's aspect ratio. OnApplyTemplate locates the mesh and
 * requires that it exists, and ResizeInnerObject rewrites its positions on each size change. A
 * dispatcher-timer handler makes the button visible on its second tick.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Windows.Media;

namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls
{
    /// <summary>
    /// Interaction logic for LogOutButton.xaml
    /// </summary>
    public partial class LogOutButton : Button
    {
        private MeshGeometry3D projectionGeometry;

        private ContentPresenter contentPreseter = new ContentPresenter();
        /// <summary>
        /// DispatcherTimer ticks on the UI thread, so the tick handler may set Visibility directly.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Counts ticks since construction and is never reset, so only the second tick changes
        /// visibility.
        /// </summary>
        int tickCount = 0;

        public LogOutButton() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the mesh positions with a rectangle in the z = 0 plane, ordered top-left,
        /// bottom-left, bottom-right, top-right. X spans -1 to 1 and Y spans plus and minus
        /// height/width, so a 200 by 50 button gives a reScale of 0.25 and corners at (±1, ±0.25).
        /// OnApplyTemplate must run first, since it sets projectionGeometry.
        /// </summary>
        private void ResizeInnerObject()
        {
            float positionZ = 0;
            float borderOffsetWidth = (float)(1 * (this.ActualWidth / this.ActualWidth));
            float borderOffsetHeight = (float)(1 * (this.ActualHeight / this.ActualHeight));

            if (this.ActualWidth > this.ActualHeight)
            {
                var reScale = (float)(this.ActualHeight / this.ActualWidth);
                this.projectionGeometry.Positions.Clear();

                this.projectionGeometry.Positions.Add(new Point3D(-borderOffsetWidth, borderOffsetHeight * reScale, positionZ));
                this.projectionGeometry.Positions.Add(new Point3D(-borderOffsetWidth, -(borderOffsetHeight * reScale), positionZ));
                this.projectionGeometry.Positions.Add(new Point3D(borderOffsetWidth, -(borderOffsetHeight * reScale), positionZ));
                this.projectionGeometry.Positions.Add(new Point3D(borderOffsetWidth, borderOffsetHeight * reScale, positionZ));
            }
            else
            {
                var reScale = (float)(this.ActualHeight / this.ActualWidth);
                this.projectionGeometry.Positions.Clear();

                this.projectionGeometry.Positions.Add(new Point3D(-borderOffsetWidth, borderOffsetHeight * reScale, positionZ));
                this.projectionGeometry.Positions.Add(new Point3D(-borderOffsetWidth, -(borderOffsetHeight * reScale), positionZ));
                this.projectionGeometry.Positions.Add(new Point3D(borderOffsetWidth, -(borderOffsetHeight * reScale), positionZ));
                this.projectionGeometry.Positions.Add(new Point3D(borderOffsetWidth, borderOffsetHeight * reScale, positionZ));
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Throwing here keeps ResizeInnerObject from running against a missing mesh.
            this.projectionGeometry = this.Template.FindName("projection", this) as MeshGeometry3D;

            if (this.projectionGeometry == null)
            {
                throw new InvalidOperationException("Projection not found");
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            tickCount++;
            if (tickCount == 2)
            {
                this.Visibility = Visibility.Visible;
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.ResizeInnerObject();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
