using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Input;
using C1.Util.Licensing;
using System.ComponentModel;

namespace C1.WPF.SpreadSheet
{

    /// <summary>
    /// A layout panel which allows you to vertically position
    /// items in a infinite glass looking effect when mouseing over it
    /// </summary>
    [LicenseProviderAttribute()]
    public class C1HyperPanel : Panel
    {
        /// <summary>
        /// The orientation dependency property
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
        "Orientation",
        typeof(System.Windows.Controls.Orientation),
        typeof(C1HyperPanel),
        new PropertyMetadata(Orientation.Vertical, OnOrientationPropertyChanged));

        /// <summary>
        /// The distribution dependency property
        /// </summary>
        public static readonly DependencyProperty DistributionProperty = DependencyProperty.Register(
        "Distribution",
        typeof(double),
        typeof(C1HyperPanel),
        new PropertyMetadata(0.5d, OnDistributionPropertyChanged));

        /// <summary>
        /// The applyopacity dependency property
        /// </summary>
        public static readonly DependencyProperty ApplyOpacityProperty = DependencyProperty.Register(
        "ApplyOpacity",
        typeof(bool),
        typeof(C1HyperPanel),
        new PropertyMetadata(true, OnApplyOpacityPropertyChanged));

        /// <summary>
        /// The center dependency property
        /// </summary>
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register(
        "Center",
        typeof(double),
        typeof(C1HyperPanel),
        new PropertyMetadata(0.5d, OnCenterPropertyChanged));

        /// <summary>
        /// The MinElementScale dependency property
        /// </summary>
        public static readonly DependencyProperty MinElementScaleProperty = DependencyProperty.Register(
        "MinElementScale",
        typeof(double),
        typeof(C1HyperPanel),
        new PropertyMetadata(0d, OnMinElementScalePropertyChanged));

