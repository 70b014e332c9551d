using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Util;
using C1.Util.Licensing;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Localization;
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;

/// <summary>
/// Enables numeric data selection over a range while supporting additional visual styles.
/// </summary>
[LicenseProvider()]
[C1Description("C1RangeSlider", "Enables numeric data selection over a range while supporting additional visual styles.")]
[DefaultEvent("ValueChanged")]
#region ToolboxItem
[ToolboxItem(true)]
[System.Drawing.ToolboxBitmap(typeof(RangeSliderControl), "C1RangeSlider.png")]
[Designer("C1.Win.Input.Design.C1RangeSliderDesigner")]
#endregion
internal class RangeSliderControl : C1InputControl, IRangeSlider
{
    /// <summary>
    /// Occurs when the LowerValue property changes.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1RangeSlider.LowerValueChanged", "Occurs when the LowerValue property changes.")]
    public event System.EventHandler LowerValueChanged;

    /// <summary>
    /// Raises the LowerValueChanged event.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected virtual void OnLowerValueChanged(EventArgs e)
    {
        if (LowerValueChanged != null)
            LowerValueChanged(this, e);
    }

    /// <summary>
    /// Each thumb change raises its own event and then the shared ValueChanged, in that order.
    /// </summary>
    private void RaiseLowerValueChanged(object sender, EventArgs e)
    {
        if (LowerValueChanged != null)
            LowerValueChanged(this, e);

        if (ValueChanged != null)
            ValueChanged(this, e);
    }

    /// <summary>
    /// Occurs when the UpperValue property changes.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1RangeSlider.UpperValueChanged", "Occurs when the UpperValue property changes.")]
    public event System.EventHandler UpperValueChanged;

    /// <summary>
    /// Raises the UpperValueChanged event.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected virtual void OnUpperValueChanged(EventArgs e)
    {
        if (UpperValueChanged != null)
            UpperValueChanged(this, e);
    }

    private void RaiseUpperValueChanged(object sender, EventArgs e)
    {
        if (UpperValueChanged != null)
            UpperValueChanged(this, e);

        if (ValueChanged != null)
            ValueChanged(this, e);
    }

    /// <summary>
    /// Occurs when LowerValue or UpperValue properties changes.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1RangeSlider.ValueChanged", "Occurs when LowerValue or UpperValue properties changes.")]
    public event System.EventHandler ValueChanged;

    /// <summary>
    /// Raises the ValueChanged event.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected virtual void OnValueChanged(EventArgs e)
    {
        if (ValueChanged != null)
            ValueChanged(this, e);
    }

    /// <summary>
    /// Occurs when the Orientation property changes.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1RangeSlider.OrientationChanged", "Occurs when the Orientation property changes.")]
    public event System.EventHandler OrientationChanged;

    /// <summary>
    /// Raises the OrientationChanged event.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected virtual void OnOrientationChanged(EventArgs e)
    {
        if (OrientationChanged != null)
            OrientationChanged(this, e);
    }

    /// <summary>
    /// Occurs when the IsDirectionReversed property changes.
    /// </summary>
    [C1Category("Property Changed")]
    [C1Description("C1RangeSlider.DirectionChanged", "Occurs when the IsDirectionReversed property changes.")]
    public event System.EventHandler DirectionChanged;

    /// <summary>
    /// Raises the DirectionChanged event.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected virtual void OnDirectionChanged(EventArgs e)
    {
        if (DirectionChanged != null)
            DirectionChanged(this, e);
    }

    private readonly IRangeSliderCore _rangeSliderHolder;

    /// <summary>
    /// Initializes a new instance of the <see cref="RangeSliderControl" />.
    /// </summary>
    public RangeSliderControl()
        : base(new RangeSliderThemeProvider())
    {
        ProviderInfo2.RequestLicense(typeof(RangeSliderControl), this);

        SetStyle(ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.CacheText | ControlStyles.OptimizedDoubleBuffer, true);

        // The first thumb is built with false and the second with true; which thumb is lower is
        // decided inside RangeSliderThumb.
        _rangeSliderHolder = new RangeSlider(new RangeSliderThumb(false), new RangeSliderThumb(true));

        // The model is also the control's root element, so painting and input go through it.
        Element = (C1.Framework.Element)SliderModel;
        RegisterEvents();
        ApplyStyle();
    }

