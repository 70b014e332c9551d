/*
 * Three input elements that share one styling scheme: a thumb for a range slider, an entry in a
 * split button's drop-down list, and a split button with a main area and a separate drop-down
 * arrow part. Each builds named state styles ("Default", "Hot", "Pressed", "HotPressed",
 * "Disabled") in ApplyStyle. GetActualStyle then picks one of them from the hot, pressed and
 * enabled flags, and UpdateStyle copies its colors, brushes and borders onto the named child
 * styles while rendering. ApplyStyle therefore has to run before the elements are drawn. The thumb
 * sends drag positions and tooltip requests to the RangeSlider that contains it, and the split
 * button item chooses its layout from whether its drop-down has items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;

#nullable disable
/// <summary>
/// A draggable slider thumb. It holds its own value, raises ValueChanged2 on every change and once
/// more after a drag, and reports itself to accessibility tools as a slider named after its
/// position.
/// </summary>
internal class RangeSliderThumb : InputPanel, IRangeThumb, IStylable, IDisposable, IToolTipElement, C1.Framework.Accessibility.IAccessibleElement
{
  /// <summary>
  /// Filled lazily by the Slider property from the parent chain.
  /// </summary>
  private RangeSlider slider;
  private double currentValue;
  /// <summary>
  /// Set by every change to Value so that OnMouseUp can raise ValueChanged2 a last time when a
  /// press ends; cleared on every mouse-up.
  /// </summary>
  private bool valueChangedPending;
  /// <summary>
  /// Used as the accessible name and as the thumb identifier passed to the slider's tooltip event.
  /// </summary>
  private readonly string thumbName;
  /// <summary>
  /// Set only for the Rounded thumb type; while it is null, UpdateThumbIcon does nothing.
  /// </summary>
  private C1CompositeIcon thumbIcon;

  public event EventHandler ValueChanged2;

  protected void OnValueChanged()
  {
    // Copying the handler to a local before the null check means a handler removed between the
    // check and the call cannot cause a null invocation.
    EventHandler valueChanged = this.ValueChanged2;
    if (valueChanged == null)
      return;
    valueChanged((object) this, EventArgs.Empty);
  }

  public RangeSliderThumb(bool isUpper = false)
  {
    this.AccessibleObject = new C1.Framework.Accessibility.ElementAccessibleObject(this);
    // IsActive marks the upper thumb; OnMouseMove uses it to choose the drag offset, and the
    // accessible Value setter uses it to choose UpperValue or LowerValue.
    this.IsActive = isUpper;
    if (this.IsActive)
      this.thumbName = "UpperThumb";
    else
      this.thumbName = "LowerThumb";
    this.HitTestable = true;
  }

  public bool IsActive { get; private set; }

  /// <summary>
  /// Pixel offset of the thumb inside the slider's content bounds, written during a drag by
  /// OnMouseMove.
  /// </summary>
  public int ThumbIndex { get; set; }

  /// <summary>
  /// Optional outline; when it is set, RenderContent fills and strokes this shape instead of the
  /// default content.
  /// </summary>
  public GraphicsPath ThumbPath { get; set; }

  public double Value
  {
    get => this.currentValue;
    set
    {
      // Exact double comparison: assigning the current value raises no event and leaves the
      // pending flag as it is.
      if (value == this.currentValue)
        return;
      this.currentValue = value;
      this.valueChangedPending = true;
      this.OnValueChanged();
    }
  }

  /// <summary>
  /// The element's own style is named "Thumb" and gets the base thumb settings. Each state style
  /// gets the base settings first and its state overrides second, so the state values win. Every
  /// style is scaled to the device DPI.
  /// </summary>
  public override void ApplyStyle(C1.Win.Themes.BaseStyle style)
  {
    base.ApplyStyle(style);
    RangeSliderThumbStyle thumb = ((RangeSliderStyles) style).Thumb;
    // Clearing children first lets ApplyThumbType add a fresh icon element, so applying a style
    // again replaces the icon instead of stacking a second one.
    this.Children.Clear();
    Style dynamicStyle = this.Style;
    dynamicStyle.Name = "Thumb";
    thumb.ApplyToStyle(dynamicStyle);
    this.ApplyThumbType(thumb.ThumbType);
    this.ScaleToDeviceDPI(dynamicStyle);
    Style dstStyle1 = this.CreateStyle("Default");
    thumb.ApplyToStyle(dstStyle1);
    thumb.Default.ApplyToStyle(dstStyle1);
    this.ScaleToDeviceDPI(dstStyle1);
    Style dstStyle2 = this.CreateStyle("Hot");
    thumb.ApplyToStyle(dstStyle2);
    thumb.Hot.ApplyToStyle(dstStyle2);
    this.ScaleToDeviceDPI(dstStyle2);
    Style dstStyle3 = this.CreateStyle("Pressed");
    thumb.ApplyToStyle(dstStyle3);
    thumb.Pressed.ApplyToStyle(dstStyle3);
    this.ScaleToDeviceDPI(dstStyle3);
    Style dstStyle4 = this.CreateStyle("HotPressed");
    thumb.ApplyToStyle(dstStyle4);
    thumb.HotPressed.ApplyToStyle(dstStyle4);
    this.ScaleToDeviceDPI(dstStyle4);
    Style dstStyle5 = this.CreateStyle("Disabled");
    thumb.ApplyToStyle(dstStyle5);
    thumb.Disabled.ApplyToStyle(dstStyle5);
    this.ScaleToDeviceDPI(dstStyle5);
  }

  /// <summary>
  /// For Rounded, the thumb drops its own border and is drawn by a composite icon with three parts:
  /// child 0 is the border, child 1 the background and child 2 the center mark. Each part gets a
  /// named style that UpdateStyle colors from the current "Thumb" state. Any other type freezes the
  /// style with null.
  /// </summary>
  private void ApplyThumbType(ThumbType thumbType)
  {
    if (thumbType == ThumbType.Rounded)
    {
      this.Style.Border = new C1.Framework.Thickness(0);
      this.Style.Freeze(DynamicStyle.Empty);
      this.thumbIcon = (C1CompositeIcon) StandardIcons.ThumbIcon;
      IconElement iconElement = IconElement.CreateElement(this.thumbIcon);
      Element child1 = iconElement.Children[0];
      Style style1 = new Style(child1);
      style1.Name = "BorderIcon";
      child1.Style = style1;
      ((PathIconElement) child1).AllowSmoothing = true;
      Element child2 = iconElement.Children[1];
      Style style2 = new Style(child2);
      style2.Name = "BackIcon";
      child2.Style = style2;
      Element child3 = iconElement.Children[2];
      Style style3 = new Style(child3);
      style3.Name = "MarkIcon";
      child3.Style = style3;
      this.AddChild(iconElement, DockStyle.Fill);
      this.UpdateThumbIcon();
    }
    else
      this.Style.Freeze((DynamicStyle) null);
  }

  /// <summary>
  /// Priority is disabled, then pressed, then hot, then default; pressed with the pointer still
  /// over the thumb gives "HotPressed", and pressed with the pointer outside gives "Pressed". Any
  /// name other than "Thumb" returns null, so callers pass "Thumb".
  /// </summary>
  protected override Style GetActualStyle(string name)
  {
    if (name == "Thumb")
    {
      if (!this.IsEnabled)
        return this.GetStyle("Disabled");
      return this.IsPressed ? this.GetStyle(this.IsHot ? "HotPressed" : "Pressed") : (this.IsHot ? this.GetStyle("Hot") : this.GetStyle("Default"));
    }
    return (Style) null;
  }

  /// <summary>
  /// The "Thumb" style takes brush and border from the state style, while the icon parts take a
  /// single color each: BackIcon the back color, MarkIcon the fore color, BorderIcon the border
  /// color. Names not handled here go to the base class.
  /// </summary>
  protected override bool UpdateStyle(DynamicStyle style, Element element)
  {
    if (style.Name == "Thumb")
    {
      Style actualStyle = this.GetActualStyle(style.Name);
      style.BackBrushProvider = actualStyle.BackBrushProvider;
      style.Border = actualStyle.Border;
      style.BorderBrush = actualStyle.BorderBrush;
      return true;
    }
    if (style.Name == "BackIcon")
    {
      style.ForeColor = this.GetActualStyle("Thumb").BackColor;
      return true;
    }
    if (style.Name == "MarkIcon")
    {
      style.ForeColor = this.GetActualStyle("Thumb").ForeColor;
      return true;
    }
    if (!(style.Name == "BorderIcon"))
      return base.UpdateStyle(style, element);
    Color borderColor = this.GetActualStyle("Thumb").BorderColor;
    style.ForeColor = borderColor;
    return true;
  }

  public override void Render(Graphics graphics, Rectangle bounds)
  {
    // Refreshing the center glyph before drawing keeps it matched to the current hot or pressed
    // state.
    this.UpdateThumbIcon();
    base.Render(graphics, bounds);
  }

  public override void OnMouseMove(MouseEventArgs e)
  {
    RangeSlider rangeSlider = this.Slider;
    Rectangle contentBounds = rangeSlider.ContentBounds;
    // Only a left-button drag that started on this thumb moves it.
    if (!this.IsPressed || e.Button != MouseButtons.Left)
      return;
    // The offset side depends on the slider direction XOR upper thumb, and horizontally also XOR
    // right-to-left. For example, with width 10, e.X 100 and content X 20: flag false gives 80 - 5
    // = 75, flag true gives 80 - 15 = 65.
    bool flag = rangeSlider.IsDirectionReversed ^ this.IsActive;
    if (rangeSlider.Orientation == Orientation.Horizontal)
    {
      flag ^= this.RightToLeft;
      this.ThumbIndex = e.X - contentBounds.X;
      this.ThumbIndex -= flag ? (int) (1.5 * (double) this.Width) : (int) (0.5 * (double) this.Width);
    }
    else
    {
      this.ThumbIndex = e.Y - contentBounds.Y;
      this.ThumbIndex -= flag ? (int) (0.5 * (double) this.Height) : (int) (1.5 * (double) this.Height);
    }
    // The slider is told which thumb is moving, and the dirty flag forces a new layout at the new
    // index.
    this.Slider.FocusThumb(this);
    this.SetDirty(true);
  }

  public override void OnMouseDown(MouseEventArgs e)
  {
    base.OnMouseDown(e);
    this.Slider.LowerThumb = this;
  }

  public override void OnMouseUp(MouseEventArgs e)
  {
    base.OnMouseUp(e);
    // Raises ValueChanged2 a last time for a press during which the value changed, then clears the
    // flag in every case.
    if (this.valueChangedPending)
      this.OnValueChanged();
    this.valueChangedPending = false;
  }

  public override void RenderContent(Graphics graphics, Rectangle bounds)
  {
    if (this.ThumbPath == null)
    {
      base.RenderContent(graphics, bounds);
    }
    else
    {
      // The clone is transformed, so the shared ThumbPath keeps its original coordinates.
      using (GraphicsPath graphicsPath = (GraphicsPath) this.ThumbPath.Clone())
      {
        using (Matrix matrix = new Matrix())
        {
          Style actualStyle = this.GetActualStyle("Thumb");
          // Half of the larger border dimension, with integer division: a border of 3 gives 1. It
          // is used both as the pen width and as the inset that keeps the stroke inside the
          // bounds.
          int num = Math.Max(actualStyle.Border.Width / 2, actualStyle.Border.Height / 2);
          RectangleF pathBounds = graphicsPath.GetBounds();
          matrix.Translate((float) bounds.X, (float) bounds.Y);
          // Matrix calls prepend by default, so points are scaled first and then shifted to the
          // bounds origin. For example, bounds of 20x20, a border of 2 and path bounds of 10x10
          // give a scale of 19/10 = 1.9 on each axis.
          matrix.Scale((float) (bounds.Width - num) / pathBounds.Width, (float) (bounds.Height - num) / pathBounds.Height);
          graphicsPath.Transform(matrix);
          graphics.FillPath(actualStyle.BackBrushProvider.GetBrush(bounds), graphicsPath);
          Pen pen = new Pen(actualStyle.BorderColor, (float) num);
          try
          {
            graphics.DrawPath(pen, graphicsPath);
          }
          finally
          {
            pen?.Dispose();
          }
        }
      }
    }
  }

  /// <summary>
  /// Picks the center-mark data for icon part 2: pressed wins over hot, and default applies
  /// otherwise. It lays out the host view's root element only while this thumb is dirty.
  /// </summary>
  private void UpdateThumbIcon()
  {
    if (this.thumbIcon == null)
      return;
    C1PathIcon icon = (C1PathIcon) this.thumbIcon.Icons[2];
    icon.Data = C1IconTemplate.ThumbCenterDefault;
    if (this.IsPressed)
      icon.Data = C1IconTemplate.ThumbCenterPressed;
    else if (this.IsHot)
      icon.Data = C1IconTemplate.ThumbCenterHot;
    if (!this.IsDirty)
      return;
    this.HostView?.Element?.Layout();
  }

  /// <summary>
  /// The lookup result is cached once found; a null result is looked up again on the next access.
  /// </summary>
  private RangeSlider Slider => this.slider ?? (this.slider = this.GetParentOfType(typeof (RangeSlider)) as RangeSlider);

  public string ToolTipText
  {
    get
    {
      RangeSlider rangeSlider = this.Slider;
      if (rangeSlider != null)
      {
        // Invariant culture makes the default text use "." as the decimal separator in every
        // locale. The raw double is passed as well for handlers that format it themselves.
        TooltipShowingEventArgs args = new TooltipShowingEventArgs(this.thumbName, this.Value.ToString((IFormatProvider) CultureInfo.InvariantCulture), (object) this.Value);
        rangeSlider.OnTooltipShowing(args);
        // A handler may replace the text or cancel, and cancelling shows an empty tooltip.
        return args.Cancel ? string.Empty : args.ToolTip;
      }
      return string.Empty;
    }
  }

  C1.Framework.Element C1.Framework.Accessibility.IAccessibleElement.Element => this;

  public AccessibleObject AccessibleObject { get; }

  AccessibleRole C1.Framework.Accessibility.IAccessibleElement.Role => AccessibleRole.Slider;

  string C1.Framework.Accessibility.IAccessibleElement.Name => this.thumbName;

  string C1.Framework.Accessibility.IAccessibleElement.Value
  {
    // Formats with the current culture, unlike the tooltip text.
    get => this.Value.ToString();
    set
    {
      double result;
      // Text that does not parse as a double is ignored without an error.
      if (!double.TryParse(value, out result))
        return;
      RangeSlider parentOfType = (RangeSlider) this.GetParentOfType(typeof (RangeSlider));
      // The new value goes through the slider's UpperValue or LowerValue, not straight into this
      // thumb's Value.
      if (this.IsActive)
        parentOfType.UpperValue = result;
      else
        parentOfType.LowerValue = result;
    }
  }

  AccessibleStates C1.Framework.Accessibility.IAccessibleElement.State
  {
    get
    {
      AccessibleStates accessibleStates = AccessibleStates.None;
      if (this.Focusable)
      {
        accessibleStates |= AccessibleStates.Focusable;
        // Focused is reported from the slider's focus, not from which thumb was last used.
        if (this.Slider.Focused)
          accessibleStates |= AccessibleStates.Focused;
      }
      return accessibleStates;
    }
  }

  List<C1.Framework.Accessibility.IAccessibleElement> C1.Framework.Accessibility.IAccessibleElement.Children => (List<C1.Framework.Accessibility.IAccessibleElement>) null;

  string C1.Framework.Accessibility.IAccessibleElement.DefaultAction => string.Empty;

  void C1.Framework.Accessibility.IAccessibleElement.DoDefaultAction()
  {
  }

  void C1.Framework.Accessibility.IAccessibleElement.Focus() => this.Focus();
}

/// <summary>
/// A drop-down entry laid out in a one-row, three-column grid: an icon column 22 pixels wide, a
/// text column, and an arrow column. When its drop-down has items, the text and arrow are replaced
/// by a one-pixel line spanning the grid past the icon column.
/// </summary>
internal class SplitButtonItem3 : LabeledButtonElement, ISplitButtonPart, IDisposable
{
  private readonly TextElement textElement;
  private readonly StackPanel iconPanel;
  /// <summary>
  /// Centers iconPanel inside column 0; LayoutChildren squares the icon to the size of this host.
  /// </summary>
  private readonly StackPanel iconHost;
  private readonly StackPanel arrowPanel;
  private readonly C1.Framework.GridPanel grid;
  private readonly IconElement arrowIconElement;
  private readonly StackPanel separatorLine;
  private C1Icon icon;
  private bool isFocused;
  private bool isPressed;
  private ISplitButtonDropDown dropDown;
  private bool disposed;
  /// <summary>
  /// True while the separator layout is in place; only UpdateLayoutMode changes it, together with
  /// the matching layout.
  /// </summary>
  private bool isSeparator;

  public SplitButtonItem3(ISplitButtonDropDown dropDown)
  {
    this.dropDown = dropDown;
    this.grid = new C1.Framework.GridPanel();
    // The grid needs three columns before ApplyItemLayout runs, because that method writes to
    // Columns[1] and Columns[2].
    this.Children.Add(this.grid);
    this.grid.Rows.Add();
    this.iconPanel = new StackPanel();
    Style style1 = new Style(this.iconPanel);
    style1.Name = "IconPanel";
    this.iconPanel.Style = style1;
    this.iconHost = new StackPanel()
    {
      Style = new Style()
      {
        HorizontalAlignment = Alignment.Center,
        VerticalAlignment = Alignment.Center
      }
    };
    this.iconHost.Children.Add(this.iconPanel);
    this.grid.Columns.Add();
    // Unscaled width; RescaleConstantsForDpi scales it again when the DPI changes.
    this.grid.Columns[0].Width = 22;
    this.grid[0, 0].Element = this.iconHost;
    this.textElement = new TextElement();
    this.grid.Columns.Add();
    this.arrowPanel = new StackPanel()
    {
      Style = new Style()
      {
        HorizontalAlignment = Alignment.Center,
        VerticalAlignment = Alignment.Center
      }
    };
    C1PathIcon rightArrow = StandardIcons.ArrowRightIcon;
    rightArrow.Size = UiMetrics.ArrowRightSize;
    this.arrowIconElement = IconElement.CreateElement(rightArrow);
    this.arrowIconElement.Style = new Style()
    {
      ImageAllowFlip = true
    };
    this.arrowPanel.Children.Add(this.arrowIconElement);
    this.grid.Columns.Add();
    // Width is set in Layout once the grid width is known.
    this.separatorLine = new ColumnPanel() { Height = 1 };
    Style style2 = new Style(this.separatorLine);
    style2.Name = "SeparatorLine";
    style2.Padding = C1.Framework.Thickness.Empty;
    this.separatorLine.Style = style2;
    this.ApplyItemLayout();
    // Hides the right arrow; IsHovered is the inverse of the arrow panel's visibility.
    this.IsHovered = true;
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize((object) this);
  }

  /// <summary>
  /// Can be called more than once because of the disposed flag. Clearing Icon through its setter
  /// also releases a bitmap that was fetched from an ImageList.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    if (this.disposed)
      return;
    if (disposing)
    {
      this.dropDown = (ISplitButtonDropDown) null;
      this.iconHost?.Style.Dispose();
      this.iconHost?.Children.Clear();
      this.iconPanel?.Style.Dispose();
      this.iconPanel?.Children.Clear();
      this.arrowIconElement?.Style.Dispose();
      this.arrowPanel?.Style.Dispose();
      this.arrowPanel?.Children.Clear();
      this.Icon = (C1Icon) null;
      this.Style?.Dispose();
    }
    this.disposed = true;
  }

  public string Text
  {
    get => this.textElement.Text;
    set
    {
      // Only a real change to the text rechecks the layout mode.
      if (!(this.textElement.Text != value))
        return;
      this.textElement.Text = value;
      this.UpdateLayoutMode();
    }
  }

  public C1Icon Icon
  {
    get => this.icon;
    set
    {
      if (this.icon == value)
        return;
      // The outgoing icon's Source is released only when it came from an ImageList, which is the
      // case in which UpdateIcon assigned it.
      if (this.icon is C1BitmapIcon bitmapIcon && bitmapIcon.ImageList is ImageList)
        bitmapIcon.Source.Dispose();
      this.icon = value;
      this.UpdateIcon();
    }
  }

  /// <summary>
  /// Besides rebuilding any icon, it controls the check mark that UpdateIcon shows when no icon is
  /// set.
  /// </summary>
  public bool IsPressed3
  {
    get => this.isPressed;
    set
    {
      if (this.isPressed == value)
        return;
      this.isPressed = value;
      this.UpdateIcon();
    }
  }

  public bool IsFocused
  {
    get => this.isFocused;
    set
    {
      if (this.isFocused == value)
        return;
      this.isFocused = value;
      this.Invalidate();
    }
  }

  public bool IsHovered
  {
    get => !this.arrowPanel.Visible;
    set => this.arrowPanel.Visible = !value;
  }

  public ISplitButtonDropDown GetDropDown() => this.dropDown;

  public C1.Framework.Element GetElement() => this;

  public event EventHandler Collapsed;

  private void OnHotChanged()
  {
    // Hot-state changes are published through the Collapsed event.
    EventHandler hotChanged = this.Collapsed;
    if (hotChanged == null)
      return;
    hotChanged((object) this, EventArgs.Empty);
  }

  public override void Layout(Graphics graphics)
  {
    // A clean item skips the whole pass, including the layout-mode check.
    if (!this.IsDirty)
      return;
    this.UpdateLayoutMode();
    base.Layout(graphics);
    // Width left of the icon column, for example a grid 150 wide with a 22-wide icon column gives
    // 128. Children are realigned only when the line actually has to change width.
    int num = this.grid.Width - this.grid.Columns[0].Width;
    if (this.isSeparator && num != this.separatorLine.Width)
    {
      this.separatorLine.Width = num;
      this.AlignChildren(graphics);
    }
    this.SetDirty(false);
  }

  protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
  {
    base.RescaleConstantsForDpi(oldDpi, newDpi);
    // Separator padding is set first, and the item padding and arrow column below overwrite it
    // unless the separator layout is active.
    this.Style.Padding = this.ScaleToDeviceDPI(new C1.Framework.Thickness(0, 1));
    this.separatorLine.Height = this.ScaleToDeviceDPI(1);
    this.grid.Columns[0].Width = this.ScaleToDeviceDPI(22);
    if (this.isSeparator)
      return;
    this.Style.Padding = this.ScaleToDeviceDPI(new C1.Framework.Thickness(0, 4));
    this.grid.Columns[2].Width = this.ScaleToDeviceDPI(22);
  }

  protected override void OnStateChanged(Element.ElementFlags flags)
  {
    base.OnStateChanged(flags);
    // Raises the event when IsHot disagrees with the Hot bit of the passed flags. For example,
    // IsHot true with flags lacking Hot raises it, while both being true does not.
    if (this.IsHot ^ (flags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot)
      this.OnHotChanged();
  }

  public override void OnMouseEnter(EventArgs e)
  {
    // ScrollOffset is compared with the current UTC tick count. A hover within 1,500,000 ticks
    // (0.15 s) of that value is ignored, so content moving under a still pointer does not
    // highlight items.
    if (this.GetParentOfType(typeof (IScrollableContainer)) is IScrollableContainer parentOfType && Math.Abs(DateTime.UtcNow.Ticks - parentOfType.ScrollOffset) < 1500000L)
      return;
    base.OnMouseEnter(e);
  }

  protected override void LayoutChildren(Graphics graphics)
  {
    base.LayoutChildren(graphics);
    if (this.iconPanel.Children.Count <= 0)
      return;
    // The icon is made square at the smaller side of its host, for example 22x16 gives 16x16.
    int length = Math.Min(this.iconHost.Height, this.iconHost.Width);
    this.iconPanel.Children[0].Size = new Size(length, length);
  }

  protected override void OnClick()
  {
    // An entry whose drop-down has items does not raise Click.
    if (this.dropDown.HasItems)
      return;
    base.OnClick();
  }

  /// <summary>
  /// Switches to the separator layout when the drop-down gains items and back to the item layout
  /// when it has none. Each switch happens only on an actual change, so repeated calls rebuild
  /// nothing.
  /// </summary>
  private void UpdateLayoutMode()
  {
    if (this.dropDown.HasItems && !this.isSeparator)
    {
      this.isSeparator = true;
      this.ApplySeparatorLayout();
    }
    if (this.dropDown.HasItems || !this.isSeparator)
      return;
    this.isSeparator = false;
    this.ApplyItemLayout();
  }

  /// <summary>
  /// Replaces the element's own style. The arrow column collapses to width 0, the line takes the
  /// text column, and the arrow cell is emptied.
  /// </summary>
  private void ApplySeparatorLayout()
  {
    this.Style?.Dispose();
    this.Style = new Style()
    {
      Padding = new C1.Framework.Thickness(0, 1),
      HorizontalAlignment = Alignment.Spread
    };
    // Width 0 keeps the line's column running to the grid edge, which is the span Layout measures.
    this.grid.Columns[2].Width = 0;
    this.separatorLine.Height = this.ScaleToDeviceDPI(1);
    this.grid[0, 1].Element = this.separatorLine;
    this.grid[0, 2].Element = (Element) null;
  }

  private void ApplyItemLayout()
  {
    // The old style is disposed before it is replaced, so margins and corners set by ApplyStyle do
    // not carry over to the new one.
    this.Style?.Dispose();
    this.Style = new Style(this)
    {
      Name = "Item",
      Padding = new C1.Framework.Thickness(0, 4),
      HorizontalAlignment = Alignment.Spread
    };
    this.grid.Columns[1].Width = -1;
    this.grid.Columns[2].Width = this.ScaleToDeviceDPI(22);
    this.grid[0, 1].Element = this.textElement;
    this.grid[0, 2].Element = this.arrowPanel;
  }

  /// <summary>
  /// Only the item margins and corners are taken from the theme.
  /// </summary>
  public void ApplyStyle(SplitButtonStyles styles)
  {
    this.Style.Margins = styles.Item.Margins;
    this.Style.Corners = styles.Item.Corners;
  }

  private void UpdateIcon()
  {
    ElementExtensions.ClearChildren(this.iconPanel);
    if (this.icon != null)
    {
      if (this.icon is C1BitmapIcon bitmapIcon && bitmapIcon.ImageList is ImageList imageList)
      {
        // A non-negative ImageIndex takes priority over ImageKey.
        if (bitmapIcon.ImageIndex > -1)
          bitmapIcon.Source = imageList.Images[bitmapIcon.ImageIndex];
        else
          bitmapIcon.Source = imageList.Images[bitmapIcon.ImageKey];
      }
      IconElement iconElement = IconElement.CreateElement(this.icon);
      // If no element can be built for the icon, the panel stays empty.
      if (iconElement != null)
      {
        this.iconPanel.Children.Add(iconElement);
        return;
      }
    }
    else
    {
      // With no icon, a check mark is shown only while IsPressed3 is true.
      if (!this.IsPressed3)
        return;
      C1Icon checkIcon = StandardIcons.CheckIcon;
      checkIcon.Size = UiMetrics.CheckBoxSize;
      this.iconPanel.Children.Add(IconElement.CreateElement(checkIcon));
    }
  }

  bool ISplitButtonPart.Enabled
  {
    get => this.Enabled;
    set => this.Enabled = value;
  }

  bool ISplitButtonPart.Visible
  {
    get => this.Visible;
    set => this.Visible = value;
  }

  /// <summary>
  /// The entry counts as open while it is hot.
  /// </summary>
  bool ISplitButtonPart.IsOpen => this.IsHot;

  /// <summary>
  /// Subscribing to Expanded subscribes to Click.
  /// </summary>
  event EventHandler ISplitButtonPart.Expanded
  {
    add => this.Click += value;
    remove => this.Click -= value;
  }
}

/// <summary>
/// A split button with a main area and a right-docked drop-down arrow part joined by a one-pixel
/// separator. Styles are chosen per part, so hovering or pressing the arrow highlights only the
/// arrow, while being dropped down shows the whole button pressed.
/// </summary>
internal class SplitButtonElement2 : StyledInputPanel, IDropDownPart, IStyledComponent, ITextPresentation, IStylable, IDisposable
{
  private readonly SplitButtonElement2.DropDownButtonElement dropDownButton;
  private readonly C1.Framework.Element separator;
  private bool isDroppedDown;

  public SplitButtonElement2()
  {
    C1PathIcon arrowIcon = StandardIcons.ArrowDownIcon;
    arrowIcon.Size = UiMetrics.ArrowUpSize;
    this.dropDownButton = new SplitButtonElement2.DropDownButtonElement();
    // Clicks on the arrow part are raised as DropDownClick on the split button.
    this.dropDownButton.Click += new EventHandler(this.OnDropDownButtonClick);
    this.dropDownButton.Children.Add(IconElement.CreateElement(arrowIcon));
    this.AddChild(this.dropDownButton, DockStyle.Right);
    C1.Framework.Element element = new C1.Framework.Element();
    element.Width = this.ScaleToDeviceDPI(1);
    this.separator = element;
    this.AddChild(this.separator, DockStyle.Right);
  }

  protected override void Dispose(bool disposing)
  {
    if (this.IsDisposed)
      return;
    if (disposing)
    {
      this.separator.Style?.Dispose();
      this.dropDownButton.Style?.Dispose();
      // Unhooking the handler stops the button from keeping this element reachable through its
      // Click event.
      this.dropDownButton.Click -= new EventHandler(this.OnDropDownButtonClick);
      ElementExtensions.ClearChildren(this.dropDownButton);
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// The outer "Button" style gets the theme font, border and corners. "ButtonContent" keeps only
  /// the left corners and the drop-down button only the right ones: corners of (4,4,4,4) give
  /// (4,0,4,0) and (0,4,0,4). The separator gets border (1,1,0,1). The state styles and the
  /// "IsDefault" style follow, and ApplyFocusedStyle runs last.
  /// </summary>
  public override void ApplyStyle(C1.Win.Themes.BaseStyle style)
  {
    base.ApplyStyle(style);
    SplitButtonStyles splitButtonStyles = style as SplitButtonStyles;
    C1.Framework.Corners corners = splitButtonStyles.Corners;
    this.Style.Name = "Button";
    this.Style.Font = splitButtonStyles.Font;
    this.Style.Border = splitButtonStyles.Border;
    this.Style.Corners = corners;
    this.ScaleToDeviceDPI(this.Style);
    if (this.AppliedStyle == null)
      this.AppliedStyle = new Style(this);
    this.AppliedStyle.Name = "ButtonContent";
    this.AppliedStyle.Padding = splitButtonStyles.Padding;
    this.AppliedStyle.Margins = splitButtonStyles.Margins;
    this.AppliedStyle.Corners = new C1.Framework.Corners(corners.LeftTop, 0, corners.LeftBottom, 0);
    this.ScaleToDeviceDPI(this.AppliedStyle);
    if (this.separator.Style == null)
      this.separator.Style = new Style(this);
    this.separator.Style.Name = "Separator";
    this.separator.Style.Border = new C1.Framework.Thickness(1, 1, 0, 1);
    this.ScaleToDeviceDPI(this.separator.Style);
    if (this.dropDownButton.Style == null)
      this.dropDownButton.Style = new Style(this.dropDownButton);
    this.dropDownButton.Style.Name = "DropDownButton";
    this.dropDownButton.Style.Corners = new C1.Framework.Corners(0, corners.RightTop, 0, corners.RightBottom);
    this.dropDownButton.Style.HorizontalAlignment = Alignment.Center;
    this.dropDownButton.Style.VerticalAlignment = Alignment.Center;
    this.dropDownButton.Style.Padding = new C1.Framework.Thickness(4, 0, 3, 0);
    this.ScaleToDeviceDPI(this.dropDownButton.Style);
    Style dstStyle1 = this.CreateStyle("Default");
    splitButtonStyles.Default.ApplyToStyle(dstStyle1);
    dstStyle1.Border = splitButtonStyles.Border;
    this.ScaleToDeviceDPI(dstStyle1);
    Style dstStyle2 = this.CreateStyle("Hot");
    splitButtonStyles.Hot.ApplyToStyle(this.CreateStyle("Hot"));
    dstStyle2.Border = splitButtonStyles.Border;
    this.ScaleToDeviceDPI(dstStyle2);
    Style dstStyle3 = this.CreateStyle("Pressed");
    splitButtonStyles.Pressed.ApplyToStyle(this.CreateStyle("Pressed"));
    dstStyle3.Border = splitButtonStyles.Border;
    this.ScaleToDeviceDPI(dstStyle3);
    Style dstStyle4 = this.CreateStyle("HotPressed");
    splitButtonStyles.HotPressed.ApplyToStyle(this.CreateStyle("HotPressed"));
    dstStyle4.Border = splitButtonStyles.Border;
    this.ScaleToDeviceDPI(dstStyle4);
    Style dstStyle5 = this.CreateStyle("Disabled");
    splitButtonStyles.Disabled.ApplyToStyle(this.CreateStyle("Disabled"));
    dstStyle5.Border = splitButtonStyles.Border;
    this.ScaleToDeviceDPI(dstStyle5);
    Style dstStyle6 = this.CreateStyle("IsDefault");
    splitButtonStyles.Default.ApplyToStyle(dstStyle6);
    this.ScaleToDeviceDPI(dstStyle6);
    dstStyle6.Border = this.ComputeBorderPadding(this.Style);
    // "IsDefault" takes the hot style's border color, so a default button is outlined like a
    // hovered one.
    dstStyle6.BorderColor = dstStyle2.BorderColor;
    base.ApplyFocusedStyle(style);
  }

  /// <summary>
  /// Disabled and dropped-down states win for every part. For example, with the pointer on the
  /// arrow, "ButtonContent" skips the first branch and gets "Default", while "DropDownButton" gets
  /// "Hot". A "Button" request that matches no branch falls through to "Default".
  /// </summary>
  protected override Style GetActualStyle(string name)
  {
    if (!this.IsEnabled)
      return this.GetStyle("Disabled");
    if (this.IsDroppedDown)
      return this.GetStyle("Pressed");
    if (name == "Button" || (name == "ButtonContent" && !this.dropDownButton.IsHot))
    {
      if (this.IsPressed)
        return this.GetStyle(this.IsHot ? "HotPressed" : "Pressed");
      if (this.IsHot)
        return this.GetStyle("Hot");
      if (this.AllowStyling)
        return this.GetStyle("IsDefault");
    }
    if (name == "DropDownButton")
    {
      if (this.dropDownButton.IsPressed)
        return this.GetStyle(this.dropDownButton.IsHot ? "HotPressed" : "Pressed");
      if (this.dropDownButton.IsHot)
        return this.GetStyle("Hot");
      // The arrow uses "IsDefault" only while the main area is neither hot nor pressed.
      if (this.AllowStyling && !this.IsHot && !this.IsPressed)
        return this.GetStyle("IsDefault");
    }
    return this.GetStyle("Default");
  }

  protected override bool UpdateStyle(DynamicStyle style, Element element)
  {
    Style style1 = this.GetStyle("FocusedBorder");
    Style style2 = this.GetActualStyle(style.Name);
    if (style.Name == "Button")
    {
      style.BackBrushProvider = style2.BackBrushProvider;
      style.BackImage = this.HostControl?.BackgroundImage;
      // When the focus cue is shown, the border comes from "FocusedBorder" instead of the state
      // style.
      Style style3 = this.ShowFocusCue ? style1 : style2;
      style.Border = style3.Border;
      style.BorderBrush = style3.BorderBrush;
      return true;
    }
    if (style.Name == "Separator")
    {
      Style actualStyle = this.GetActualStyle("Button");
      style.Border = style2.Border;
      if (this.ShowFocusCue)
      {
        // The separator's left edge follows the button state, and its top and bottom follow the
        // focus border, so the focus outline runs unbroken over the arrow part.
        style.BorderLeft = actualStyle.BorderBrush;
        style.BorderTop = style1.BorderBrush;
        style.BorderBottom = style1.BorderBrush;
      }
      else
        style.BorderBrush = actualStyle.BorderBrush;
      return true;
    }
    if (style.Name == "ButtonContent")
    {
      style.ForeColor = style2.ForeColor;
      return true;
    }
    // The arrow's border starts from the button's state border.
    if (style.Name == "DropDownButton")
    {
      style.BackBrushProvider = style2.BackBrushProvider;
      style.ForeColor = style2.ForeColor;
      Style actualStyle = this.GetActualStyle("Button");
      C1.Framework.Thickness border = actualStyle.Border;
      if (this.ShowFocusCue)
      {
        style.BorderBrush = style1.BorderBrush;
      }
      else
      {
        // Without a focus cue, the default border thickness is subtracted on the top, bottom and
        // right, so a state border of 2 with a default of 1 leaves 1 on those sides.
        C1.Framework.Thickness thickness = this.GetStyle("Default").Border;
        border.Top -= thickness.Top;
        border.Bottom -= thickness.Bottom;
        border.Right -= thickness.Right;
        style.BorderBrush = actualStyle.BorderBrush;
      }
      // The left edge is always 0; the separator element carries the left border.
      border.Left = 0;
      style.Border = border;
      return true;
    }
    return base.UpdateStyle(style, element);
  }

  public C1.Framework.Element GetElement() => this;

  public bool IsDroppedDown
  {
    get => this.isDroppedDown;
    set
    {
      if (this.isDroppedDown == value)
        return;
      this.isDroppedDown = value;
      // While true, GetActualStyle returns "Pressed" for every part, and Invalidate redraws with
      // it.
      this.Invalidate();
    }
  }

  public event EventHandler DropDownClick;

  protected void OnDropDownClick()
  {
    EventHandler dropDownClick = this.DropDownClick;
    if (dropDownClick == null)
      return;
    dropDownClick((object) this, EventArgs.Empty);
  }

  private void OnDropDownButtonClick(object sender, EventArgs e) => this.OnDropDownClick();

  internal SplitButtonElement2.DropDownButtonElement DropDownButton => this.dropDownButton;

  /// <summary>
  /// UseThemeStyles reads and writes IsPressed, and IsThemed below reads and writes IsHot.
  /// </summary>
  bool IStyledComponent.UseThemeStyles
  {
    get => this.IsPressed;
    set => this.IsPressed = value;
  }

  bool IStyledComponent.IsThemed
  {
    get => this.IsHot;
    set => this.IsHot = value;
  }

  void IStyledComponent.ResetStyle() => this.Invalidate();

  /// <summary>
  /// Hit-testable so the arrow part receives its own hot, pressed and click state, which
  /// GetActualStyle reads separately from the main area.
  /// </summary>
  internal class DropDownButtonElement : LabeledButtonElement
  {
    public DropDownButtonElement()
    {
      this.HitTestable = true;
      this.Caption = "DropDownButtonElement";
    }
  }
}