        /// <summary>
        /// The HorizontalContentAlignment dependency property
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
        "HorizontalContentAlignment",
        typeof(HorizontalAlignment),
        typeof(C1HyperPanel),
        new PropertyMetadata(HorizontalAlignment.Center, OnHorizontalContentAlignmentPropertyChanged));

        /// <summary>
        /// The VerticalContentAlignment dependency property
        /// </summary>
        public static readonly DependencyProperty VerticalContentAlignmentProperty = DependencyProperty.Register(
        "VerticalContentAlignment",
        typeof(VerticalAlignment),
        typeof(C1HyperPanel),
        new PropertyMetadata(VerticalAlignment.Center, OnVerticalContentAlignmentPropertyChanged));

        // Helper variables used during layout
        double _scaledChildSize;
        /// <summary>
        /// Measure sets these totals and Arrange reads them for alignment offsets, so Arrange
        /// depends on the last Measure pass.
        /// </summary>
        double _totalWidth;
        double _totalHeight;
        /// <summary>
        /// Offsets from the last arrange; the mouse handler subtracts them so Center is measured
        /// from where the first child begins.
        /// </summary>
        double _offsetX;
        double _offsetY;

        /// <summary>
        /// C1HyperPanel constructor sets default values
        /// </summary>
        public C1HyperPanel()
        {
            SetCustomDefaultValues();
        }

        /// <summary>
        /// Set some default values specific to this component
        /// </summary>
        private void SetCustomDefaultValues()
        {
            // Licensing runs before any layout or input wiring on every new panel.
            LicenseHelper.License(typeof(C1HyperPanel), this);
            this.SnapsToDevicePixels = false;
            this.MouseMove += new MouseEventHandler(C1HyperPanel_MouseMove);
            // A transparent brush makes the empty space between items hit-testable, so MouseMove
            // still fires there; a null background would leave gaps.
            this.Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Orientation dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (Orientation)e.OldValue;
            var newValue = (Orientation)e.NewValue;

            // Only a real change forces a new measure, because orientation decides which axis the
            // children are stacked along.
            if (newValue != oldValue)
            {
                control.InvalidateMeasure();
            }
        }
        /// <summary>
        /// Distribution dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnDistributionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (double)e.OldValue;
            control.OnDistributionChanged(oldValue);
        }

        /// <summary>
        /// ApplyOpacity dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnApplyOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (bool)e.OldValue;
            control.OnApplyOpacityChanged(oldValue);
        }

        /// <summary>
        /// Center dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnCenterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (double)e.OldValue;
            control.OnCenterChanged(oldValue);
        }

        /// <summary>
        /// MinElementScale dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnMinElementScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (double)e.OldValue;
            control.OnMinElementScaleChanged(oldValue);
        }

        /// <summary>
        /// HorizontalContentAlignment dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnHorizontalContentAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (HorizontalAlignment)e.OldValue;
            var newValue = (HorizontalAlignment)e.NewValue;
            if (newValue != oldValue)
            {
                control.InvalidateMeasure();
            }
        }

        /// <summary>
        /// VerticalContentAlignment dependency property changed function
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static private void OnVerticalContentAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as C1HyperPanel;
            Debug.Assert(control != null);	// should always work
            var oldValue = (VerticalAlignment)e.OldValue;
            var newValue = (VerticalAlignment)e.NewValue;
            if (newValue != oldValue)
            {
                control.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Distribution changed function, makes sure value gets betweeen 0.1 and 1
        /// </summary>
        /// <param name="oldValue"></param>
        private void OnDistributionChanged(double oldValue)
        {
            // Clamped to [0.1, 1]. The value feeds the divisor 2 * Distribution * Distribution, so
            // the floor keeps that divisor at 0.02 or more. Setting the clamped value triggers
            // this handler again, and it then settles because the value is already in range.
            var mDistribution = Math.Max(0.1, Math.Min(1, Distribution));
            if (mDistribution != Distribution)
            {
                Distribution = mDistribution;
            }
            InvalidateMeasure();
        }

        /// <summary>
        /// Center changed function, makes sure the value gets between 0 and 1
        /// </summary>
        /// <param name="oldValue"></param>
        private void OnCenterChanged(double oldValue)
        {
            // Center is a fraction of the stacked length. The mouse handler can give values
            // outside [0, 1] when the pointer is past the ends, so they are pinned to the nearest
            // end here.
            var mCenter = Math.Max(0, Math.Min(1, Center));
            if (mCenter != Center)
            {
                Center = mCenter;
            }
            InvalidateMeasure();
        }

        /// <summary>
        /// MinElementScale changed function, makes sure the value gets between 0 and 1
        /// </summary>
        /// <param name="oldValue"></param>
        private void OnMinElementScaleChanged(double oldValue)
        {
            // Kept in [0, 1] because it is the lower bound for each Gaussian factor, and those
            // factors never go above 1.
            var mMinElementScale = Math.Max(0, Math.Min(1, MinElementScale));
            if (mMinElementScale != MinElementScale)
            {
                MinElementScale = mMinElementScale;
            }
            InvalidateMeasure();
        }

        /// <summary>
        /// ApplyOpacity changed function, when false it will reset the element back to 100% opacity
        /// </summary>
        /// <param name="oldValue"></param>
        private void OnApplyOpacityChanged(bool oldValue)
        {
            // Turning opacity back on only needs a new measure, since UpdateTransforms rewrites
            // opacity during that pass. Turning it off has to reset the children directly, because
            // layout never touches opacity when the flag is off.
            if (ApplyOpacity)
            {
                InvalidateMeasure();
            }
            else
            {
                foreach (UIElement child in Children)
                {
                    child.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// HorizontalContentAlignment changed function
        /// </summary>
        /// <param name="oldValue"></param>
        private void OnHorizontalContentAlignmentChanged(HorizontalAlignment oldValue)
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// VerticalContentAlignment changed function
        /// </summary>
        /// <param name="oldValue"></param>
        private void OnVerticalContentAlignmentChanged(VerticalAlignment oldValue)
        {
            InvalidateMeasure();
        }

        /// <summary>
        /// Measure override of the hypermenu
        /// </summary>
        /// <param name="availableSize">The size this panel should try to fit, this will be ignored in the hypermenu since it needs to grow infinitely</param>
        /// <returns>The calculated size based on the dynamic scale</returns>
        protected override System.Windows.Size MeasureOverride(Size availableSize)
        {
            // Transforms must be updated before the totals are summed, because GetScaledSize reads
            // the ScaleTransform that this call just wrote.
            UpdateTransforms(availableSize);

            _totalWidth = 0;
            _totalHeight = 0;

            Size scaledSize;

            foreach (UIElement child in Children)
            {
                if (child != null)
                {
                    if (child.Visibility == Visibility.Visible)
                    {
                        // Children are measured at the full available size, so stacking uses
                        // scaled sizes while the cross axis uses the unscaled desired size.
                        child.Measure(availableSize);
                        scaledSize = GetScaledSize(child);
                        if (Orientation == Orientation.Horizontal)
                        {
                            _totalWidth += scaledSize.Width;
                            _totalHeight = Math.Max(child.DesiredSize.Height, _totalHeight);
                        }
                        else
                        {
                            _totalHeight += scaledSize.Height;
                            _totalWidth = Math.Max(child.DesiredSize.Width, _totalWidth);
                        }
                    }
                }
            }
            // Total length along the stacking axis; it is the denominator that maps mouse position
            // to Center.
            _scaledChildSize = Orientation == Orientation.Horizontal ? _totalWidth : _totalHeight;
            return new Size(_totalWidth, _totalHeight);
        }


        /// <summary>
        /// Arrange the items to their according positions
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override System.Windows.Size ArrangeOverride(Size finalSize)
        {
            switch (HorizontalContentAlignment)
            {
                case HorizontalAlignment.Center:
                case HorizontalAlignment.Stretch:
                    // Stretch is treated like Center. A negative offset is possible when the
                    // content is larger than finalSize.
                    _offsetX = (finalSize.Width - _totalWidth) / 2;
                    break;
                case HorizontalAlignment.Right:
                    _offsetX = finalSize.Width - _totalWidth;
                    break;
                case HorizontalAlignment.Left:
                    _offsetX = 0;
                    break;
            }

            switch (VerticalContentAlignment)
            {
                case VerticalAlignment.Center:
                case VerticalAlignment.Stretch:
                    _offsetY = (finalSize.Height - _totalHeight) / 2;
                    break;
                case VerticalAlignment.Bottom:
                    _offsetY = finalSize.Height - _totalHeight;
                    break;
                case VerticalAlignment.Top:
                    _offsetY = 0;
                    break;
            }

            // Width and height here are placeholders; each child later gets its own desired size.
            Rect childLocation = new Rect(_offsetX, _offsetY, finalSize.Width, finalSize.Height);
            Rect arrangeRectangle = childLocation;

            Size scaledSize;
            foreach (UIElement child in Children)
            {
                if (child != null)
                {
                    if (child.Visibility == Visibility.Visible)
                    {
                        scaledSize = GetScaledSize(child);
                        if (Orientation == Orientation.Horizontal)
                        {
                            arrangeRectangle.Y = childLocation.Y;
                            switch (VerticalContentAlignment)
                            {
                                case VerticalAlignment.Bottom:
                                    // Each child is arranged at full desired size and the render
                                    // transform shrinks it. The offset moves the slot so the
                                    // shrunken visual lines up on the chosen edge or centre.
                                    arrangeRectangle.Y += child.DesiredSize.Height - scaledSize.Height;
                                    break;
                                case VerticalAlignment.Center:
                                case VerticalAlignment.Stretch:
                                    arrangeRectangle.Y += (child.DesiredSize.Height - scaledSize.Height) / 2;
                                    break;
                            }


                            arrangeRectangle.Width = child.DesiredSize.Width;
                            arrangeRectangle.Height = child.DesiredSize.Height;
                            child.Arrange(arrangeRectangle);
                            // The next child starts after the scaled width, not the desired width,
                            // which makes neighbours pack tightly after scaling.
                            arrangeRectangle.X += scaledSize.Width;
                        }
                        else
                        {

                            arrangeRectangle.X = childLocation.X;
                            switch (HorizontalContentAlignment)
                            {
                                case HorizontalAlignment.Right:
                                    arrangeRectangle.X += child.DesiredSize.Width - scaledSize.Width;
                                    break;
                                case HorizontalAlignment.Center:
                                case HorizontalAlignment.Stretch:
                                    arrangeRectangle.X += (child.DesiredSize.Width - scaledSize.Width) / 2;
                                    break;
                            }

                            arrangeRectangle.Height = child.DesiredSize.Height;
                            arrangeRectangle.Width = child.DesiredSize.Width;
                            child.Arrange(arrangeRectangle);
                            arrangeRectangle.Y += scaledSize.Height;
                        }
                    }
                }
            }
            return finalSize;
        }

        /// <summary>
        /// Handle mouse move to scroll the center
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void C1HyperPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Before any measure, or with no visible children, the length is zero and the division
            // below would give NaN or infinity.
            if (_scaledChildSize == 0)
            {
                return;
            }
            Point mouseLocation = e.GetPosition(this);
            // Example: with a 200-pixel total length, an offset of 10 and the mouse at 110, Center
            // becomes 0.5. Assigning Center re-enters OnCenterChanged, which clamps the value and
            // invalidates measure.
            Center = Orientation == Orientation.Horizontal ? (mouseLocation.X - _offsetX) / _scaledChildSize : (mouseLocation.Y - _offsetY) / _scaledChildSize;
        }

        /// <summary>
        /// Update dynamic scaling transforms based on which element is in the center
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        private void UpdateTransforms(Size availableSize)
        {
            // count visible children, get total size
            var count = 0;
            double totalSize = 0;

            var isHorizontal = Orientation == Orientation.Horizontal;
            for (var index = 0; index < Children.Count; index++)
            {
                var child = Children[index];
                if (child != null)
                {
                    if (child.Visibility == Visibility.Visible)
                    {
                        // This measure is repeated in MeasureOverride; here it is needed only for
                        // totalSize, before the transforms change.
                        child.Measure(availableSize);
                        totalSize += isHorizontal ? child.DesiredSize.Width : child.DesiredSize.Height;
                        count++;
                    }
                }
            }

            // get scale factors for each child element
            var factors = new double[count];
            var scaleTotal = 0d;

            // max dist limited to 1 half-overlapping neighbor on each side
            var divisor = 2 * Distribution * Distribution;

            var position = 0;
            for (var index = 0; index < Children.Count; index++)
            {
                var child = Children[index];
                if (child != null)
                {
                    if (child.Visibility == Visibility.Visible)
                    {
                        // get scale factor based on location from center (Gaussian curve)
                        var dist = Center - (position + 0.5) / count;
                        var adj = dist * dist / divisor;
                        // The factor is exp(-d²/(2σ²)) with σ equal to Distribution, so it is at
                        // most 1. Example: with d = 0.25 and Distribution = 0.5, the factor is
                        // exp(-0.125), about 0.88.
                        factors[position] = Math.Max(MinElementScale, Math.Exp(-adj));
                        scaleTotal += factors[position];
                        position++;
                    }
                }
            }

            // get factor to adjust scale of all elements to fit within available space
            var adjustScale = count / scaleTotal;
            if (totalSize > 0)
            {
                // An explicit Height or Width also shrinks the scale so the content fits that
                // size. Without one, only the normalisation applies.
                if (!isHorizontal && !double.IsNaN(this.Height))
                {
                    adjustScale *= this.Height / totalSize;
                }
                else if (isHorizontal && !double.IsNaN(this.Width))
                {
                    adjustScale *= this.Width / totalSize;
                }
            }
            // The result is never allowed to enlarge items beyond their factor, and a zero result
            // falls back to 1.
            if (adjustScale == 0 || adjustScale > 1)
            {
                adjustScale = 1;
            }

            // apply scaling transform to each element
            position = 0;
            for (var index = 0; index < Children.Count; index++)
            {
                var child = Children[index] as UIElement;
                if (child != null)
                {
                    if (child.Visibility == Visibility.Visible)
                    {
                        var scale = child.RenderTransform as ScaleTransform;
                        // Frozen or non-scale transforms cannot be reused, so they are replaced.
                        // This discards any RenderTransform the child already had.
                        if (scale == null || scale.IsFrozen)
                        {
                            // create transform for this child
                            scale = new ScaleTransform() { CenterX = 0.5, CenterY = 0.5 };
                            child.RenderTransform = scale;
                        }


                        // set scale factor
                        scale.ScaleX = scale.ScaleY = factors[position] * adjustScale;

                        // set opacity, too
                        if (ApplyOpacity)
                        {
                            // The factor is at most 1 already; Min guards the case MinElementScale
                            // equals 1.
                            child.Opacity = Math.Min(1, factors[position]);
                        }
                        position++;
                    }
                }
            }
        }

        /// <summary>
        /// Get the scaled size of an element based on its transform
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private Size GetScaledSize(UIElement element)
        {
            var desired = element.DesiredSize;
            var scale = element.RenderTransform as ScaleTransform;
            if (scale != null)
            {
                var fe = element as FrameworkElement;
                if (fe != null)
                {
                    // call out margins if it's a FrameworkElement
                    var margin = fe.Margin.Left + fe.Margin.Right;
                    // Margins are excluded from scaling. Example: a width of 100 with a 10+10
                    // margin at scale 0.5 gives 80 * 0.5 + 20 = 60.
                    desired.Width = (desired.Width - margin) * scale.ScaleX + margin;

                    margin = fe.Margin.Top + fe.Margin.Bottom;
                    desired.Height = (desired.Height - margin) * scale.ScaleY + margin;
                }
                else
                {
                    // simple scale
                    desired.Width *= scale.ScaleX;
                    desired.Height *= scale.ScaleY;
                }
            }
            return desired;
        }

        #region properties
        /// <summary>
        /// Gets or sets the orientation of the hypermenu
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the distribution of the menu elements
        /// </summary>
        public double Distribution
        {
            get { return (double)GetValue(DistributionProperty); }
            set { SetValue(DistributionProperty, value); }
        }

        /// <summary>
        /// Gets or sets wheter to apply opacity to the menu items
        /// </summary>
        public bool ApplyOpacity
        {
            get { return (bool)GetValue(ApplyOpacityProperty); }
            set { SetValue(ApplyOpacityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the center float value of the HyperPanel
        /// </summary>
        public double Center
        {
            get { return (double)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        /// <summary>
        /// Gets of sets the minimal element scale
        /// </summary>
        public double MinElementScale
        {
            get { return (double)GetValue(MinElementScaleProperty); }
            set { SetValue(MinElementScaleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the horizontal content alignment of the items in the Panel
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vertical content alignment of the items in the panel
        /// </summary>
        public VerticalAlignment VerticalContentAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }
        #endregion properties
    }
}