    #region Identity

    /// <summary>
    /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">If true, both managed and unmanaged resources are disposed. Otherwise, only unmanaged resources are disposed.</param>
    protected override void Dispose(bool disposing)
    {
        // Guards against a second Dispose disposing the model or detaching handlers twice.
        if (IsDisposed) return;

        if (disposing)
        {
            SliderModel.Dispose();
            UnregisterEvents();
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Properties

    #region LowerValue

    /// <summary>
    /// The current lower magnitude of the range control.
    /// </summary>
    /// <value>The lower value of the range.</value>
    /// <remarks>The <see cref="LowerValue"/> and <see cref="UpperValue"/> are limit the allowable range of values.</remarks>
    [C1Category("Data")]
    [C1Description("C1RangeSlider.LowerValue", "The current lower magnitude of the range control.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(0)]
    public double LowerValue
    {
        // LowerValue and UpperValue map to the model's Minimum and Maximum, while Minimum and
        // Maximum below map to the model's UpperValue and LowerValue; a change here must keep
        // these pairings as written.
        get { return SliderModel.Minimum; }
        set { SliderModel.Minimum = value; }
    }

    #endregion

    #region UpperValue

    /// <summary>
    /// The current upper magnitude of the range control.
    /// </summary>
    /// <remarks>The <see cref="LowerValue"/> and <see cref="UpperValue"/> are limit the allowable range of values.</remarks>
    [C1Category("Data")]
    [C1Description("C1RangeSlider.UpperValue", "The current upper magnitude of the range control.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(100)]
        public double UpperValue
    {
        get { return SliderModel.Maximum; }
        set { SliderModel.Maximum = value; }
    }

    #endregion

    #region Minimum

    /// <summary>
    /// The minimum possible value of the range element.
    /// </summary>
    /// <value>The minimum possible value of the range element.</value>
    [C1Category("Data")]
    [C1Description("C1RangeSlider.Minimum", "The minimum possible value of the range element.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(0)]
    public double Minimum
    {
        // Reads and writes the model's UpperValue, not its Minimum.
        get { return SliderModel.UpperValue; }
        set { SliderModel.UpperValue = value; }
    }

    #endregion

    #region Maximum

    /// <summary>
    /// The maximum possible value of the range element.
    /// </summary>
    /// <value>The maximum possible value of the range element.</value>
    [C1Category("Data")]
    [C1Description("C1RangeSlider.Maximum", "The maximum possible value of the range element.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(100)]
    public double Maximum
    {
        // Reads and writes the model's LowerValue, not its Maximum.
        get { return SliderModel.LowerValue; }
        set { SliderModel.LowerValue = value; }
    }

    #endregion

    #region SmallChange

    /// <summary>
    /// Gets or sets the SmallChange property.
    /// </summary>
    [C1Category("Data")]
    [C1Description("C1RangeSlider.SmallChange", "The value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a small distance.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(0.1)]
    public double SmallChange
    {
        get { return SliderModel.SmallChange; }
        set { SliderModel.SmallChange = value; }
    }

    #endregion

    #region LargeChange

    /// <summary>
    /// Gets or sets the LargeChange property.
    /// </summary>
    [C1Category("Data")]
    [C1Description("C1RangeSlider.LargeChange", "The value to be added to or subtracted from the LowerValue or UpperValue properties when the lower value thumb or upper value thumb is moved a large distance.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(5)]
    public double LargeChange
    {
        get { return SliderModel.LargeChange; }
        set { SliderModel.LargeChange = value; }
    }

    #endregion
    
    #region Orientation
    
    /// <summary>
    /// Gets or sets the orientation indicating whether <see cref="RangeSliderControl"/> is positioned horizontally or vertically.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RangeSlider.Orientation", "A value indicating the horizontal or vertical orientation of the control.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(Orientation.Horizontal)]
    public Orientation Orientation
    {
        get { return SliderModel.Orientation; }
        set 
        { 
            // OrientationChanged is raised only on a real change.
            if (SliderModel.Orientation != value)
            {
                SliderModel.Orientation = value;
                OnOrientationChanged(EventArgs.Empty);
            }
        }
    }

    #endregion

    #region IsDirectionReversed

    /// <summary>
    /// Gets or sets a value that indicates the direction of increasing value has been flipped.
    /// </summary>
    /// <value>
    /// <b>true</b> if the direction of increasing value has been flipped; otherwise, <b>false</b>.
    /// </value>
    [C1Category("Behavior")]
    [C1Description("C1RangeSlider.IsDirectionReversed", "The direction of increasing value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(false)]
    public bool IsDirectionReversed
    {
        get { return SliderModel.IsDirectionReversed; }
        set 
        { 
            // DirectionChanged is raised only on a real change; Tab also sets the model's
            // direction through SetDirectionReversed without raising this event.
            if (SliderModel.IsDirectionReversed != value)
            {
                SliderModel.IsDirectionReversed = value;
                OnDirectionChanged(EventArgs.Empty);
            }
        }
    }

    #endregion

    #region ScrollBehavior
    
    /// <summary>
    /// Gets or sets the <see cref="RangeSliderScrollBehavior"/> indicating how thumbs will be moved when mouse click will be performed outside thumb area.
    /// </summary>
    [C1Category("Behavior")]
    [C1Description("C1RangeSlider.ScrollBehavior", "A value indicating how thumbs will be moved when mouse click will be performed outside thumb area.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(RangeSliderScrollBehavior.ThumbDirect)]
    public RangeSliderScrollBehavior ScrollBehavior
    {
        get { return SliderModel.ScrollBehavior; }
        set { SliderModel.ScrollBehavior = value; }
    }

    #endregion

    #region LowerThumbPath

    /// <summary>
    /// Determines the visual appearance for the lower value thumb in the <see cref="RangeSliderControl"/> element. <see cref="GraphicsPath"/> path defines base position for lower value thumb
    /// and does not consiser snapping.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RangeSlider.LowerThumbPath", "The custom thumb path for lower value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(null)]
    [Browsable(false)]
    public GraphicsPath LowerThumbPath
    {
        get { return SliderModel.LowerThumbPath; }
        set { SliderModel.LowerThumbPath = value; }
    }

    #endregion

    #region UpperThumbPath

    /// <summary>
    /// Determines the visual appearance for the upper value thumb in the <see cref="RangeSliderControl"/> element. <see cref="GraphicsPath"/> path defines base position for upper value thumb
    /// and does not consiser snapping.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RangeSlider.UpperThumbPath", "The custom thumb path for upper value.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [MergableProperty(true)]
    [DefaultValue(null)]
    [Browsable(false)]
    public GraphicsPath UpperThumbPath
    {
        get { return SliderModel.UpperThumbPath; }
        set { SliderModel.UpperThumbPath = value; }
    }

    #endregion
    #region Styles
    /// <summary>
    /// Gets <see cref="RangeSliderControl"/> custom styles.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("C1RangeSlider.Styles", "The C1RangeSlider styles.")]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RangeSliderStyles Styles
    {
        get
        {
            return ThemeProvider.CurrentTheme as RangeSliderStyles;
        }
        set
        {
            // Copies into the current theme instead of replacing it, so the provider keeps one
            // style object; the same object is skipped.
            if (ThemeProvider.CurrentTheme != value)
                ThemeProvider.CurrentTheme.Copy(value);
        }
    }
    #endregion

    #region DefaultSize
    /// <summary>
    /// Gets the default size of the control.
    /// </summary>
    protected override Size DefaultSize
    {
        get
        {
            return UiMetrics.ButtonSize;
        }
    }
    #endregion
    #region NormalizedRangeSlider

    C1.Framework.Element IRangeSlider.OwnerElement
    {
        get { return CapturedElement; }
        set { CapturedElement = value; }
    }

    internal IRangeSliderCore SliderModel
    {
        get { return _rangeSliderHolder; }
    }
    #endregion

    #endregion

    #region EventsRegister
    private void RegisterEvents()
    {
        // PositionChanged feeds the upper-value events and ScrollChanged the lower-value ones;
        // UnregisterEvents must mirror this pairing.
        SliderModel.PositionChanged += new EventHandler(RaiseUpperValueChanged);
        SliderModel.ScrollChanged += new EventHandler(RaiseLowerValueChanged);
    }

    private void UnregisterEvents()
    {
        // Removing a new delegate works because delegate equality compares target and method, so
        // it matches the one added in RegisterEvents.
        SliderModel.PositionChanged -= new EventHandler(RaiseUpperValueChanged);
        SliderModel.ScrollChanged -= new EventHandler(RaiseLowerValueChanged);
    }
    #endregion

    #region Themes
    /// <summary>
    /// This method is used to apply style to the control.
    /// </summary>
    protected override void ApplyStyle()
    {
        SliderModel.ApplyStyle(this.Styles);
    }
    #endregion

    #region GrabFocus
    protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
    {
        base.OnPreviewKeyDown(e);

        Keys key = e.KeyCode;
        bool shift = ((e.Modifiers & Keys.Shift) != 0);
        // needGrab is true when Tab would move toward the other thumb: plain Tab while the lower
        // thumb is not active, or Shift+Tab while it is. Then Tab stays inside the control instead
        // of leaving it.
        bool needGrab = SliderModel.LowerThumb != null && ((!shift && !SliderModel.LowerThumb.IsActive) || (shift && SliderModel.LowerThumb.IsActive));
        if ((key == Keys.Tab && TabStop && needGrab)
            || key == Keys.Left || key == Keys.Up || key == Keys.Right || key == Keys.Down)
        {
            // Arrow keys are always marked as input keys so they reach OnKeyDown rather than
            // moving focus.
            e.IsInputKey = true;
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        if (e.KeyCode == Keys.Tab)
        {
            // Shift+Tab passes false and plain Tab passes true.
            SliderModel.SetDirectionReversed((e.Modifiers & Keys.Shift) == 0);
        }
        else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
        {
            // Left and Down call SetThumbValue and Right and Up call MoveThumbBy, all with
            // SmallChange on the lower thumb; PageUp and PageDown do the same with LargeChange.
            SliderModel.SetThumbValue(SmallChange, SliderModel.LowerThumb);
        }
        else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
        {
            SliderModel.MoveThumbBy(SmallChange, SliderModel.LowerThumb);
        }
        else if (e.KeyCode == Keys.PageDown)
        {
            SliderModel.MoveThumbBy(LargeChange, SliderModel.LowerThumb);
        }
        else if (e.KeyCode == Keys.PageUp)
        {
            SliderModel.SetThumbValue(LargeChange, SliderModel.LowerThumb);
        }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);

        // A positive wheel delta calls MoveThumbBy and any other delta, zero included, calls
        // SetThumbValue, both with SmallChange on the lower thumb; the size of the delta is not
        // used.
        if (e.Delta > 0)
        {
              SliderModel.MoveThumbBy(SmallChange, SliderModel.LowerThumb);
        } 
        else 
        {
              SliderModel.SetThumbValue(SmallChange, SliderModel.LowerThumb);
        }


    }
    #endregion

    #region Accessibility

    #region CreateAccessibilityInstance
    /// <summary>
    /// Creates a new accessibility object for this <see cref="RangeSliderControl"/> instance.
    /// </summary>
    /// <returns></returns>
    protected override AccessibleObject CreateAccessibilityInstance()
    {
        return new RangeSliderAccessibleObject(this);
    }
    #endregion

    #region OnGotFocus
    protected override void OnGotFocus(EventArgs e)
    {
        if (IsDisposed)
            return;

        // On focus with no focused element, focus goes to the root element so keyboard input has a
        // target.
        if (FocusedElement == null)
            Focus(Element);            

        base.OnGotFocus(e);
    }
    #endregion

    #endregion

    #region internal
    /// <summary>
    /// UI Automation is off for this control and CreateUiaControl returns null; accessibility comes
    /// from RangeSliderAccessibleObject.
    /// </summary>
    internal override bool IsUiaEnabled { get { return false; } }
    #endregion

    #region ** UIAutomation
    protected override UiaControl CreateUiaControl()
    {
        return null;
    }
    #endregion
}
