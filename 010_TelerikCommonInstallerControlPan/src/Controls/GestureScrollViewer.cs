/*
 * Adds drag scrolling with inertia to a ScrollViewer, driven by the pointer's vertical position. A
 * mouse press inside the control but off its vertical scrollbar starts a timer. Each tick runs on
 * the UI thread, compares the pointer's Y with the value stored on the previous tick, and moves
 * the vertical offset by that difference while the left button stays pressed. After the button is
 * released or the pointer leaves, the last speed decays by ten percent per tick until a step is
 * negligible, and then the timer stops. Separately, the template's scrollbars feed MaxOffset and
 * HorizontalValue, which expose scrollbar state as dependency properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Timers;
using Telerik.CommonInstaller.ControlPanel.Styles.Controls.AnimationScrollViewerOffset;

namespace Telerik.CommonInstaller.ControlPanel.Styles2.Controls
{
    /// <summary>
    /// Interaction logic for GestureScrollViewer.xaml
    /// </summary>
    public partial class GestureScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Backs the IsMouseDown wrapper below. Only the mouse-up override writes it, and it always
        /// sets false.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(GestureScrollViewer), new PropertyMetadata(false));
        public static readonly DependencyProperty IsScrollingProperty = DependencyProperty.Register("IsScrolling", typeof(bool), typeof(GestureScrollViewer), new PropertyMetadata(false));
        /// <summary>
        /// Mirrors the vertical scrollbar's Maximum. It is refreshed on grid resize and when the
        /// horizontal scrollbar loads or changes value.
        /// </summary>
        public static readonly DependencyProperty MaxOffsetProperty = DependencyProperty.Register("MaxOffset", typeof(Double), typeof(GestureScrollViewer), new PropertyMetadata((Double)0));
        /// <summary>
        /// Horizontal scroll position as a fraction of the horizontal scrollbar's Maximum; see
        /// UpdateHorizontalValue for how it is derived.
        /// </summary>
        public static readonly DependencyProperty HorizontalValueProperty = DependencyProperty.Register("HorizontalValue", typeof(Double), typeof(GestureScrollViewer), new PropertyMetadata((Double)0));
        private static readonly DependencyProperty PreviousMousePositionXProperty = DependencyProperty.Register("PreviousMousePositionX", typeof(float), typeof(GestureScrollViewer));
        /// <summary>
        /// The Y value is the baseline each timer tick measures pointer movement against. It is set
        /// on press and again at the end of every tick.
        /// </summary>
        private static readonly DependencyProperty PreviousMousePositionYProperty = DependencyProperty.Register("PreviousMousePositionY", typeof(float), typeof(GestureScrollViewer));
        private ScrollContentPresenter contentPresenter;

        private Grid mainGrid;
        private ScrollBar horizontalScrollBar;
        private ScrollBar verticalScrollBar;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, which is
        /// why the handler dispatches its work.
        /// </summary>
        private Timer dragTimer = new Timer();

        /// <summary>
        /// Last measured or decaying vertical pointer speed. It is positive when the pointer moves
        /// down, and zero means no drag or fling is in progress.
        /// </summary>
        private float curDragSpeedInPxPerMilliSec = 0;

        public GestureScrollViewer()
        {
            this.InitializeComponent();

            this.dragTimer.Elapsed += new ElapsedEventHandler(this.OnDragTimerElapsed);
        }

        public bool IsMouseDown
        {
            get
            {
                return (bool)this.GetValue(IsDraggingProperty);
            }
            set
            {
                this.SetValue(IsDraggingProperty, value);
            }
        }

        public bool IsScrolling
        {
            get
            {
                return (bool)this.GetValue(IsScrollingProperty);
            }
            set
            {
                this.SetValue(IsScrollingProperty, value);
            }
        }

        public Double MaxOffset
        {
            get
            {
                return (Double)this.GetValue(MaxOffsetProperty);
            }
            set
            {
                this.SetValue(MaxOffsetProperty, value);
            }
        }

        public Double HorizontalValue
        {
            get
            {
                return (Double)this.GetValue(HorizontalValueProperty);
            }
            set
            {
                this.SetValue(HorizontalValueProperty, value);
            }
        }

        private float PreviousMousePositionX
        {
            get
            {
                return (float)this.GetValue(PreviousMousePositionXProperty);
            }
            set
            {
                this.SetValue(PreviousMousePositionXProperty, value);
            }
        }

        private float PreviousMousePositionY
        {
            get
            {
                return (float)this.GetValue(PreviousMousePositionYProperty);
            }
            set
            {
                this.SetValue(PreviousMousePositionYProperty, value);
            }
        }

        /// <summary>
        /// Runs once per timer tick. The work is queued onto the dispatcher because Mouse,
        /// dependency properties and the scroll offset may only be touched from the UI thread.
        /// </summary>
        private void OnDragTimerElapsed(object sender, EventArgs e)
        {
            Action action = () =>
            {
                float mousePositionAfter = (float)Mouse.GetPosition(this).Y;
                // A tick counts as dragging only while the left button is down, the pointer is
                // inside this control and there is vertical content to scroll, meaning the
                // scrollbar Maximum is nonzero.
                bool isDraggingDown = Mouse.LeftButton == MouseButtonState.Pressed && this.IsMouseWithinUIControlBounds(this) && this.verticalScrollBar.Maximum != 0;
                if (isDraggingDown)
                {
                    this.curDragSpeedInPxPerMilliSec = GestureScrollViewer.CalculateCurrentDragSpeedInPixPerMilliSec(this.PreviousMousePositionY, mousePositionAfter, (float)this.dragTimer.Interval);
                    // Speed times interval gives back the pointer delta. From Y 100 to 110 with
                    // Interval 1, speed is 10 and preOffset is 10, so the offset drops by 10 and
                    // the content follows the pointer.
                    var preOffset = curDragSpeedInPxPerMilliSec * (float)this.dragTimer.Interval;

                    ScrollViewerUtilities.SetVerticalOffset(this, VerticalOffset - preOffset);

                    // Content is disabled only when the pointer actually moved, so a press without
                    // movement still reaches child controls as a click. The Content must be a
                    // UIElement or the cast throws.
                    if (preOffset != 0)
                    {
                        ((UIElement)contentPresenter.Content).IsEnabled = false;
                        if (!this.IsScrolling)
                        {
                            this.IsScrolling = true;
                        }
                    }

                }
                else
                {
                    if (this.curDragSpeedInPxPerMilliSec != 0)
                    {
                        // Each inertia tick keeps 90 percent of the speed. Starting at 10 px/ms
                        // with Interval 1, the steps are 9, 8.1 and so on, and they fall below 0.1
                        // on the 44th tick.
                        this.curDragSpeedInPxPerMilliSec = this.curDragSpeedInPxPerMilliSec * 0.9f;
                        var preOffset = curDragSpeedInPxPerMilliSec * (float)this.dragTimer.Interval;
                        ScrollViewerUtilities.SetVerticalOffset(this, VerticalOffset - preOffset);

                        // A step under 0.1 px in either direction ends the fling. Speed resets to
                        // zero so the next drag starts fresh.
                        if (preOffset < 0.1 && preOffset > -0.1)
                        {
                            this.curDragSpeedInPxPerMilliSec = 0;
                            this.IsScrolling = false;
                            this.dragTimer.Stop();
                        }
                    }
                    else
                    {
                        // No drag and no residual speed, for example after a click without
                        // movement, so ticking stops.
                        this.dragTimer.Stop();
                        this.IsScrolling = false;
                    }

                    // Re-enables the content once dragging ends, so clicks work again after a
                    // fling.
                    if (!((UIElement)contentPresenter.Content).IsEnabled)
                    {
                        ((UIElement)contentPresenter.Content).IsEnabled = true;
                    }
                }

                // Stored on every tick, dragging or not, so the next drag measurement starts from
                // the latest position.
                this.PreviousMousePositionY = mousePositionAfter;
            };          

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }

        /// <summary>
        /// Pixels per millisecond, measured against the nominal interval rather than the real time
        /// between ticks. The result is negative when the pointer moves up.
        /// </summary>
        private static float CalculateCurrentDragSpeedInPixPerMilliSec(float locationA, float locationB, float interval)
        {
            float speed = (locationB - locationA) / interval;
            return speed;
        }

        /// <summary>
        /// The template must contain parts named Grid, PART_ScrollContentPresenter,
        /// PART_HorizontalScrollBar and PART_VerticalScrollBar. If Grid or the horizontal scrollbar
        /// is missing, the cast yields null and the subscription below throws. The other two parts
        /// are dereferenced later by the tick and by the bounds checks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.mainGrid = (this.Template.FindName("Grid", this) as Grid);
            this.mainGrid.SizeChanged += OnSizeChanged;

            this.contentPresenter = (this.Template.FindName("PART_ScrollContentPresenter", this) as ScrollContentPresenter);

            this.horizontalScrollBar = (this.Template.FindName("PART_HorizontalScrollBar", this) as ScrollBar);

            this.verticalScrollBar = (this.Template.FindName("PART_VerticalScrollBar", this) as ScrollBar);

            this.horizontalScrollBar.ValueChanged += OnHorizontalScrollBarValueChanged;
            this.horizontalScrollBar.Loaded += new RoutedEventHandler(OnHorizontalScrollBarLoaded);
        }
        
        /// <summary>
        /// Each press records the baseline Y and starts the timer only when the pointer is inside
        /// this control but off the vertical scrollbar, so native scrollbar dragging is left alone.
        /// A press elsewhere stops any running fling. A press inside during a fling switches to
        /// measuring, so a still pointer brings the speed to zero.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            this.PreviousMousePositionY = (float)Mouse.GetPosition(this).Y;
            // Interval is in milliseconds, and the tick's speed calculation divides by this same
            // value.
            this.dragTimer.Interval = 1;

            if (!this.IsMouseWithinUIControlBounds(this.verticalScrollBar) && this.IsMouseWithinUIControlBounds(this))
            {
                this.dragTimer.Start();
            }
            else
            {
                this.dragTimer.Stop();
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            this.IsMouseDown = false;
        }

        private void OnHorizontalScrollBarLoaded(object sender, RoutedEventArgs args)
        {
            this.UpdateMaxOffset();
            this.UpdateHorizontalValue();
        }

        private void OnHorizontalScrollBarValueChanged(object sender, RoutedEventArgs args)
        {
            this.UpdateMaxOffset();
            this.UpdateHorizontalValue();
        }

        private void UpdateHorizontalValue()
        {
            // Gives the fraction of travel; for example, Value 50 of Maximum 200 gives 0.25. A
            // zero Maximum would divide by zero, so it, like a zero Value, gives 0.
            if (this.horizontalScrollBar.Value != 0 && this.horizontalScrollBar.Maximum != 0)
            {
                this.HorizontalValue = this.horizontalScrollBar.Value / this.horizontalScrollBar.Maximum;
            }
            else
            {
                this.HorizontalValue = 0;
            }
        }

        private void UpdateMaxOffset()
        {
            this.MaxOffset = this.verticalScrollBar.Maximum;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateHorizontalValue();
            UpdateMaxOffset();
        }

        /// <summary>
        /// Hit test in this control's coordinates. The given control's top-left corner is mapped
        /// into this control's space, and the pointer must lie strictly inside its ActualWidth by
        /// ActualHeight box, so the exact edge counts as outside.
        /// </summary>
        private bool IsMouseWithinUIControlBounds(Control control)
        {
            double wpfX = Mouse.GetPosition(this).X;
            double wpfY = Mouse.GetPosition(this).Y;

            var offset = control.TransformToAncestor(this).Transform(new Point(0, 0));

            if (wpfX > offset.X && wpfX < offset.X + control.ActualWidth
                && wpfY > offset.Y && wpfY < offset.Y + control.ActualHeight)
            {
                return true;
            }

            return false;
        }
    }
}
