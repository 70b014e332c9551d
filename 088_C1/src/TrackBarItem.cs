/*
 * Defines a ribbon track-bar item whose settings and event handlers are all stored in a
 * SpinnerSharedItem, reached through SharedState, rather than in fields of its own. InitializeItem
 * creates the TrackBarElement, and InitializeEvents builds the shared item around that element.
 * The Minimum, Maximum and Value setters keep Minimum <= Value <= Maximum by moving the other
 * bounds when one changes. Load and Save move the same numeric settings to and from a "trackBar"
 * XML element. The internal Raise methods are the entry points for firing the public events, and
 * each does nothing once the item is disposed.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

internal class TrackBarItem : RibbonItem2
{
  public TrackBarItem()
  {
  }

  internal override void InitializeItem()
  {
    // The element is stored in XRibbonElement, which the Element property later casts back to
    // TrackBarElement.
    this.XRibbonElement = (XRibbonElement) new TrackBarElement(this);
  }

  internal override void InitializeEvents()
  {
    // Reads Element, so it depends on InitializeItem having already stored the TrackBarElement in
    // XRibbonElement.
    this.SharedItem = new SpinnerSharedItem(this.Element);
  }

  internal override RibbonItemTypeCode GetTypeCode() => RibbonItemTypeCode.TrackBar;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Load(XmlNode node, ISupportDeserialization rc)
  {
    // Each Read below passes the same number that Save passes to Write and that the matching
    // property declares in DefaultValue.
    this.ReadXmlAttributes(node);
    // Minimum is assigned before Maximum and Value. Suppose the XML holds minimum 200 and maximum
    // 300: Minimum 200 first pushes Maximum and Value up to 200, then Maximum becomes 300, and
    // value is range-checked against 200..300.
    this.Minimum = XmlUtil.Read(node, "minimum", 0);
    this.Maximum = XmlUtil.Read(node, "maximum", 100);
    this.Value = XmlUtil.Read(node, "value", 0);
    this.ButtonPressDelay = XmlUtil.Read(node, "buttonPressDelay", 500);
    this.ButtonPressInterval = XmlUtil.Read(node, "buttonPressInterval", 150);
    this.StepFrequency = XmlUtil.Read(node, "stepFrequency", 5);
    this.TickFrequency = XmlUtil.Read(node, "tickFrequency", 25);
    this.Width = XmlUtil.Read(node, "width", 120);
    // Only Load reads "smallChange". When it is present and non-empty, its number replaces the
    // stepFrequency read above, and int.Parse throws if the text is not an integer.
    string s = XmlUtil.Read(node, "smallChange", string.Empty);
    if (s.Length <= 0)
      return;
    this.StepFrequency = int.Parse(s);
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void Save(XmlWriter writer)
  {
    // Save never writes smallChange, so after a reload StepFrequency comes from stepFrequency
    // alone.
    writer.WriteStartElement("trackBar");
    this.WriteXmlAttributes(writer);
    XmlUtil.Write(writer, "minimum", this.Minimum, 0);
    XmlUtil.Write(writer, "maximum", this.Maximum, 100);
    XmlUtil.Write(writer, "value", this.Value, 0);
    XmlUtil.Write(writer, "buttonPressDelay", this.ButtonPressDelay, 500);
    XmlUtil.Write(writer, "buttonPressInterval", this.ButtonPressInterval, 150);
    XmlUtil.Write(writer, "stepFrequency", this.StepFrequency, 5);
    XmlUtil.Write(writer, "tickFrequency", this.TickFrequency, 25);
    XmlUtil.Write(writer, "width", this.Width, 120);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Gets or sets a value indicating if this <see cref="T:C1.Win.Ribbon.RibbonItem" /> can be shown in drop down part of
  /// the More button when ribbon is simplified.
  /// </summary>
  [C1Category("Behavior")]
  [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
  [DefaultValue(true)]
  public bool ShowInMore
  {
    // The flag is kept in the shared item's ToolTipText slot.
    get => this.SharedState.ToolTipText;
    set => this.SharedState.ToolTipText = value;
  }

  /// <summary>Gets or sets the minimum value of the track bar range</summary>
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.Minimum", "The minimum value of the track bar range.")]
  [DefaultValue(0)]
  [RefreshProperties(RefreshProperties.Repaint)]
  public int Minimum
  {
    // The minimum is kept in the shared item's ShowCaption slot.
    get => this.SharedState.ShowCaption;
    set
    {
      // Assigning the current value returns early, so nothing else moves.
      if (this.Minimum == value)
        return;
      this.SharedState.ShowCaption = value;
      // Maximum is raised before Value. With Minimum 0, Maximum 100 and Value 50, setting Minimum
      // to 150 first makes Maximum 150, then Value 150. In the other order, Value 150 would fail
      // the check against Maximum 100.
      if (this.Maximum < value)
        this.Maximum = value;
      if (this.Value >= value)
        return;
      this.Value = value;
    }
  }

  /// <summary>Gets or sets the maximum value of the track bar range</summary>
  [DefaultValue(100)]
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.Maximum", "The maximum value of the track bar range.")]
  [RefreshProperties(RefreshProperties.Repaint)]
  public int Maximum
  {
    // The maximum is kept in the shared item's ShowImage slot.
    get => this.SharedState.ShowImage;
    set
    {
      if (this.Maximum == value)
        return;
      this.SharedState.ShowImage = value;
      // This mirrors Minimum. With Minimum 0 and Value 50, setting Maximum to -10 lowers Minimum
      // to -10. Inside that nested setter Value 50 is still >= -10, so nothing else changes there,
      // and Value is then clamped down to -10 here.
      if (this.Minimum > value)
        this.Minimum = value;
      if (this.Value <= value)
        return;
      this.Value = value;
    }
  }

  /// <summary>Gets or sets the current value of the RibbonTrackBar</summary>
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.Value", "Gets or sets the current value of the RibbonTrackBar.")]
  [DefaultValue(0)]
  public int Value
  {
    // The value is kept in the shared item's ImageRelation slot.
    get => this.SharedState.ImageRelation;
    set
    {
      // The early return means assigning the same value raises no ValueChanged.
      if (this.Value == value)
        return;
      // The DisplayHelpers range checks run before the value is stored, against the current
      // Minimum and Maximum.
      if (value < this.Minimum)
        DisplayHelpers.ThrowIfLessThanMinimum("RibbonTrackBar.Value", value, this.Minimum);
      if (value > this.Maximum)
        DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonTrackBar.Value", value, this.Maximum);
      this.SharedState.ImageRelation = value;
      // Runs only after the new value is stored, so ValueChanged handlers and the ribbon
      // notification see the updated Value.
      this.RaiseMouseEnter();
    }
  }

  /// <summary>
  /// The step is kept in the shared item's GroupSizing slot.
  /// </summary>
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.StepFrequency", "Specifies the delta between thumb positions on the RibbonTrackBar.")]
  [DefaultValue(5)]
  public int StepFrequency
  {
    get => this.SharedState.GroupSizing;
    set
    {
      if (this.StepFrequency == value)
        return;
      // Zero and negative steps go to the DisplayHelpers check, while TickFrequency below accepts
      // zero.
      if (value <= 0)
        DisplayHelpers.ThrowIfNotPositive("RibbonTrackBar.StepFrequency");
      this.SharedState.GroupSizing = value;
    }
  }

  [DefaultValue(25)]
  [C1Category("Appearance")]
  [C1Description("RibbonTrackBar.TickFrequency", "Specifies the delta between ticks drawn on the RibbonTrackBar.")]
  public int TickFrequency
  {
    // The tick spacing is kept in the shared item's Index slot, and the check below passes only
    // negative values to DisplayHelpers.
    get => this.SharedState.Index;
    set
    {
      if (this.TickFrequency == value)
        return;
      if (value < 0)
        DisplayHelpers.ThrowIfLessThanMinimum("RibbonTrackBar.TickFrequency", value, 0);
      this.SharedState.Index = value;
    }
  }

  /// <summary>
  /// The interval before the '+' and '-' buttons start firing click events, in milliseconds.
  /// </summary>
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.ButtonPressDelay", "The interval before the '+' and '-' buttons start firing click events, in milliseconds.")]
  [DefaultValue(500)]
  public int ButtonPressDelay
  {
    // Stored in the shared item's IsChecked slot with no validation, so any integer is accepted.
    get => this.SharedState.IsChecked;
    set => this.SharedState.IsChecked = value;
  }

  /// <summary>
  /// The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.
  /// </summary>
  [DefaultValue(150)]
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.ButtonPressInterval", "The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.")]
  public int ButtonPressInterval
  {
    // Stored in the shared item's IsEnabled slot, also without validation.
    get => this.SharedState.IsEnabled;
    set => this.SharedState.IsEnabled = value;
  }

  [C1Description("RibbonTrackBar.Width", "The width of the RibbonTrackBar.")]
  [C1Category("Layout")]
  [RefreshProperties(RefreshProperties.Repaint)]
  [DefaultValue(120)]
  [Localizable(true)]
  public int Width
  {
    // The width is kept in the shared item's IsVisible slot, and values of zero or below go to the
    // DisplayHelpers check.
    get => this.SharedState.IsVisible;
    set
    {
      if (this.Width == value)
        return;
      if (value <= 0)
        DisplayHelpers.ThrowIfNotPositive("RibbonTrackBar.Width");
      this.SharedState.IsVisible = value;
    }
  }

  [Browsable(false)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public override SupportedGroupSizing SupportedGroupSizing
  {
    // Always reports Any, and the empty setter discards assigned values, so the group-sizing
    // option cannot be changed for this item.
    get => SupportedGroupSizing.Any;
    set
    {
    }
  }

  /// <summary>Fires when the user clicks the Minus button</summary>
  [C1Description("RibbonTrackBar.MinusClick", "Fires when the user clicks the Minus button.")]
  [C1Category("Action")]
  public event CancelEventHandler MinusClick
  {
    // MinusClick handlers live in the shared item's MouseEntered event. Remove checks SharedState
    // for null, but add does not.
    add => this.SharedState.MouseEntered += value;
    remove
    {
      if (this.SharedState == null)
        return;
      SpinnerSharedItem sharedItem = this.SharedState;
      sharedItem.MouseEntered -= value;
    }
  }

  /// <summary>Raises the <see cref="E:C1.Win.Ribbon.RibbonTrackBar.MinusClick" /> event.</summary>
  /// <param name="e">The <see cref="T:System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
  protected virtual void OnMinusClick(CancelEventArgs e)
  {
    // Handlers receive this item as sender, not the shared item.
    this.SharedState.GetMouseEnterHandler()?.Invoke(this, e);
  }

  internal bool RaiseMinusClick()
  {
    // A disposed item reports false, the same result as a click nobody cancelled.
    if (this.IsDisposed)
      return false;
    CancelEventArgs e = new CancelEventArgs(false);
    this.OnMinusClick(e);
    // Returns true when any handler set Cancel on the shared CancelEventArgs. Because every
    // handler sees the same args, a later handler can reset what an earlier one set.
    return e.Cancel;
  }

  /// <summary>Fires when the user clicks the Plus button</summary>
  [C1Description("RibbonTrackBar.PlusClick", "Fires when the user clicks the Plus button.")]
  [C1Category("Action")]
  public event CancelEventHandler PlusClick
  {
    // PlusClick handlers live in the shared item's MouseLeft event.
    add => this.SharedState.MouseLeft += value;
    remove
    {
      if (this.SharedState == null)
        return;
      SpinnerSharedItem sharedItem = this.SharedState;
      sharedItem.MouseLeft -= value;
    }
  }

  /// <summary>Raises the <see cref="E:C1.Win.Ribbon.RibbonTrackBar.PlusClick" /> event.</summary>
  /// <param name="e">The <see cref="T:System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
  protected virtual void OnPlusClick(CancelEventArgs e)
  {
    this.SharedState.GetMouseLeaveHandler()?.Invoke(this, e);
  }

  internal bool RaisePlusClick()
  {
    // It has the same disposal and cancel behaviour as RaiseMinusClick.
    if (this.IsDisposed)
      return false;
    CancelEventArgs e = new CancelEventArgs(false);
    this.OnPlusClick(e);
    return e.Cancel;
  }

  /// <summary>Fires when the Value property changes</summary>
  [C1Description("RibbonTrackBar.ValueChanged", "Fires when the Value property changes.")]
  [C1Category("Action")]
  public event EventHandler ValueChanged
  {
    // ValueChanged handlers live in the shared item's ValueUpdated event.
    add => this.SharedState.ValueUpdated += value;
    remove
    {
      if (this.SharedState == null)
        return;
      SpinnerSharedItem sharedItem = this.SharedState;
      sharedItem.ValueUpdated -= value;
    }
  }

  /// <summary>Raises the <see cref="E:C1.Win.Ribbon.RibbonTrackBar.ValueChanged" /> event.</summary>
  /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
  protected virtual void OnValueChanged(EventArgs e)
  {
    this.SharedState.GetValueUpdatedHandler()?.Invoke(this, e);
  }

  /// <summary>
  /// Despite its name, it fires ValueChanged and then sends RibbonEventType.ValueChanged to the
  /// ribbon, in that order, and it is what the Value setter calls.
  /// </summary>
  internal void RaiseMouseEnter()
  {
    if (this.IsDisposed)
      return;
    this.OnValueChanged(EventArgs.Empty);
    this.NotifyRibbonEvent(RibbonEventType.ValueChanged);
  }

  /// <summary>
  ///  Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released
  /// </summary>
  [C1Description("RibbonTrackBar.MouseUp", "Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released.")]
  [C1Category("Mouse")]
  public event MouseEventHandler MouseUp
  {
    // MouseUp handlers live in the shared item's MouseReleased event.
    add => this.SharedState.MouseReleased += value;
    remove
    {
      if (this.SharedState == null)
        return;
      SpinnerSharedItem sharedItem = this.SharedState;
      sharedItem.MouseReleased -= value;
    }
  }

  /// <summary>Raises the <see cref="E:C1.Win.Ribbon.RibbonTrackBar.MouseUp" /> event.</summary>
  /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
  protected virtual void OnMouseUp(MouseEventArgs e)
  {
    // The handler is fetched once and checked for null, so nothing is invoked when no MouseUp
    // subscriber exists.
    MouseEventHandler mouseEventHandler = this.SharedState.GetMouseReleasedHandler();
    if (mouseEventHandler == null)
      return;
    mouseEventHandler((object) this, e);
  }

  /// <summary>
  /// The MouseEventArgs from the caller are passed through unchanged.
  /// </summary>
  internal void RaiseMouseUp(MouseEventArgs e)
  {
    if (this.IsDisposed)
      return;
    this.OnMouseUp(e);
  }

  /// <summary>Fires when either a mouse or keyboard action moves the thumb</summary>
  [C1Category("Behavior")]
  [C1Description("RibbonTrackBar.Scroll", "Fires when either a mouse or keyboard action moves the thumb.")]
  public event EventHandler Scroll
  {
    // Scroll handlers live in the shared item's Scrolled event.
    add => this.SharedState.Scrolled += value;
    remove
    {
      if (this.SharedState == null)
        return;
      SpinnerSharedItem sharedItem = this.SharedState;
      sharedItem.Scrolled -= value;
    }
  }

  /// <summary>Raises the <see cref="E:C1.Win.Ribbon.RibbonTrackBar.Scroll" /> event.</summary>
  /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
  protected virtual void OnScroll(EventArgs e)
  {
    this.SharedState.GetScrolledHandler()?.Invoke(this, e);
  }

  /// <summary>
  /// Scroll carries no data beyond EventArgs.Empty and, unlike Value, does not notify the ribbon.
  /// </summary>
  internal void RaiseScroll()
  {
    if (this.IsDisposed)
      return;
    this.OnScroll(EventArgs.Empty);
  }

  /// <summary>
  /// A cast of XRibbonElement, so it stays null until InitializeItem has run.
  /// </summary>
  internal TrackBarElement Element => (TrackBarElement) this.XRibbonElement;

  /// <summary>
  /// Every setting and event above goes through this cast of SharedItem, so all of them rely on
  /// InitializeEvents having stored a SpinnerSharedItem there.
  /// </summary>
  private SpinnerSharedItem SharedState => (SpinnerSharedItem) this.SharedItem;
}
