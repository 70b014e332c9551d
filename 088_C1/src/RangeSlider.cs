/*
 * Lays out and drives a slider with two thumbs. UpperValue and LowerValue hold the start and end
 * of the allowed range, and the setters keep start ≤ end. Minimum and Maximum are the values of
 * the lower and upper thumbs, each clamped inside that range and against the other thumb. Value
 * changes go through UpdateThumbPosition, which maps a value to a pixel index on the track. Mouse
 * input goes the other way through MoveThumbTo and FocusThumb, which turn an index back into a
 * value. Layout places only dirty thumbs, and rendering draws the bar plus a selected segment
 * between the thumb centres.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Input.Base;
using System.Collections.Generic;
using Orientation = System.Windows.Forms.Orientation;

internal class RangeSlider : BasePanel, IRangeSliderCore, IStylable, IDisposable, IAccessibleElementsHolder {
    /// <summary>
    /// Raw thumb size; the ThumbWidth property subtracts the rounded-thumb offset from it.
    /// </summary>
    private int thumbWidth;
    /// <summary>
    /// The press point's distance to the upper thumb index, and dragLowerOffset its distance to the
    /// lower one, keep both thumbs at fixed pixel distances from the pointer during a range drag.
    /// </summary>
    private int dragUpperOffset;
    /// <summary>
    /// Track position of the last pointer point in a range drag; null when no range drag is in
    /// progress.
    /// </summary>
    private int? dragPosition;
    private bool disposed;
    private Style focusedBorderStyle;
    private bool showBar;
    private bool directionReversed;
    private double smallChange;
    private double largeChange;
    private double rangeStart;
    private double rangeEnd;
    private Orientation orientation;
    private readonly RangeSliderThumb lowerThumb;
    private readonly RangeSliderThumb upperThumb;
    /// <summary>
    /// Set once the pointer moves during a range drag; a release with no movement is handled as a
    /// track click instead.
    /// </summary>
    private bool dragMoved;
    private int dragLowerOffset;
    /// <summary>
    /// Backs the PositionChanged event, which is raised when the upper thumb reports ValueChanged2;
    /// LowerValueChanged backs ScrollChanged for the lower thumb.
    /// </summary>
    private EventHandler UpperValueChanged;
    private EventHandler LowerValueChanged;
    private EventHandler<TooltipShowingEventArgs> tooltipShowing;
    private RangeSliderScrollBehavior scrollBehavior;
    /// <summary>
    /// The thumb last picked by a track click or thumb drag, exposed as LowerThumb; it can be
    /// either thumb or null.
    /// </summary>
    private IRangeThumb activeThumb;
    private RangeSliderStyles sliderStyles;

    public event EventHandler PositionChanged {
        add {
            EventHandler current = this.UpperValueChanged;
            EventHandler original;
            do {
                original = current;
                // If another thread replaced the delegate between the read and the
                // CompareExchange, the loop retries with the newer delegate, so a concurrent
                // subscription is not lost.
                EventHandler combined = (EventHandler) System.Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.UpperValueChanged, combined, original);
            }
            while (current != original);
        }
        remove {
            EventHandler current = this.UpperValueChanged;
            EventHandler original;
            do {
                original = current;
                EventHandler remaining = (EventHandler) System.Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.UpperValueChanged, remaining, original);
            }
            while (current != original);
        }
    }

    protected void RaiseUpperValueChanged() {
        if (this.UpperValueChanged != null) {
            this.UpperValueChanged(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Uses the same lock-free retry loop as PositionChanged, on the lower thumb's handler field.
    /// </summary>
    public event EventHandler ScrollChanged {
        add {
            EventHandler current = this.LowerValueChanged;
            EventHandler original;
            do {
                original = current;
                EventHandler combined = (EventHandler) System.Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.LowerValueChanged, combined, original);
            }
            while (current != original);
        }
        remove {
            EventHandler current = this.LowerValueChanged;
            EventHandler original;
            do {
                original = current;
                EventHandler remaining = (EventHandler) System.Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.LowerValueChanged, remaining, original);
            }
            while (current != original);
        }
    }

    protected void RaiseLowerValueChanged() {
        if (this.LowerValueChanged != null) {
            this.LowerValueChanged(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Same retry loop as the other events; OnTooltipShowing passes the caller's arguments to the
    /// subscribers.
    /// </summary>
    public event EventHandler<TooltipShowingEventArgs> TooltipShowing {
        add {
            EventHandler<TooltipShowingEventArgs> current = this.tooltipShowing;
            EventHandler<TooltipShowingEventArgs> original;
            do {
                original = current;
                EventHandler<TooltipShowingEventArgs> combined = (EventHandler<TooltipShowingEventArgs>) System.Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.tooltipShowing, combined, original);
            }
            while (current != original);
        }
        remove {
            EventHandler<TooltipShowingEventArgs> current = this.tooltipShowing;
            EventHandler<TooltipShowingEventArgs> original;
            do {
                original = current;
                EventHandler<TooltipShowingEventArgs> remaining = (EventHandler<TooltipShowingEventArgs>) System.Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.tooltipShowing, remaining, original);
            }
            while (current != original);
        }
    }

    public void OnTooltipShowing(TooltipShowingEventArgs e) {
        if (this.tooltipShowing != null) {
            this.tooltipShowing(this, e);
        }
    }

    /// <summary>
    /// Defaults give a range of 0 to 100, SmallChange 0.1 and LargeChange 5, with direct thumb
    /// jumps on a track click. Each thumb is hooked up before it is added as a child.
    /// </summary>
    public RangeSlider(RangeSliderThumb lower, RangeSliderThumb upper) {
        this.showBar = true;
        this.smallChange = 0.1;
        this.largeChange = 5.0;
        this.rangeEnd = 100.0;
        this.scrollBehavior = RangeSliderScrollBehavior.ThumbDirect;
        this.lowerThumb = lower;
        this.lowerThumb.ValueChanged2 += new EventHandler(this.OnLowerThumbValueChanged);
        base.Children.Add(this.lowerThumb);
        this.upperThumb = upper;
        this.upperThumb.ValueChanged2 += new EventHandler(this.OnUpperThumbValueChanged);
        base.Children.Add(this.upperThumb);
        base.Focusable = true;
        base.HitTestable = true;
        // Starting width until ApplyStyle sets a DPI-scaled width from the theme.
        this.ThumbWidth = 6;
        // Assigns the range start to the lower thumb, then the range end to the upper thumb,
        // through the clamping setters.
        this.Minimum = this.UpperValue;
        this.Maximum = this.LowerValue;
    }

    public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes later calls no-ops. Children are cleared and both owned styles are
    /// disposed only when called through Dispose().
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (this.disposed) {
            return;
        }
        if (disposing) {
            ElementExtensions.ClearChildren(this);
            this.Style?.Dispose();
            this.focusedBorderStyle?.Dispose();
        }
        this.disposed = true;
    }

    public RangeSliderScrollBehavior ScrollBehavior {
        get => this.scrollBehavior;
        set => this.scrollBehavior = value;
    }

    /// <summary>
    /// Returns the tracked active thumb, not the lowerThumb field.
    /// </summary>
    public IRangeThumb LowerThumb {
        get => this.activeThumb;
        set => this.activeThumb = value;
    }

    public double UpperValue {
        get => this.rangeStart;
        set {
            if (this.rangeStart != value) {
                double oldValue = this.rangeStart;
                // The new start is capped at the range end. For example, a range of 0..100 with
                // value 150 gives a start of 100.
                this.rangeStart = ((this.rangeEnd < value) ? this.rangeEnd : value);
                // Maximum is raised before Minimum, so the lower thumb's clamp against the upper
                // thumb does not hold it back. For example, with thumbs at 10 and 40 and a new
                // start of 50, the upper thumb goes to 50 and then the lower thumb goes to 50.
                if (this.Maximum < this.rangeStart) {
                    this.Maximum = this.rangeStart;
                }
                if (this.Minimum < this.rangeStart) {
                    this.Minimum = this.rangeStart;
                }
                // Both thumbs are repositioned because the pixel scale depends on the range width.
                if (oldValue != value) {
                    this.UpdateThumbPosition(this.lowerThumb);
                    this.UpdateThumbPosition(this.upperThumb);
                }
            }
        }
    }

    public double LowerValue {
        get => this.rangeEnd;
        set {
            if (this.rangeEnd != value) {
                double oldValue = this.rangeEnd;
                // The new end is never below the start. Minimum is lowered before Maximum so the
                // upper thumb's clamp against the lower thumb does not block it. For example, with
                // thumbs at 10 and 40 and a new end of 5, both thumbs end at 5.
                this.rangeEnd = ((this.rangeStart > value) ? this.rangeStart : value);
                if (this.Minimum > this.rangeEnd) {
                    this.Minimum = this.rangeEnd;
                }
                if (this.Maximum > this.rangeEnd) {
                    this.Maximum = this.rangeEnd;
                }
                if (oldValue != value) {
                    this.UpdateThumbPosition(this.lowerThumb);
                    this.UpdateThumbPosition(this.upperThumb);
                }
            }
        }
    }

    public double SmallChange {
        get => this.smallChange;
        // Kept within 0..LargeChange. For example, with LargeChange 5, a value of 8 becomes 5 and
        // -1 becomes 0.
        set => this.smallChange = Math.Max(0.0, Math.Min(value, this.largeChange));
    }

    public double LargeChange {
        get => this.largeChange;
        // Capped at the range width but never below SmallChange. For example, with a range of
        // 0..100, a value of 200 becomes 100; with a range of 0..0.05 and SmallChange 0.1, any
        // value becomes 0.1.
        set => this.largeChange = Math.Max(this.smallChange, Math.Min(value, this.LowerValue - this.UpperValue));
    }

    public bool IsDirectionReversed {
        get => this.directionReversed;
        set {
            if (this.directionReversed != value) {
                this.directionReversed = value;
                // Marks the slider dirty so the next layout places the thumbs for the new
                // direction.
                this.SetDirty(true);
            }
        }
    }

    public Orientation Orientation {
        get => this.orientation;
        set {
            if (this.orientation != value) {
                this.orientation = value;
                this.SetDirty(true);
            }
        }
    }

    public GraphicsPath LowerThumbPath {
        get => this.lowerThumb.ThumbPath;
        set {
            // The thumb is marked dirty only when the path object differs, so its next layout uses
            // the new path.
            if (this.lowerThumb.ThumbPath != value) {
                this.lowerThumb.ThumbPath = value;
                this.lowerThumb.SetDirty(true);
            }
        }
    }

    public GraphicsPath UpperThumbPath {
        get => this.upperThumb.ThumbPath;
        set {
            if (this.upperThumb.ThumbPath != value) {
                this.upperThumb.ThumbPath = value;
                this.upperThumb.SetDirty(true);
            }
        }
    }

    public double Minimum {
        get => this.lowerThumb.Value;
        set {
            double oldValue = this.lowerThumb.Value;
            // Checks against the upper thumb first, so the lower thumb can never pass it, then
            // against the range start. For example, with a range of 0..100 and an upper thumb at
            // 40, 60 becomes 40 and -5 becomes 0.
            if (value > this.Maximum) {
                this.lowerThumb.Value = this.Maximum;
            }
            else if (value < this.UpperValue) {
                this.lowerThumb.Value = this.UpperValue;
            }
            else {
                this.lowerThumb.Value = value;
            }
            // The thumb is repositioned only when its stored value actually changed.
            if (oldValue != this.lowerThumb.Value) {
                this.UpdateThumbPosition(this.lowerThumb);
            }
        }
    }

    public double Maximum {
        get => this.upperThumb.Value;
        set {
            double oldValue = this.upperThumb.Value;
            // Mirror of Minimum: never below the lower thumb, then never above the range end.
            if (value < this.Minimum) {
                this.upperThumb.Value = this.Minimum;
            }
            else if (value > this.LowerValue) {
                this.upperThumb.Value = this.LowerValue;
            }
            else {
                this.upperThumb.Value = value;
            }
            if (oldValue != this.upperThumb.Value) {
                this.UpdateThumbPosition(this.upperThumb);
            }
        }
    }

    public void FocusThumb(IRangeThumb thumb) {
        // The index is clamped to 0..TrackLength first.
        if (thumb.ThumbIndex < 0) {
            thumb.ThumbIndex = 0;
        }
        if (thumb.ThumbIndex > this.TrackLength) {
            thumb.ThumbIndex = this.TrackLength;
        }
        // Screen direction runs against value order when exactly one of these holds: the track is
        // vertical, IsDirectionReversed is set, or (horizontally) RightToLeft is set. On a
        // vertical, unreversed track the lower value therefore sits at the larger index.
        bool reversed = (this.Orientation == Orientation.Vertical) != this.IsDirectionReversed;
        if (this.Orientation == Orientation.Horizontal) {
            reversed ^= base.RightToLeft;
        }
        // A thumb whose IsActive is false is treated here as the lower one. A moved thumb is
        // snapped to the other thumb's index when it crosses it in screen order.
        if (!thumb.IsActive) {
            if (this.lowerThumb.ThumbIndex > this.upperThumb.ThumbIndex && !reversed) {
                this.lowerThumb.ThumbIndex = this.upperThumb.ThumbIndex;
            }
            else if (this.lowerThumb.ThumbIndex < this.upperThumb.ThumbIndex && reversed) {
                this.lowerThumb.ThumbIndex = this.upperThumb.ThumbIndex;
            }
        }
        else if (this.upperThumb.ThumbIndex < this.lowerThumb.ThumbIndex && !reversed) {
            this.upperThumb.ThumbIndex = this.lowerThumb.ThumbIndex;
        }
        else if (this.upperThumb.ThumbIndex > this.lowerThumb.ThumbIndex && reversed) {
            this.upperThumb.ThumbIndex = this.lowerThumb.ThumbIndex;
        }
        // Converts pixels back to a value. For example, with TrackLength 200 and range 0..100,
        // scale is 2, so index 50 gives 25, and 75 when reversed, because then the index is
        // measured from the far end.
        double scale = (double) this.TrackLength / this.ValueRange;
        double newValue;
        if (reversed) {
            newValue = (double) (this.TrackLength - thumb.ThumbIndex) / scale + this.UpperValue;
        }
        else {
            newValue = (double) thumb.ThumbIndex / scale + this.UpperValue;
        }
        if (newValue > this.LowerValue) {
            newValue = this.LowerValue;
        }
        // After capping at the range end, the value is clamped against the other thumb: a lower
        // thumb stays at or below the upper value, and an upper one at or above the lower value.
        thumb.Value = (!thumb.IsActive) ? Math.Min(newValue, this.upperThumb.Value) : Math.Max(newValue, this.lowerThumb.Value);
    }

    /// <summary>
    /// Chooses which thumb LowerThumb refers to. False switches to the lower thumb when the current
    /// one has IsActive set; true switches to the upper thumb when none is set or the current one
    /// lacks IsActive; otherwise nothing changes.
    /// </summary>
    public void SetDirectionReversed(bool upper) {
        if (this.LowerThumb != null && this.LowerThumb.IsActive && !upper) {
            this.LowerThumb = this.lowerThumb;
            return;
        }
        if ((this.LowerThumb == null || !this.LowerThumb.IsActive) && upper) {
            this.LowerThumb = this.upperThumb;
        }
    }

    /// <summary>
    /// Subtracts delta from the thumb's value, through Maximum when IsActive is set and through
    /// Minimum otherwise. IsReversed flips the sign: with Minimum at 30 and delta 5 the result is
    /// 25, or 35 when reversed. MoveThumbBy below adds instead.
    /// </summary>
    public void SetThumbValue(double delta, IRangeThumb thumb) {
        if (thumb == null) {
            return;
        }
        delta = (this.IsReversed() ? (delta * -1.0) : delta);
        if (thumb.IsActive) {
            this.Maximum -= delta;
            return;
        }
        this.Minimum -= delta;
    }

    public void MoveThumbBy(double delta, IRangeThumb thumb) {
        if (thumb == null) {
            return;
        }
        delta = (this.IsReversed() ? (delta * -1.0) : delta);
        if (thumb.IsActive) {
            this.Maximum += delta;
            return;
        }
        this.Minimum += delta;
    }

    /// <summary>
    /// Expects a RangeSliderStyles theme. Both styles are created once and refreshed on every call.
    /// The focus border is the normal border grown by one device pixel, and the thumb width is
    /// scaled to the device DPI before the thumbs restyle.
    /// </summary>
    public virtual void ApplyStyle(C1.Win.Themes.BaseStyle style) {
        this.SliderStyles = (style as RangeSliderStyles);
        if (this.Style == null) {
            Style sliderStyle = new Style(this) {
                Name = "RangeSlider"
            };
            this.Style = sliderStyle;
        }
        this.SliderStyles.Common.ApplyToStyle(this.Style);
        if (this.focusedBorderStyle == null) {
            this.focusedBorderStyle = new Style(this) {
                Name = "FocusedBorder"
            };
        }
        int inflate = base.ScaleToDeviceDPI(1);
        this.focusedBorderStyle.Border = this.Style.Border.Inflate(inflate);
        this.focusedBorderStyle.BorderColor = this.SliderStyles.Common.FocusBorderColor;
        this.ThumbWidth = base.ScaleToDeviceDPI(this.SliderStyles.Thumb.Width);
        this.lowerThumb.ApplyStyle(style);
        this.upperThumb.ApplyStyle(style);
        this.SetDirty(true);
    }

    /// <summary>
    /// For the slider's own style, the focus border and brush replace the normal ones while
    /// focused, but only if the theme enables ShowFocusBorder; other style names go to the base.
    /// </summary>
    protected override bool UpdateStyle(C1.Framework.DynamicStyle dynamicStyle, C1.Framework.Element element) {
        if (dynamicStyle.Name == "RangeSlider") {
            Thickness border = this.Style.Border;
            System.Drawing.Brush borderBrush = this.Style.BorderBrush;
            dynamicStyle.BackBrushProvider = this.Style.BackBrushProvider;
            if (base.Focused && this.SliderStyles.Common.ShowFocusBorder) {
                border = this.focusedBorderStyle.Border;
                borderBrush = this.focusedBorderStyle.BorderBrush;
            }
            dynamicStyle.Border = border;
            dynamicStyle.BorderBrush = borderBrush;
            return true;
        }
        return base.UpdateStyle(dynamicStyle, element);
    }

    public override void OnMouseDown(MouseEventArgs e) {
        base.OnMouseDown(e);
        Rectangle bounds = this.ContentBounds;
        if (bounds.Contains(e.Location)) {
            // Position along the track, measured from the content edge minus one thumb width, in
            // the same units as ThumbIndex.
            int position = (this.Orientation == Orientation.Horizontal) ? (e.X - bounds.X - this.ThumbWidth) : (e.Y - bounds.Y - this.ThumbWidth);
            // Each comparison is XORed with the vertical test, which flips both. On an unreversed
            // vertical track the lower thumb has the larger index. For example, horizontally with
            // thumbs at 40 and 120, a press at 80 starts a range drag with both offsets 40; a
            // press elsewhere is a track click.
            if (position > this.lowerThumb.ThumbIndex ^ this.Orientation == Orientation.Vertical && position < this.upperThumb.ThumbIndex ^ this.Orientation == Orientation.Vertical) {
                this.dragPosition = position;
                this.dragLowerOffset = position - this.lowerThumb.ThumbIndex;
                this.dragUpperOffset = this.upperThumb.ThumbIndex - position;
                return;
            }
            this.HandleTrackClick(position);
        }
    }

    public override void OnMouseUp(MouseEventArgs e) {
        base.OnMouseUp(e);
        if (this.dragPosition.HasValue) {
            Rectangle bounds = this.ContentBounds;
            if (bounds.Contains(e.Location)) {
                int position = (this.Orientation == Orientation.Horizontal) ? (e.X - bounds.X - this.ThumbWidth) : (e.Y - bounds.Y - this.ThumbWidth);
                // A press and release between the thumbs with no movement acts as a click at the
                // release point. The drag state is then cleared even when the release falls
                // outside the content.
                if (!this.dragMoved) {
                    this.HandleTrackClick(position);
                }
            }
            this.dragPosition = default;
            this.dragMoved = false;
        }
    }

    public override void OnMouseMove(MouseEventArgs e) {
        base.OnMouseMove(e);
        if (this.dragPosition.HasValue) {
            Rectangle bounds = this.ContentBounds;
            if (bounds.Contains(e.Location)) {
                int position = (this.Orientation == Orientation.Horizontal) ? (e.X - bounds.X - this.ThumbWidth) : (e.Y - bounds.Y - this.ThumbWidth);
                int? previous = this.dragPosition;
                int current = position;
                // True when the position differs from the last recorded one.
                if (!(previous.GetValueOrDefault() == current & previous.HasValue)) {
                    this.dragMoved = true;
                    // The value span is captured before moving, so the trailing thumb can be set
                    // to keep the range width.
                    double span = this.upperThumb.Value - this.lowerThumb.Value;
                    int delta = position - this.dragPosition.Value;
                    // The leading thumb moves first by pixels, then the trailing thumb follows by
                    // value. This way, neither move is blocked by the clamp against the other
                    // thumb. It happens only if the new index lies beyond the leading thumb's
                    // current one.
                    if (this.Orientation == Orientation.Horizontal) {
                        if (delta > 0) {
                            int upperIndex = position + this.dragUpperOffset;
                            if (upperIndex > this.upperThumb.ThumbIndex) {
                                this.MoveThumbTo(upperIndex, this.upperThumb);
                                this.Minimum = this.upperThumb.Value - span;
                            }
                        }
                        else {
                            int lowerIndex = position - this.dragLowerOffset;
                            if (lowerIndex < this.lowerThumb.ThumbIndex) {
                                this.MoveThumbTo(lowerIndex, this.lowerThumb);
                                this.Maximum = this.lowerThumb.Value + span;
                            }
                        }
                    }
                    else if (delta > 0) {
                        int lowerIndex = position - this.dragLowerOffset;
                        if (lowerIndex > this.lowerThumb.ThumbIndex) {
                            this.MoveThumbTo(lowerIndex, this.lowerThumb);
                            this.Maximum = this.lowerThumb.Value + span;
                        }
                    }
                    else {
                        int upperIndex = position + this.dragUpperOffset;
                        if (upperIndex < this.upperThumb.ThumbIndex) {
                            this.MoveThumbTo(upperIndex, this.upperThumb);
                            this.Minimum = this.upperThumb.Value - span;
                        }
                    }
                    this.dragPosition = position;
                }
            }
        }
    }

    public override void OnMouseLeave(EventArgs e) {
        base.OnMouseLeave(e);
        // Leaving cancels a range drag, so a later release takes no track-click action.
        this.dragPosition = default;
    }

    protected override void LayoutChildren(Graphics g) {
        // LayoutThumb skips thumbs that are not dirty.
        this.LayoutThumb(g, this.lowerThumb);
        this.LayoutThumb(g, this.upperThumb);
    }

    public override void RenderContent(Graphics g, Rectangle clip) {
        base.RenderContent(g, clip);
        if (this.showBar) {
            Rectangle barBounds = this.GetBarBounds();
            if (this.IsEnabled) {
                this.DrawBar(g, barBounds, this.SliderStyles.Bar.Default);
                // The selected segment runs between the thumb centres. For example, thumbs at left
                // 10 and 70 with width 6 give a segment from 13 to 73. No segment is drawn when
                // both thumb values are equal.
                if (this.Minimum != this.Maximum) {
                    int halfThumb = this.ThumbWidth / 2;
                    if (this.Orientation == Orientation.Horizontal) {
                        int lowerPos = this.lowerThumb.Left + halfThumb;
                        int upperPos = this.upperThumb.Left + halfThumb;
                        barBounds.X = Math.Min(lowerPos, upperPos);
                        barBounds.Width = Math.Abs(lowerPos - upperPos);
                    }
                    else {
                        int lowerPos = this.lowerThumb.Top + halfThumb;
                        int upperPos = this.upperThumb.Top + halfThumb;
                        barBounds.Y = Math.Min(lowerPos, upperPos);
                        barBounds.Height = Math.Abs(lowerPos - upperPos);
                    }
                    this.DrawBar(g, barBounds, this.SliderStyles.Bar.Selected);
                    return;
                }
            }
            else {
                // A disabled slider shows only the full bar in the disabled style.
                this.DrawBar(g, barBounds, this.SliderStyles.Bar.Disabled);
            }
        }
    }

    /// <summary>
    /// Width of the allowed range; it is zero when start equals end.
    /// </summary>
    private double ValueRange => this.LowerValue - this.UpperValue;

    private RangeSliderStyles SliderStyles {
        get => this.sliderStyles;
        set => this.sliderStyles = value;
    }

    /// <summary>
    /// One device pixel for rounded thumbs, otherwise 0, including before any style has been
    /// applied.
    /// </summary>
    private int RoundedOffset => (this.SliderStyles != null && this.SliderStyles.Thumb.ThumbType == ThumbType.Rounded) ? base.ScaleToDeviceDPI(1) : 0;

    private int TrackLength {
        get {
            Rectangle bounds = this.ContentBounds;
            if (this.Orientation != Orientation.Horizontal) {
                // Travel length in pixels. For example, a content width of 212 with thumbs 6 wide
                // gives 200.
                return bounds.Height - this.ThumbWidth * 2;
            }
            return bounds.Width - this.ThumbWidth * 2;
        }
    }

    private bool IsAutoWidth => this.SliderStyles.Thumb.AutoWidth;

    private int ThumbWidth {
        get => this.thumbWidth - this.RoundedOffset;
        set {
            if (this.thumbWidth != value) {
                this.thumbWidth = value;
                base.SetDirty();
            }
        }
    }

    /// <summary>
    /// Sign used for value steps. Unlike the pixel mapping in FocusThumb and UpdateThumbPosition,
    /// it does not flip for vertical tracks.
    /// </summary>
    private bool IsReversed() {
        if (this.Orientation != Orientation.Horizontal) {
            return this.IsDirectionReversed;
        }
        return this.IsDirectionReversed ^ base.RightToLeft;
    }

    internal void BeginThumbDrag(int position, RangeSliderThumb thumb) {
        // The host control must implement IRangeSlider or the cast throws. The thumb is shown hot
        // and pressed, moved to the press point, made the active thumb and handed to the host as
        // OwnerElement.
        IRangeSlider host = (IRangeSlider) base.HostControl;
        thumb.IsHot = true;
        thumb.IsPressed = true;
        this.MoveThumbTo(position, thumb);
        this.LowerThumb = thumb;
        host.OwnerElement = thumb;
    }

    private void MoveThumbTo(int position, RangeSliderThumb thumb) {
        // FocusThumb turns the new index into a value; marking the thumb dirty makes the next
        // layout recompute the index from that value.
        thumb.ThumbIndex = position;
        this.FocusThumb(thumb);
        thumb.SetDirty(true);
    }

    private void UpdateThumbPosition(RangeSliderThumb thumb) {
        bool reversed = (this.Orientation == Orientation.Vertical) != this.IsDirectionReversed;
        if (this.Orientation == Orientation.Horizontal) {
            reversed ^= base.RightToLeft;
        }
        // An empty range gives a scale of 0, which puts every thumb at index 0, or at TrackLength
        // when reversed.
        double scale = (this.ValueRange == 0.0) ? 0.0 : ((double) this.TrackLength / this.ValueRange);
        int direction;
        if (reversed) {
            thumb.ThumbIndex = this.TrackLength - (int) ((thumb.Value - this.UpperValue) * scale);
            direction = (thumb.IsActive ? -1 : 1);
        }
        else {
            thumb.ThumbIndex = (int) ((thumb.Value - this.UpperValue) * scale);
            direction = (!thumb.IsActive ? -1 : 1);
        }
        // Shifts by half a thumb width, back for the lower thumb and forward for the upper one
        // when unreversed, so equal values place the thumbs side by side. For example, with
        // TrackLength 200, range 0..100, value 25 and width 6, the indices are 47 and 53. Integer
        // division makes width 7 shift by 3.
        thumb.ThumbIndex += this.ThumbWidth / 2 * direction;
        thumb.SetDirty(true);
    }

    private Rectangle GetBarBounds() {
        Rectangle bounds = this.ContentBounds;
        int x = bounds.X;
        int y = bounds.Y;
        int barLength;
        int barThickness;
        if (this.Orientation == Orientation.Horizontal) {
            x += this.ThumbWidth / 2;
            barLength = bounds.Width - this.ThumbWidth;
            // Thickness is a fraction of the cross size, at least 1 pixel, centred. For example,
            // height 20 with fraction 0.2 gives 4 pixels starting 8 below the top.
            barThickness = (int) Math.Max(1.0, (double) bounds.Height * this.SliderStyles.Bar.Thickness);
            y += bounds.Height / 2 - barThickness / 2;
            return new Rectangle(x, y, barLength, barThickness);
        }
        y += this.ThumbWidth / 2;
        int verticalLength = bounds.Height - this.ThumbWidth;
        int verticalThickness = (int) Math.Max(1.0, (double) bounds.Width * this.SliderStyles.Bar.Thickness);
        x += bounds.Width / 2 - verticalThickness / 2;
        return new Rectangle(x, y, verticalThickness, verticalLength);
    }

    private void LayoutThumb(Graphics g, RangeSliderThumb thumb) {
        if (thumb.IsDirty) {
            Rectangle bounds = this.ContentBounds;
            // Rounded thumbs are moved by one device pixel on both axes.
            bounds.Offset(this.RoundedOffset, this.RoundedOffset);
            if (this.Orientation == Orientation.Horizontal) {
                int top = bounds.Y;
                thumb.Height = bounds.Height;
                if (this.IsAutoWidth) {
                    // AutoWidth makes the thumb square by writing the raw field directly, which
                    // skips the SetDirty call in the ThumbWidth setter.
                    this.thumbWidth = thumb.Height;
                }
                thumb.Width = this.ThumbWidth;
                thumb.Layout(g);
                this.UpdateThumbPosition(thumb);
                // The index already includes the half-width shift. For example, with content width
                // 212 and thumb width 6, a lower thumb at value 0 sits at the content start (-3 +
                // 3), and an upper thumb at 100 ends at the content end (203 + 3 + 6 = 212).
                int left = thumb.ThumbIndex + bounds.X + this.ThumbWidth / 2;
                Point location = new Point(left, top);
                if (thumb.Location != location) {
                    thumb.Location = location;
                }
            }
            else {
                int left = bounds.X;
                thumb.Width = bounds.Width;
                if (this.IsAutoWidth) {
                    this.thumbWidth = thumb.Width;
                }
                thumb.Height = this.ThumbWidth;
                thumb.Layout(g);
                this.UpdateThumbPosition(thumb);
                int top = thumb.ThumbIndex + bounds.Y + this.ThumbWidth / 2;
                Point location = new Point(left, top);
                if (thumb.Location != location) {
                    thumb.Location = location;
                }
            }
            thumb.SetDirty(false);
        }
    }

    private void DrawBar(Graphics g, Rectangle bounds, StateBarStyle barStyle) {
        using (SolidBrush backBrush = new SolidBrush(barStyle.BackColor)) {
            g.FillRectangle(backBrush, bounds);
        }
        int borderWidth = this.SliderStyles.Bar.Border;
        Color borderColor = barStyle.BorderColor;
        if (borderWidth > 0 && borderColor != Color.Transparent && !borderColor.IsEmpty) {
            Rectangle borderRect = bounds;
            int half = borderWidth / 2;
            // The border rectangle is inset by half the pen width and shrunk by the full width.
            // For example, width 3 insets by 1 and shrinks each size by 3.
            int odd = ((borderWidth % 2 > 0) ? 1 : 0);
            borderRect.X += half;
            borderRect.Y += half;
            borderRect.Width -= half * 2 + odd;
            borderRect.Height -= half * 2 + odd;
            if (borderRect.Width > 0 && borderRect.Height > 0 && borderRect.X < borderRect.Right && borderRect.Y < borderRect.Bottom) {
                using (Pen borderPen = new Pen(borderColor, (float) borderWidth)) {
                    g.DrawRectangle(borderPen, borderRect);
                    return;
                }
            }
            // When the inset leaves no room, the whole bar is filled with the border color
            // instead.
            using (SolidBrush borderBrush = new SolidBrush(borderColor)) {
                g.FillRectangle(borderBrush, bounds);
            }
        }
    }

    private void HandleTrackClick(int position) {
        // Pixel distances pick the nearer thumb; on a tie the lower thumb wins.
        int lowerDistance = Math.Abs(position - this.lowerThumb.ThumbIndex);
        int upperDistance = Math.Abs(position - this.upperThumb.ThumbIndex);
        RangeSliderScrollBehavior behavior = this.ScrollBehavior;
        if (behavior != RangeSliderScrollBehavior.RangeStep) {
            if (behavior != RangeSliderScrollBehavior.RangeDirect) {
                if (behavior != RangeSliderScrollBehavior.ThumbStep) {
                    if (behavior != RangeSliderScrollBehavior.ThumbDirect) {
                        return;
                    }
                    // ThumbDirect: the nearer thumb jumps to the click and starts a thumb drag.
                    if (lowerDistance <= upperDistance) {
                        this.BeginThumbDrag(position, this.lowerThumb);
                    }
                    else {
                        this.BeginThumbDrag(position, this.upperThumb);
                    }
                }
                else {
                    // ThumbStep: the nearer thumb becomes active and moves LargeChange toward the
                    // click. The XOR with vertical and the sign flip in IsReversed both keep the
                    // direction matched to the screen side.
                    this.LowerThumb = ((lowerDistance <= upperDistance) ? this.lowerThumb : this.upperThumb);
                    if (position < this.LowerThumb.ThumbIndex ^ this.Orientation == Orientation.Vertical) {
                        this.SetThumbValue(this.LargeChange, this.LowerThumb);
                    }
                    else {
                        this.MoveThumbBy(this.LargeChange, this.LowerThumb);
                    }
                }
            }
            else if (lowerDistance <= upperDistance) {
                // RangeDirect: the nearer thumb jumps to the click and the other follows by the
                // same value change, subject to the clamps.
                double oldValue = this.lowerThumb.Value;
                this.MoveThumbTo(position, this.lowerThumb);
                this.Maximum += this.lowerThumb.Value - oldValue;
                this.LowerThumb = this.lowerThumb;
            }
            else {
                double oldValue = this.upperThumb.Value;
                this.MoveThumbTo(position, this.upperThumb);
                this.Minimum += this.upperThumb.Value - oldValue;
                this.LowerThumb = this.upperThumb;
            }
        }
        else if (position < this.lowerThumb.ThumbIndex ^ this.Orientation == Orientation.Vertical) {
            this.SetThumbValue(this.LargeChange, this.upperThumb);
            this.SetThumbValue(this.LargeChange, this.lowerThumb);
            this.LowerThumb = this.lowerThumb;
        }
        else if (position > this.upperThumb.ThumbIndex ^ this.Orientation == Orientation.Vertical) {
            this.MoveThumbBy(this.LargeChange, this.lowerThumb);
            this.MoveThumbBy(this.LargeChange, this.upperThumb);
            this.LowerThumb = this.upperThumb;
        }
        else {
            this.MoveThumbBy(this.LargeChange, this.lowerThumb);
            this.SetThumbValue(this.LargeChange, this.upperThumb);
            this.LowerThumb = ((lowerDistance <= upperDistance) ? this.lowerThumb : this.upperThumb);
        }
    }

    private void OnUpperThumbValueChanged(object sender, EventArgs e) {
        // Forwards the upper thumb's change to PositionChanged; the lower thumb's goes to
        // ScrollChanged.
        this.RaiseUpperValueChanged();
    }

    private void OnLowerThumbValueChanged(object sender, EventArgs e) {
        this.RaiseLowerValueChanged();
    }

    List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements() {
        // A new list on each call, lower thumb first.
        return new List<IAccessibleElement> {
            this.lowerThumb,
            this.upperThumb
        };
    }
}
