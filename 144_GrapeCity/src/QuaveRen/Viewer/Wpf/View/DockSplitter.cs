/*
 * Provides a draggable bar that resizes the element placed just before it in its parent panel. Its
 * DockPanel.Dock side sets the orientation. Top and Bottom make it horizontal, show the HLine
 * template part and use Thickness as its height, while Left and Right make it vertical with
 * Thickness as its width. A left-button press captures the mouse, finds the preceding sibling and
 * records that sibling's actual size. Each later move adds the pointer delta to that size and
 * applies it within the sibling's min and max limits, and releasing the button ends the capture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [DesignTimeVisible(false)]
    [TemplatePart(Name = "HLine", Type = typeof(Line))]
    [TemplatePart(Name = "VLine", Type = typeof(Line))]
    public class DockSplitter : UserControl
    {
        private const string VLine = "VLine";
        private const string HLine = "HLine";
        private Line _vline;
        private Line _hline;

        /// <summary>
        /// The default is 4.0, and every change calls Relayout so the bar's width or height
        /// follows.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(
            "Thickness", typeof(double), typeof(DockSplitter), new PropertyMetadata(4.0, ThicknessChanged));

        /// <summary>
        /// This is the sibling being resized. Only UpdateTargetElement sets it, and it keeps its
        /// old value when no preceding sibling exists.
        /// </summary>
        private FrameworkElement _element;
        /// <summary>
        /// _height and _width hold the size built up during a drag, starting from the target's
        /// actual size at the press.
        /// </summary>
        private double _height;
        private double _width;
        private bool _isMouseCaptured;
        private Point _startDragPoint;

        static DockSplitter()
        {
            // Overriding the Dock metadata makes Left the default side, and any change of dock
            // resets the cursor and the layout.
            DockPanel.DockProperty.OverrideMetadata(typeof(DockSplitter), new FrameworkPropertyMetadata(Dock.Left,
                DockChanged));
        }

        private static void DockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var splitter = (DockSplitter) d;
            splitter.UpdateMouseCursor();
            splitter.Relayout();
        }

        public DockSplitter()
        {
            DefaultStyleKey = typeof(DockSplitter);
            // In the designer no Loaded handler is attached, so no target is looked up there.
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }
            Loaded += (sender, args) =>
            {
                DockPanelSplitterLoaded(sender, args);
                UpdateMouseCursor();
                Relayout();
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _vline = GetTemplateChild(VLine) as Line;
            _hline = GetTemplateChild(HLine) as Line;
            Relayout();
        }

        public double Thickness
        {
            get => (double) GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public bool IsHorizontal
        {
            get
            {
                var d = DockPanel.GetDock(this);
                return d == Dock.Top || d == Dock.Bottom;
            }
        }

        private void DockPanelSplitterLoaded(object sender, RoutedEventArgs e)
        {
            var parent = Parent as Panel;
            if (parent == null) { return; }
            UpdateTargetElement();
        }

        private static void ThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DockSplitter) d).Relayout();
        }

        private void Relayout()
        {
            // Both template parts must be found first. Before OnApplyTemplate, or with a template
            // lacking either line, nothing is changed.
            if (_vline == null || _hline == null) { return; }
            _vline.Visibility = IsHorizontal ? Visibility.Collapsed : Visibility.Visible;
            _hline.Visibility = IsHorizontal ? Visibility.Visible : Visibility.Collapsed;
            if (IsHorizontal)
            {
                Height = Thickness;
                // NaN means Auto, so the other dimension is left to the panel's layout.
                Width = double.NaN;
            }
            else
            {
                Width = Thickness;
                Height = double.NaN;
            }
        }

        private void UpdateTargetElement()
        {
            var parent = Parent as Panel;
            if (parent == null) { return; }
            var i = parent.Children.IndexOf(this);
            // Only a sibling at a lower index is taken, so a splitter that is the first child
            // finds no target.
            if (i > 0 && parent.Children.Count > 0) { _element = parent.Children[i - 1] as FrameworkElement; }
        }

        private void UpdateMouseCursor()
        {
            Cursor = IsHorizontal ? Cursors.SizeNS : Cursors.SizeWE;
        }

        private void SetTargetWidth(double newWidth)
        {
            // The size is clamped first. For example, 500 with MinWidth 100 and MaxWidth 300
            // becomes 300.
            newWidth = Math.Min(Math.Max(newWidth, _element.MinWidth), _element.MaxWidth);
            var parent = (Panel) Parent;
            var d = DockPanel.GetDock(this);
            // The cast requires TransformToVisual to return a MatrixTransform, whose OffsetX gives
            // the target's position in the parent.
            var matrix = (MatrixTransform) _element.TransformToVisual(parent);
            if (d == Dock.Left)
            {
                // With Left docking the width is capped so that the target and the splitter fit. A
                // parent 800 wide, offset 0 and thickness 4 allow a width of at most 796.
                if (newWidth > parent.ActualWidth - matrix.Matrix.OffsetX - Thickness)
                    newWidth = parent.ActualWidth - matrix.Matrix.OffsetX - Thickness;
            }

            _element.Width = newWidth;
        }

        private void SetTargetHeight(double newHeight)
        {
            newHeight = Math.Min(Math.Max(newHeight, _element.MinHeight), _element.MaxHeight);
            var parent = (Panel) Parent;
            var d = DockPanel.GetDock(this);
            var matrix = (MatrixTransform) _element.TransformToVisual(parent);
            // The same cap is applied vertically, and only with Top docking.
            if (d == Dock.Top)
            {
                if (newHeight > parent.ActualHeight - matrix.Matrix.OffsetY - Thickness)
                    newHeight = parent.ActualHeight - matrix.Matrix.OffsetY - Thickness;
            }

            _element.Height = newHeight;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsEnabled) { return; }
            if (!_isMouseCaptured)
            {
                // Positions are taken relative to the parent, so they stay comparable while the
                // splitter moves with the target's edge.
                _startDragPoint = e.GetPosition(Parent as UIElement);
                UpdateTargetElement();
                // Without a preceding sibling no capture starts, so later moves are ignored.
                if (_element != null)
                {
                    _width = _element.ActualWidth;
                    _height = _element.ActualHeight;
                    CaptureMouse();
                    _isMouseCaptured = true;
                }
            }

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_isMouseCaptured)
            {
                var p = e.GetPosition(Parent as UIElement);
                var delta = new Point(p.X - _startDragPoint.X, p.Y - _startDragPoint.Y);
                var d = DockPanel.GetDock(this);
                if (IsHorizontal)
                {
                    // With Bottom or Right docking the delta is negated. For example, dragging a
                    // bottom splitter 10 up gives delta.Y of -10, which then adds 10 to the
                    // height.
                    if (d == Dock.Bottom) { delta.Y = -delta.Y; }
                    // The running _height is not replaced by the clamped value, so it can drift
                    // past the limits while SetTargetHeight still clamps what is applied.
                    _height += delta.Y;
                    SetTargetHeight(_height);
                }
                else
                {
                    if (d == Dock.Right) { delta.X = -delta.X; }
                    _width += delta.X;
                    SetTargetWidth(_width);
                }

                // Either way the next delta is measured from the current pointer. For Left and
                // Top, start plus delta equals p, while for Right and Bottom the delta was
                // negated, so the position is read again.
                var bottomDock = d == Dock.Right || d == Dock.Bottom;
                _startDragPoint = bottomDock ? 
                    e.GetPosition(Parent as UIElement) : 
                    new Point(_startDragPoint.X + delta.X, _startDragPoint.Y + delta.Y);
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_isMouseCaptured)
            {
                // The mouse is released only if this splitter took the capture, and the flag is
                // cleared so later moves stop resizing.
                ReleaseMouseCapture();
                _isMouseCaptured = false;
            }

            base.OnMouseLeftButtonUp(e);
        }
    }
}
