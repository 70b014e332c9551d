/*
 * Hosts a date editor inside a ribbon: a text box that shows a date split into segments, plus a
 * drop-down button that opens a calendar pane. The committed value (dateValue and isNull) is kept
 * apart from a DateState that holds the date being edited. LoadState copies the committed value
 * into that state, and CommitEdit copies it back and pushes it to the owning DatePickerItem when
 * it differs. BuildParts turns the format code into an ordered list of DatePart objects that all
 * share the one DateState; UpdateText renders them in order, and each part records its Start and
 * Length so the active segment can be selected. Text box key, mouse and focus handlers move
 * between editable parts, feed characters to the active part and decide when to commit, cancel or
 * discard the edit, while ApplyStyleRecursive and UpdateStyle size and colour the elements for
 * each placement.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Element tree built in Initialize: the item holds the icon, the label and editPanel. editPanel
/// holds textPanel, which contains editBox and its TextBox, and CheckButton, which holds the
/// drop-down arrow.
/// </summary>
internal class CalendarHost : C1.Win.Ribbon.XRibbonDropDownBase, IFocusableItem
{
  /// <summary>
  /// Panel that draws the box border; it is SelfElement and receives the label indent as its left
  /// margin in ApplySizing.
  /// </summary>
  private LicenseDialog editPanel;
  private LicenseDialog2 textPanel;
  /// <summary>
  /// Label shown to the left of the box; it is visible only while its text is non-empty.
  /// </summary>
  private AccessibleProxyElement labelElement;
  private EditBox editBox;
  private C1.Framework.Element arrowElement;
  /// <summary>
  /// View the TextBox tooltip is currently registered with, kept so that registration can be
  /// cleared when the tooltip text or the hosting view changes.
  /// </summary>
  private C1.Framework.XView tooltipView;
  private HorizontalAlignment textAlignment;
  private int labelIndent;
  /// <summary>
  /// dateValue and isNull are the committed value; state holds the value being edited, which can
  /// differ until CommitEdit or LoadState brings them together.
  /// </summary>
  private DateTime dateValue;
  private CalendarHost.DateState state;
  /// <summary>
  /// Segment that owns the selection, or null; currentPartIndex is its index in parts, or -1 when
  /// none is active.
  /// </summary>
  private CalendarHost.DatePart currentPart;
  private bool isNull;
  private bool leftMouseDown;
  /// <summary>
  /// Set by a double click so the mouse-up handler selects the whole text again.
  /// </summary>
  private bool selectAllOnMouseUp;
  private C1.Framework.RowPanel imageCell;
  /// <summary>
  /// -1 means automatic width; other values are logical units converted for the current DPI.
  /// </summary>
  private int labelWidth = -1;
  /// <summary>
  /// Empty means the culture's short date pattern (see BuildParts).
  /// </summary>
  private string formatCode = string.Empty;
  /// <summary>
  /// Rebuilt by BuildParts and rendered in order by UpdateText.
  /// </summary>
  private List<CalendarHost.DatePart> parts = new List<CalendarHost.DatePart>();
  private int currentPartIndex = -1;
  private bool autoUpdateText = true;

  /// <summary>
  /// Starts at the minimum supported date with isNull false, while the new DateState begins as a
  /// null edit.
  /// </summary>
  internal CalendarHost(DatePickerItem a)
    : base((RibbonItem2) a)
  {
    this.dateValue = DisplayHelpers.GetMinSupportedDate();
    this.state = new CalendarHost.DateState();
  }

  /// <summary>
  /// Builds the element tree and hooks the TextBox events; LostFocus and Leave both route to the
  /// same handler.
  /// </summary>
  protected override void Initialize()
  {
    base.Initialize();
    this.labelElement = new AccessibleProxyElement((RibbonItem2) null);
    this.editBox = new EditBox(this);
    this.arrowElement = new C1.Framework.Element();
    this.editPanel = new LicenseDialog(this);
    this.textPanel = new LicenseDialog2(this);
    this.Children.Add((object) this.IconElement);
    this.Children.Add((object) this.labelElement);
    this.Children.Add((object) this.editPanel);
    this.editPanel.Children.Add((object) this.textPanel);
    this.editPanel.Children.Add((object) this.CheckButton);
    this.textPanel.Children.Add((object) this.editBox);
    this.CheckButton.Children.Add((object) this.arrowElement);
    // MaxLength reads and writes this same EditWidth value.
    this.editBox.EditWidth = 80;
    // The label stays hidden until Label receives non-empty text.
    this.labelElement.Visible = false;
    TextBox textBox = this.editBox.TextBox;
    textBox.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
    textBox.KeyPress += new KeyPressEventHandler(this.OnTextBoxKeyPress);
    textBox.KeyUp += new KeyEventHandler(this.OnTextBoxKeyUp);
    textBox.GotFocus += new EventHandler(this.OnTextBoxGotFocus);
    textBox.LostFocus += new EventHandler(this.OnTextBoxLostFocus);
    textBox.Leave += new EventHandler(this.OnTextBoxLostFocus);
    textBox.TextChanged += new EventHandler(this.OnTextBoxTextChanged);
    textBox.MouseDown += new MouseEventHandler(this.OnTextBoxMouseDown);
    textBox.MouseUp += new MouseEventHandler(this.OnTextBoxMouseUp);
    textBox.ParentChanged += new EventHandler(this.OnTextBoxParentChanged);
  }

  public override bool CanBeAddedToQat => true;

  bool IFocusableItem.Focused => this.Focused;

  RibbonItem2 IFocusableItem.RibbonItem => (RibbonItem2) this.RibbonItem;

  internal TextBox TextBox => this.editBox.TextBox;

  internal bool IsReadOnly
  {
    get => this.editBox.ReadOnly;
    set => this.editBox.ReadOnly = value;
  }

  internal string Text => this.editBox.TextBox.Text;

  internal override string ToolTip
  {
    get => base.ToolTip;
    set
    {
      // Nothing to do when the text is unchanged.
      if (!(this.ToolTip != value))
        return;
      base.ToolTip = value;
      C1.Framework.XView hostControl = this.HostControl as C1.Framework.XView;
      // If the item now sits in a different view, remove the TextBox tooltip from the view it was
      // registered with before.
      if (hostControl != this.tooltipView && this.tooltipView != null)
      {
        if (this.tooltipView.ShowToolTips)
          this.tooltipView.EffectiveTooltip.SetToolTipInt((Control) this.TextBox, (string) null);
        this.tooltipView = (C1.Framework.XView) null;
      }
      // Only a host view with tooltips enabled can show the TextBox tooltip.
      if (hostControl == null || !hostControl.ShowToolTips)
        return;
      hostControl.EffectiveTooltip.SetToolTipInt((Control) this.TextBox, value);
      // The view is remembered only while a non-empty tooltip is registered, so an empty text
      // leaves nothing to clear later.
      if (!string.IsNullOrEmpty(value))
        this.tooltipView = hostControl;
      else
        this.tooltipView = (C1.Framework.XView) null;
    }
  }

  internal string Label
  {
    get => this.labelElement.Text;
    set
    {
      // The label is shown only for non-empty text, and the style is refreshed because visibility
      // changes the layout.
      if (!(this.labelElement.Text != value))
        return;
      this.labelElement.Text = value;
      this.labelElement.Visible = value.Length > 0;
      this.RefreshStyle();
    }
  }

  internal int LabelWidth
  {
    // Returns -1 while the label sizes itself, whatever labelWidth holds.
    get => this.labelElement.AutoWidth ? -1 : this.labelWidth;
    set
    {
      if (this.labelWidth == value)
        return;
      this.labelWidth = value;
      // Stored in logical units and applied in device units for the current DPI.
      this.labelElement.Width = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(value);
      this.RefreshIfVisible();
    }
  }

  internal int LabelIndent
  {
    get => this.labelIndent;
    set
    {
      if (this.labelIndent == value)
        return;
      this.labelIndent = value;
      this.RefreshIfVisible();
    }
  }

  internal HorizontalAlignment TextAlignment
  {
    get => this.textAlignment;
    set
    {
      if (this.textAlignment == value)
        return;
      this.textAlignment = value;
      this.RefreshStyle();
    }
  }

  internal int MaxLength
  {
    // Despite the name, this is the edit box's EditWidth, not a character count applied to the
    // TextBox.
    get => this.editBox.EditWidth;
    set
    {
      if (this.editBox.EditWidth == value)
        return;
      this.editBox.EditWidth = value;
      this.RefreshIfVisible();
    }
  }

  /// <summary>
  /// Whether the calendar drop-down marks today and shows the today row (the date picker's ShowToday, pushed by its
  /// shared item).
  /// </summary>
  internal bool HasToday { get; set; } = true;

  internal string Watermark
  {
    get => this.editBox.Hint;
    set => this.editBox.Hint = value;
  }

  internal DateTime Value
  {
    get => this.dateValue;
    set
    {
      // Drops any half-typed segment without committing it, so the new value replaces it.
      this.LeavePart(false);
      this.isNull = false;
      // Only the date portion is kept; the time of day is discarded.
      this.dateValue = value.Date;
      // LoadState also clears IsModified and re-renders the text.
      this.LoadState();
    }
  }

  internal DateTime EditingDate
  {
    get
    {
      // Leaving the active part commits digits still being typed, so the returned date includes
      // them; a null edit reports today's date.
      this.LeavePart(true);
      return !this.state.IsNull ? this.state.GetDate() : DateTime.Now.Date;
    }
    set
    {
      // Ignored when read-only or when a non-null edit already holds this date. Otherwise the edit
      // becomes non-null and modified, while the committed value stays untouched until CommitEdit.
      if (this.IsReadOnly || !(this.state.IsNull || value != this.state.GetDate()))
        return;
      this.state.SetDate(value);
      this.state.IsNull = false;
      this.state.IsModified = true;
      this.UpdateText();
    }
  }

  internal bool IsNullValue
  {
    get
    {
      // While the text box has focus (the IsLayoutSuspended flag set in OnTextBoxGotFocus) or the
      // calendar is open, the pending edit's null state is reported instead of the committed one.
      return !this.IsLayoutSuspended && !this.IsDroppedDown ? this.isNull : this.state.IsNull;
    }
    set
    {
      this.LeavePart(false);
      this.isNull = value;
      this.LoadState();
    }
  }

  /// <summary>
  /// Like the Value setter, but it sets the null flag at the same time and stores a as given, time
  /// of day included.
  /// </summary>
  internal void SetValue(DateTime a, bool b)
  {
    this.LeavePart(false);
    this.isNull = b;
    this.dateValue = a;
    this.LoadState();
  }

  internal string FormatCode
  {
    get => this.formatCode;
    set
    {
      this.formatCode = value;
      // While the ribbon item is initializing only the code is stored and the parts are not
      // rebuilt here.
      if (this.RibbonItem.Initializing)
        return;
      this.BuildParts();
    }
  }

  internal bool AutoUpdateText
  {
    get => this.autoUpdateText;
    set => this.autoUpdateText = value;
  }

  /// <summary>
  /// The edit's own copy of the culture format info, also used to parse typed or pasted text.
  /// </summary>
  internal DateTimeFormatInfo DateFormatInfo => this.state.FormatInfo;

  internal override Control GetFocusControl() => (Control) this.TextBox;

  protected override void RescaleConstantsForDpi(int a, int b)
  {
    base.RescaleConstantsForDpi(a, b);
    // An automatic label width (-1) needs no rescaling.
    if (this.LabelWidth <= -1)
      return;
    this.labelElement.Width = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(this.LabelWidth);
    this.RefreshIfVisible();
  }

  internal override string GetAccessibleTextInternal() => this.Label;

  internal override C1.Framework.Element SelfElement => (C1.Framework.Element) this.editPanel;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public override bool DropDownIsEmpty => false;

  internal override C1.Win.Ribbon.XRibbonDropDownPane CreatePane() => (C1.Win.Ribbon.XRibbonDropDownPane) new SingleContentDropDownPane(this);

  internal override RibbonDropDownForm CreateForm() => (RibbonDropDownForm) new RibbonGalleryLayout(this);

  internal override void SetPressed(bool a)
  {
    // Only repaints, and only for a true argument once the edit box exists; false does nothing.
    if (this.editBox == null || !a)
      return;
    this.Invalidate();
  }

  internal override bool ApplySizing(C1.Win.Ribbon.GroupSizing a, C1.Win.Ribbon.XStyleSet b)
  {
    // The label is kept unless the group sizing has the SmallToCG bit and the item declares no
    // SupportedSizing.
    bool flag = (a & C1.Win.Ribbon.GroupSizing.SmallToCG) == 0 || this.SupportedSizing != 0;
    this.labelElement.Visible = flag && this.Label.Length > 0;
    if (flag)
    {
      // IsDropTarget here marks that the tooltip was filled from the label, so when the label
      // shows again that borrowed tooltip is cleared.
      if (this.IsDropTarget)
      {
        this.ToolTip = string.Empty;
        this.IsDropTarget = false;
      }
    }
    else if (this.IsDropTarget || this.ToolTip.Length == 0)
    {
      // With the label hidden, its text without accelerators becomes the tooltip, unless a tooltip
      // set by other means is already present.
      this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Label);
      this.IsDropTarget = true;
    }
    C1.Framework.Style style1 = this.editPanel.Style;
    // The label indent becomes the box's left margin only while the label shows; the panel is
    // marked dirty only when that margin actually changes.
    C1.Framework.Thickness thickness = flag ? new C1.Framework.Thickness(((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(this.labelIndent), 0, 0, 0) : C1.Framework.Thickness.Empty;
    if (style1 != null && style1.Margins.Left != thickness.Left)
    {
      style1.Margins = thickness;
      this.editPanel.SetDirty();
    }
    return true;
  }

  protected override bool UpdateStyle(C1.Framework.DynamicStyle a, C1.Framework.Element b)
  {
    // Sets theme colours for the style names this item owns and returns false for any other name.
    // Text styles pass through RaiseUpdatingItemStyle, so handlers can change the colour before it
    // is applied.
    C1.Win.Ribbon.UpdatingItemStyleEventArgs args = new C1.Win.Ribbon.UpdatingItemStyleEventArgs(this.RibbonItem as RibbonItem2)
    {
      IsEnabled = this.IsEnabled
    };
    RibbonThemeStyle theme = ((C1.Win.Ribbon.XStyleSet) a.Owner).RibbonStyle;
    C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
    switch (a.Name)
    {
      case "ButtonImage":
      case "ButtonImageFlip":
      case "InnerButtonImage":
      case "InnerButtonImageFlip":
        a.ForeColor = colors[C1.Win.Ribbon.StyleColor.Text];
        return true;
      case "QatButtonImage":
      case "QatButtonImageFlip":
        if (this.IsBelowRibbonQat)
          a.ForeColor = colors[C1.Win.Ribbon.StyleColor.FormActiveTitleText];
        else
          a.ForeColor = colors[this.IsInGroupState ? C1.Win.Ribbon.StyleColor.HighlightedFormItemText : C1.Win.Ribbon.StyleColor.FormItemText];
        return true;
      case "OuterButtonImage":
      case "OuterButtonImageFlip":
        a.ForeColor = colors[C1.Win.Ribbon.StyleColor.StatusBarText];
        return true;
      case "OuterText":
      case "OuterTextWithHotKey":
        if (!this.IsEnabled)
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.StatusBarDisabledText];
        else
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.StatusBarText];
        this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
        a.ForeColor = args.ForeColor;
        return true;
      case "NormalText":
        if (!this.IsEnabled)
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.DisabledText];
        else
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.Text];
        this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
        a.ForeColor = args.ForeColor;
        return true;
      case "ConfigText":
        if (!this.IsEnabled)
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.ToolBarDisabledText];
        else
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.ToolBarText];
        this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
        a.ForeColor = args.ForeColor;
        return true;
      case "QatText":
        if (this.IsBelowRibbonQat)
          args.ForeColor = colors[this.IsEnabled ? C1.Win.Ribbon.StyleColor.Text : C1.Win.Ribbon.StyleColor.DisabledText];
        else if (!this.IsEnabled)
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.FormItemDisabledText];
        else
          args.ForeColor = colors[C1.Win.Ribbon.StyleColor.FormItemText];
        this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
        a.ForeColor = args.ForeColor;
        return true;
      case "ComboPanel":
        // The box border is one device pixel, widened to two in the focused state when the theme
        // sets BoxBoldBorder.
        a.Border = (C1.Framework.Thickness) ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(1);
        if (!this.IsEnabled)
        {
          a.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxDisabledBorder);
          a.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
        }
        else if (this.IsDroppedDown || this.IsLayoutSuspended && (!this.IsImageHidden || this.IsHot))
        {
          // Focused state: the calendar is open, or the text box has focus and either no image
          // cell is in place or the item is hot.
          a.Border = (C1.Framework.Thickness) ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder] ? 2 : 1);
          a.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
          a.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
        }
        else if (this.editPanel.IsHot && !this.IsLayoutSuspended)
        {
          a.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxHotBorder);
          a.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
        }
        else
        {
          a.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxBorder);
          a.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
        }
        return true;
      case "BoxText":
        if (!this.IsEnabled)
        {
          args.ForeColorEditor = colors[C1.Win.Ribbon.StyleColor.BoxDisabledText];
          a.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
        }
        else
        {
          args.ForeColorEditor = colors[C1.Win.Ribbon.StyleColor.BoxText];
          a.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
        }
        this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
        a.ForeColor = args.ForeColorEditor;
        return true;
      case "CalendarDropDown":
        if (this.IsEnabled)
        {
          // Open, or hot while the text box has focus, draws a focused border; bold-border themes
          // outline three sides, others draw only a left divider.
          if (this.IsDroppedDown || this.CheckButton.IsHot && this.IsLayoutSuspended)
          {
            if (theme.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
            {
              a.Border = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(0, 1, 1, 1);
              a.BorderLeft = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxHotBorder);
              a.BorderTop = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
              a.BorderRight = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
              a.BorderBottom = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
            }
            else
            {
              a.Border = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(1, 0, 0, 0);
              a.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxHotBorder);
            }
          }
          // Background precedence: open uses the pressed brush, hot uses the hot brush, and a hot
          // button without focus also gets the left divider.
          if (this.IsDroppedDown)
            a.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Pressed);
          else if (this.CheckButton.IsHot && this.IsLayoutSuspended)
            a.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
          else if (this.CheckButton.IsHot)
          {
            a.Border = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(1, 0, 0, 0);
            a.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxHotBorder);
            a.BackBrushProvider = theme.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
          }
        }
        return true;
      case "DropDownArrow":
        // Glyph colour precedence: open, then disabled, then hot, then normal.
        a.BackImage = theme.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.CalendarDropDown, colors[this.IsDroppedDown ? C1.Win.Ribbon.StyleColor.PressedGlyph : (!this.IsEnabled ? C1.Win.Ribbon.StyleColor.DisabledGlyph : (this.CheckButton.IsHot ? C1.Win.Ribbon.StyleColor.HotGlyph : C1.Win.Ribbon.StyleColor.NormalGlyph))], false);
        return true;
      default:
        return false;
    }
  }

  internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet a)
  {
    RibbonThemeStyle theme = a.RibbonStyle;
    C1.Framework.Style style1 = a[C1.Win.Ribbon.XComboEditStyles.BoxText];
    // Centre and right alignment are set on a copy of the BoxText style, leaving the set's own
    // entry as it is.
    if (this.textAlignment == HorizontalAlignment.Center)
    {
      style1 = style1.Clone();
      style1.HorizontalAlignment = C1.Framework.Alignment.Center;
    }
    else if (this.textAlignment == HorizontalAlignment.Right)
    {
      style1 = style1.Clone();
      style1.HorizontalAlignment = C1.Framework.Alignment.Far;
    }
    this.editBox.Style = style1;
    this.arrowElement.Style = a[C1.Win.Ribbon.XCommonStyles.DropDownArrow];
    this.arrowElement.Size = this.arrowElement.Style.Inflate(theme.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.CalendarDropDown));
    this.textPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboTextPanel];
    this.CheckButton.Width = -1;
    this.CheckButton.Style = a[C1.Win.Ribbon.XComboEditStyles.CalendarDropDown];
    this.AutoWidth = true;
    // In a compact menu, unless suppressed, the item takes no width.
    if (this.ShowsCompactMenu && !this.IsSuppressed)
    {
      // IsImageHidden is set by AddImageCell and cleared by RemoveImageCell, so it records whether
      // the icon sits inside the extra image cell; the status-bar branch adds that cell and every
      // other branch removes it.
      if (this.IsImageHidden)
        this.RemoveImageCell();
      this.Width = 0;
    }
    else
    {
      if (this.IsInStatusBar)
      {
        if (!this.IsImageHidden)
          this.AddImageCell();
        this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
        // The icon square is 16 logical pixels scaled for DPI, inflated by the image cell style.
        int size = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(16);
        this.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
        this.editPanel.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
        this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.NormalText];
        this.labelElement.Height = this.labelElement.Style.InflateHeight(a.textHeight);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.MorePaneComboBox];
        // The item grows by the MorePaneComboBox padding and margins around the small item height.
        this.Height += this.Style.Padding.Height + this.Style.Margins.Height;
        this.ImageCell.Visible = true;
        this.ImageCell.Style = a[C1.Win.Ribbon.XMenuStyles.MenuImageCell];
        this.ImageCell.Size = this.ImageCell.Style.Inflate(size, size);
        this.IconElement.Style = a[this.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.PushedItem : C1.Win.Ribbon.XCommonStyles.Item];
        // The ComboPanel style is cloned in the branches that call ApplySizing, because
        // ApplySizing writes the label indent into the panel's margins.
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel].Clone();
        this.ApplySizing(this.GroupSizingMode, a);
        this.ApplySmallIconSize();
      }
      else if (this.IsInPanel && this.ShowsCompactMenu)
      {
        if (this.IsImageHidden)
          this.RemoveImageCell();
        this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
        // In compact panel mode the item fills the content area height while the box is the medium
        // item height minus the simplified padding above and below.
        this.Height = a.contentAreaHeight;
        this.editPanel.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.MediumItemHeight]);
        if (this.ShowsCompactMenu)
          this.editPanel.Height -= 2 * ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SimplifiedEditPadding]);
        this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.NormalText];
        this.labelElement.Height = this.labelElement.Style.InflateHeight(a.textHeight);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
        this.IconElement.Style = a[this.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.PushedItem : C1.Win.Ribbon.XCommonStyles.Item];
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel].Clone();
        this.ApplySizing(this.GroupSizingMode, a);
        this.ApplyMediumIconSize();
      }
      else if (this.IsInPanel)
      {
        if (this.IsImageHidden)
          this.RemoveImageCell();
        this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
        this.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
        this.editPanel.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
        this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.NormalText];
        this.labelElement.Height = this.labelElement.Style.InflateHeight(a.textHeight);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
        this.IconElement.Style = a[this.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.PushedItem : C1.Win.Ribbon.XCommonStyles.Item];
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel].Clone();
        this.ApplySizing(this.GroupSizingMode, a);
        this.ApplySmallIconSize();
      }
      else if (this.IsInMenuOwner)
      {
        if (this.IsImageHidden)
          this.RemoveImageCell();
        this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.FormItem);
        this.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
        this.labelElement.Style = a[C1.Win.Ribbon.XQatStyles.QatText];
        this.labelElement.Height = this.labelElement.Style.InflateHeight(a.textHeight);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
        this.IconElement.Style = a[this.IsBorderDrawn ? C1.Win.Ribbon.XQatStyles.PushedQatItem : C1.Win.Ribbon.XQatStyles.QatItem];
        this.editPanel.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel];
        this.ApplySmallIconSize();
      }
      else if (this.IsInDropDownOwner)
      {
        if (this.IsImageHidden)
          this.RemoveImageCell();
        int size = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
        // Inside a panel wrapper the label uses config-text colours; otherwise it uses normal text
        // and the compact height rule of the panel branch.
        if (this.IsInPanelWrapper)
        {
          this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.FormItem);
          this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.ConfigText];
        }
        else
        {
          this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
          this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.NormalText];
          if (this.ShowsCompactMenu)
            size = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.MediumItemHeight]) - 2 * ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.SimplifiedEditPadding]);
        }
        this.Height = size;
        this.labelElement.Height = this.labelElement.Style.InflateHeight(a.textHeight);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
        this.IconElement.Style = a[this.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.PushedItem : C1.Win.Ribbon.XCommonStyles.Item];
        this.editPanel.Height = size;
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel];
        this.ApplySmallIconSize();
      }
      else if (this.IsFirstInStatusBar)
      {
        if (this.IsImageHidden)
          this.RemoveImageCell();
        this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.StatusBar);
        this.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.StatusBarHeight]);
        C1.Win.Ribbon.StatusBarControl ribbonControl = this.RibbonItem.RibbonControl as C1.Win.Ribbon.StatusBarControl;
        // The hot-key variant of the label style is used while the status bar shows key tips.
        if (ribbonControl != null && ribbonControl.KeyTipsVisible)
          this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.OuterTextWithHotKey];
        else
          this.labelElement.Style = a[C1.Win.Ribbon.XCommonStyles.OuterText];
        this.labelElement.Height = this.labelElement.Style.InflateHeight(a.textHeight);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
        this.IconElement.Style = a[this.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.PushedOuterItem : C1.Win.Ribbon.XCommonStyles.OuterItem];
        this.editPanel.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.StatusBarHeight]);
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel];
        this.ApplySmallIconSize();
      }
      else
      {
        // Any other placement outside the quick access toolbar is left unstyled.
        if (!this.IsHostedInQAT)
          return;
        if (this.IsImageHidden)
          this.RemoveImageCell();
        this.UpdateImages(theme, C1.Win.Ribbon.StyleImagePalette.FormItem);
        this.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
        this.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
        this.editPanel.Height = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(theme.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
        this.editPanel.Style = a[C1.Win.Ribbon.XComboEditStyles.ComboPanel];
        // In the quick access toolbar only the box shows; the label's text moves into the tooltip
        // unless a separate tooltip is already present.
        this.IconElement.Visible = false;
        this.labelElement.Visible = false;
        if (!this.IsDropTarget && this.ToolTip.Length != 0)
          return;
        this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Label);
        this.IsDropTarget = true;
      }
    }
  }

  public override Rectangle GetLabelRect(C1.Framework.XView a)
  {
    // Empty when the label is hidden.
    return this.labelElement.Visible ? a.GetBounds((C1.Framework.Element) this.labelElement) : Rectangle.Empty;
  }

  public override Rectangle GetTextRect(C1.Framework.XView a)
  {
    return a.GetBounds((C1.Framework.Element) this.editBox);
  }

  public override C1.Framework.Element GetDropDownSpot() => this.arrowElement;

  internal override void OnDragLeave()
  {
    // When enabled, focus goes to the text box and the whole text is selected; IsCompactLayout,
    // which the focus handler sets when the left mouse is over the box, is cleared so later mouse
    // handling works as for an ordinary click.
    if (!this.IsEnabled)
      return;
    if (!this.TextBox.Focused)
      this.TextBox.Focus();
    this.IsCompactLayout = false;
    this.TextBox.SelectAll();
  }

  protected override void OnStateChanged(C1.Framework.Element.ElementFlags a)
  {
    base.OnStateChanged(a);
    // Because != binds tighter than ^, this returns when IsHot equals the Hot bit in a, so
    // UpdateHotState runs only when the current hot state differs from the one recorded in a.
    if (this.IsHot ^ (a & C1.Framework.Element.ElementFlags.Hot) != C1.Framework.Element.ElementFlags.Hot)
      return;
    this.UpdateHotState();
  }

  public override bool IsInputKey(Keys a)
  {
    // Arrow, Delete, Home and End keys are claimed for an editable box so they reach
    // OnTextBoxKeyDown; Return and Escape are claimed only while focused with a pending edit, and
    // everything else falls to the base rules.
    if (!this.IsReadOnly && (a == Keys.Up || a == Keys.Down || (a == Keys.Left || a == Keys.Right || a == Keys.Delete) || (a == Keys.Home || a == Keys.End)))
      return true;
    return this.IsLayoutSuspended && this.state.IsModified && (a == Keys.Return || a == Keys.Escape) || base.IsInputKey(a);
  }

  internal override void BeginOpen()
  {
    // Commits any half-typed segment and refreshes the calendar days before opening, so the
    // calendar shows the date being edited.
    this.LeavePart(true);
    this.CalendarPane.ContentPane.RefreshDays(true);
    base.BeginOpen();
  }

  internal override void SuspendTooltip()
  {
    base.SuspendTooltip();
    // Once open, keyboard focus moves into the calendar content pane.
    this.CalendarPane.ContentPane.Focus();
    this.SetPressed(true);
  }

  internal override void EndClose()
  {
    base.EndClose();
    // After closing, focus returns to the edit box.
    this.editBox.Activate();
    this.SetPressed(true);
  }

  internal override void ResetDragState()
  {
    // Rebuilds the parts with IsHoverLocked set, which makes UpdateText skip reattaching to the
    // item and refreshing the drop-down; the previous flag value is restored afterwards.
    bool hoverLocked = this.IsHoverLocked;
    this.IsHoverLocked = true;
    this.BuildParts();
    this.IsHoverLocked = hoverLocked;
  }

  internal override void OnDpiChanged()
  {
    base.OnDpiChanged();
    if (this.LabelWidth <= -1)
      return;
    // Reads the logical labelWidth field and converts it for the new DPI.
    this.labelElement.Width = ((C1.Win.Ribbon.ISupportDpi) this.RibbonItem).LogicalToDeviceUnits(this.labelWidth);
  }

  internal void NotifyPressedChanged()
  {
    // Closes the drop-down and accepts the edit as Return does: the segment is committed, Clicked
    // is raised, a modified edit becomes the value, and focus goes back to the parent control.
    this.IsDroppedDown = false;
    this.LeavePart(true);
    this.RaiseClicked();
    if (this.state.IsModified)
      this.CommitEdit();
    this.FocusParentControl(this.TextBox);
  }

  internal void NotifyOpened()
  {
    // Closes the drop-down and drops the edit as Escape does, raising Clicked after the cancel
    // rather than before.
    this.IsDroppedDown = false;
    this.LeavePart(false);
    if (this.state.IsModified)
      this.CancelEdit();
    this.FocusParentControl(this.TextBox);
    this.RaiseClicked();
  }

  internal bool NotifyClosed()
  {
    // Commits the active segment into the edit, then discards a modified edit by reloading the
    // committed value; returns true only when something was discarded.
    bool flag = false;
    this.LeavePart(true);
    if (this.state.IsModified)
    {
      this.LoadState();
      flag = true;
    }
    return flag;
  }

  private C1.Framework.RowPanel ImageCell
  {
    get => this.imageCell;
    set => this.imageCell = value;
  }

  private void AddImageCell()
  {
    // Rebuilds the child list so the icon sits inside a new RowPanel placed before the label and
    // the box.
    this.ImageCell = new C1.Framework.RowPanel();
    this.Children.Clear();
    this.Children.Add((object) this.ImageCell);
    this.Children.Add((object) this.labelElement);
    this.Children.Add((object) this.editPanel);
    this.ImageCell.Children.Add((object) this.IconElement);
    this.IsImageHidden = true;
  }

  private void RemoveImageCell()
  {
    // Takes the icon out of the old cell and restores the plain order icon, label, box.
    if (this.ImageCell != null)
      this.ImageCell.Children.Clear();
    this.ImageCell = (C1.Framework.RowPanel) null;
    this.Children.Clear();
    this.Children.Add((object) this.IconElement);
    this.Children.Add((object) this.labelElement);
    this.Children.Add((object) this.editPanel);
    this.IsImageHidden = false;
  }

  private SingleContentDropDownPane CalendarPane => (SingleContentDropDownPane) this.DropDownPane;

  private RibbonGalleryLayout CalendarForm => (RibbonGalleryLayout) this.DropDownForm;

  private DatePickerItem DateItem => (DatePickerItem) this.RibbonItem;

  private bool EnsureDate()
  {
    // Turns a null, editable edit into today's date from DateTime.Now and returns true when it did
    // so; other edits are left alone.
    bool flag = false;
    if (this.state.IsNull && !this.IsReadOnly)
    {
      this.state.SetDate(DateTime.Now);
      this.state.IsNull = false;
      this.state.IsModified = true;
      flag = true;
    }
    return flag;
  }

  private void LoadState()
  {
    // Discards the edit: the state takes the committed value, with IsModified cleared.
    this.state.SetValue(this.dateValue, this.isNull);
    this.UpdateText();
  }

  private void UpdateText()
  {
    string str;
    // Renders every part into the text box and then reselects the active segment.
    if (this.state.IsNull)
    {
      // A null edit shows empty text and has no active segment.
      this.LeavePart(false);
      str = string.Empty;
    }
    else
    {
      StringBuilder stringBuilder = new StringBuilder();
      // Each Append also records the part's Start and Length, used for the selection below and by
      // SelectPartAt.
      for (int index = 0; index < this.parts.Count; ++index)
        this.parts[index].Append(stringBuilder);
      str = stringBuilder.ToString();
    }
    if (this.Text != str)
    {
      // IsPaintPending is raised while the text is written, so OnTextBoxTextChanged ignores this
      // change instead of parsing it again.
      bool paintPending = this.IsPaintPending;
      this.IsPaintPending = true;
      this.TextBox.Text = str;
      this.IsPaintPending = paintPending;
      // Skipped while IsHoverLocked is set, as during ResetDragState.
      if (!this.IsHoverLocked)
      {
        this.DateItem.AttachElement(this);
        this.UpdateDropDown();
      }
    }
    // Selects the active segment's range; with no active segment the caret goes to the start.
    if (this.currentPart != null)
      this.TextBox.Select(this.currentPart.Start, this.currentPart.Length);
    else
      this.TextBox.Select(0, 0);
  }

  private bool IncrementPart()
  {
    // Up arrow: on a null edit the first press only fills in today's date; later presses change
    // the active segment, choosing the first editable one if none is active. Returns true only
    // when a segment was incremented.
    bool flag = false;
    if (!this.IsReadOnly)
    {
      bool dateCreated = this.EnsureDate();
      if (this.currentPart == null)
        this.SelectFirstPart();
      if (!dateCreated && this.currentPart != null)
      {
        this.currentPart.Increment();
        flag = true;
      }
      this.UpdateText();
    }
    return flag;
  }

  private bool DecrementPart()
  {
    // Same flow as IncrementPart, for the Down arrow.
    bool flag = false;
    if (!this.IsReadOnly)
    {
      bool dateCreated = this.EnsureDate();
      if (this.currentPart == null)
        this.SelectFirstPart();
      if (!dateCreated && this.currentPart != null)
      {
        this.currentPart.Decrement();
        flag = true;
      }
      this.UpdateText();
    }
    return flag;
  }

  private void LeavePart(bool a)
  {
    // The argument decides whether typed digits are committed into the shared state or dropped.
    if (this.currentPart == null)
      return;
    this.currentPart.Leave(a);
    this.currentPart = (CalendarHost.DatePart) null;
  }

  private void SelectFirstPart()
  {
    // Enters the first editable part, or clears the selection when there is none. The previous
    // part is not left here, so callers leave it first or call this only when none is active.
    for (int index = 0; index < this.parts.Count; ++index)
    {
      this.currentPart = this.parts[index];
      if (this.currentPart.CanEdit)
      {
        this.currentPartIndex = index;
        this.currentPart.Enter();
        return;
      }
    }
    this.currentPartIndex = -1;
    this.currentPart = (CalendarHost.DatePart) null;
  }

  private void SelectLastPart()
  {
    // Same as SelectFirstPart, searching from the end.
    for (int index = this.parts.Count - 1; index >= 0; --index)
    {
      this.currentPart = this.parts[index];
      if (this.currentPart.CanEdit)
      {
        this.currentPartIndex = index;
        this.currentPart.Enter();
        return;
      }
    }
    this.currentPartIndex = -1;
    this.currentPart = (CalendarHost.DatePart) null;
  }

  private void SelectNextPart(bool a)
  {
    // Moves to the next editable part, committing the one being left. Past the last editable part,
    // a true argument wraps to the first, while false re-enters the last, as typing does after
    // filling the final segment.
    if (this.currentPart == null)
    {
      this.SelectFirstPart();
    }
    else
    {
      for (int index = this.currentPartIndex + 1; index < this.parts.Count; ++index)
      {
        if (this.parts[index].CanEdit)
        {
          this.LeavePart(true);
          this.currentPart = this.parts[index];
          this.currentPartIndex = index;
          this.currentPart.Enter();
          return;
        }
      }
      this.LeavePart(true);
      if (a)
        this.SelectFirstPart();
      else
        this.SelectLastPart();
    }
  }

  private void SelectPreviousPart(bool a)
  {
    // Mirror of SelectNextPart: a true argument wraps from the first editable part to the last,
    // false stays on the first.
    if (this.currentPart == null)
    {
      this.SelectLastPart();
    }
    else
    {
      for (int index = this.currentPartIndex - 1; index >= 0; --index)
      {
        if (this.parts[index].CanEdit)
        {
          this.LeavePart(true);
          this.currentPart = this.parts[index];
          this.currentPartIndex = index;
          this.currentPart.Enter();
          return;
        }
      }
      this.LeavePart(true);
      if (a)
        this.SelectLastPart();
      else
        this.SelectFirstPart();
    }
  }

  private void SelectPartAt(int a)
  {
    // Maps a caret position to the first editable part whose end is at or after it. For 12/31/2024
    // the running ends are 2, 3, 5, 6, 10: caret 2 picks the month, caret 3 skips the separator
    // and picks the day. Clicking the active part keeps its typing state, and a position after
    // every editable part changes nothing.
    int num = 0;
    for (int index = 0; index < this.parts.Count; ++index)
    {
      CalendarHost.DatePart part = this.parts[index];
      num += part.Length;
      if (a <= num && part.CanEdit)
      {
        if (part == this.currentPart)
          break;
        this.LeavePart(true);
        this.currentPart = part;
        this.currentPartIndex = index;
        this.currentPart.Enter();
        break;
      }
    }
    this.UpdateText();
  }

  private void UpdateDropDown()
  {
    // Only an open calendar is refreshed.
    if (!this.IsDroppedDown)
      return;
    this.CalendarPane.ContentPane.RefreshDays(true);
    this.DropDownForm.ApplyStyle();
  }

  internal void CommitEdit()
  {
    // A change is a switch of null state, or a different date when both are non-null; two null
    // values count as equal whatever their stored dates.
    bool isNull = this.state.IsNull;
    DateTime dateTime = this.state.GetDate();
    bool flag = false;
    if (this.isNull != isNull || !isNull && this.dateValue != dateTime)
    {
      this.isNull = isNull;
      this.dateValue = dateTime;
      flag = true;
    }
    // IsModified is cleared and the text re-rendered even when nothing changed.
    this.state.IsModified = false;
    this.UpdateText();
    if (!flag)
      return;
    // Only a real change is pushed to the item and raises ChangeCommitted.
    this.DateItem.SetValueInternal(this.isNull, this.dateValue);
    this.DateItem.RaiseChangeCommitted();
  }

  internal void CancelEdit()
  {
    // Reloads the committed value into the edit, dropping any changes.
    this.LoadState();
    this.DateItem.IsAvailable();
  }

  private void BuildParts()
  {
    // Takes a fresh copy of the current culture's format info before raising PrepareDateFormat on
    // the item.
    this.state.SetCulture(CultureInfo.CurrentCulture);
    this.DateItem.RaisePrepareDateFormat();
    string str1 = this.formatCode;
    // HasDayPart and HasYearPart are recomputed while the pattern is parsed.
    this.state.HasDayPart = false;
    this.state.HasYearPart = false;
    // The standard codes d or empty, D, m or M, and y or Y expand to the culture's short, long,
    // month-day and year-month patterns; anything else is read as a custom pattern.
    if (str1.Length == 0 || str1 == "d")
      str1 = this.state.FormatInfo.ShortDatePattern;
    else if (str1 == "D")
      str1 = this.state.FormatInfo.LongDatePattern;
    else if (str1 == "m" || str1 == "M")
      str1 = this.state.FormatInfo.MonthDayPattern;
    else if (str1 == "y" || str1 == "Y")
      str1 = this.state.FormatInfo.YearMonthPattern;
    StringBuilder stringBuilder1 = new StringBuilder(str1);
    StringBuilder stringBuilder2 = new StringBuilder(30);
    this.parts.Clear();
    int length = stringBuilder1.Length;
    while (length > 0)
    {
      // A % in front of d, D, m, M, y or Y is dropped, as in the single-letter custom specifier
      // %d.
      if (stringBuilder1[0] == '%' && length > 1 && (stringBuilder1[1] == 'd' || stringBuilder1[1] == 'D' || (stringBuilder1[1] == 'm' || stringBuilder1[1] == 'M') || (stringBuilder1[1] == 'y' || stringBuilder1[1] == 'Y')))
      {
        stringBuilder1.Remove(0, 1);
        --length;
      }
      int num1 = 1;
      char ch = stringBuilder1[0];
      CalendarHost.DatePart part;
      switch (ch)
      {
        case 'd':
          // A run of d: one or two give the numeric day, two padding to two digits; three or more
          // give the weekday name, abbreviated only for exactly three.
          while (num1 < length && stringBuilder1[num1] == 'd')
            ++num1;
          if (num1 < 3)
            part = new CalendarHost.DayPart(num1 == 2);
          else
            part = new CalendarHost.DayNamePart(num1 == 3);
          break;
        case 'M':
          // A run of M, at most four long: one or two give a numeric month, two padded; three give
          // the abbreviated name and four the full name.
          while (num1 < length && num1 < 4 && stringBuilder1[num1] == 'M')
            ++num1;
          if (num1 < 3)
            part = new CalendarHost.MonthPart(true, num1 > 1, false);
          else
            part = new CalendarHost.MonthPart(false, false, num1 == 3);
          // The flags record whether a day or year part comes before the month; later parts are
          // not in the list yet, so dd/MM/yyyy sets only HasDayPart.
          for (int index = 0; index < this.parts.Count; ++index)
          {
            if (this.parts[index] is CalendarHost.DayPart)
              this.state.HasDayPart = true;
            if (this.parts[index] is CalendarHost.YearPart)
              this.state.HasYearPart = true;
          }
          break;
        case 'y':
          // A run of y, at most four long: yyy counts as yy; y shows the year modulo 100 unpadded,
          // yy padded to two digits and yyyy in four digits. A fifth y starts another year part.
          while (num1 < length && num1 < 4 && stringBuilder1[num1] == 'y')
            ++num1;
          if (num1 == 3)
            num1 = 2;
          if (num1 < 4)
            part = new CalendarHost.YearPart(false, num1 > 1);
          else
            part = new CalendarHost.YearPart(true, false);
          break;
        case '/':
          // A slash stands for the culture's date separator.
          part = new CalendarHost.SeparatorPart();
          break;
        default:
          // Anything else gathers literal text up to the next d, M, y, slash or %, checked from
          // the second character on, so letters such as h or m stay literal. A backslash escapes
          // the next character, and quoted text is copied without its quotes: dd 'de' MMMM yields
          // the literal " de ".
          stringBuilder2.Length = 0;
          num1 = 0;
          while (num1 < length)
          {
            ch = stringBuilder1[num1];
            if (num1 > 0 && (ch == 'd' || ch == 'M' || ch == 'y' || ch == '/' || ch == '%'))
              break;
            ++num1;
            if (ch == '\\' && num1 < length)
            {
              stringBuilder2.Append(stringBuilder1[num1]);
              ++num1;
            }
            else if (ch == '"')
            {
              while (num1 < length && stringBuilder1[num1] != '"')
              {
                stringBuilder2.Append(stringBuilder1[num1]);
                ++num1;
              }
              if (num1 < length)
                ++num1;
            }
            else if (ch == '\'')
            {
              while (num1 < length && stringBuilder1[num1] != '\'')
              {
                stringBuilder2.Append(stringBuilder1[num1]);
                ++num1;
              }
              if (num1 < length)
                ++num1;
            }
            else
              stringBuilder2.Append(ch);
          }
          part = new CalendarHost.LiteralPart(stringBuilder2.ToString());
          break;
      }
      // All parts share the one DateState instance.
      part.State = this.state;
      this.parts.Add(part);
      stringBuilder1.Remove(0, num1);
      length -= num1;
    }
    // The old active part belonged to the discarded list, so the selection is reset before
    // re-rendering.
    this.currentPartIndex = -1;
    this.currentPart = (CalendarHost.DatePart) null;
    this.UpdateText();
  }

  private void OnTextBoxTextChanged(object a, EventArgs b)
  {
    // Handles text typed or pasted past the segment handlers; writes made by UpdateText are
    // ignored.
    if (this.IsPaintPending)
      return;
    string text = this.TextBox.Text;
    if (text.Length == 0)
    {
      // Without focus an empty box makes the item's value null at once; with focus only the edit
      // becomes null and modified, to be committed later.
      if (!this.IsLayoutSuspended)
      {
        this.DateItem.ValueIsNull = true;
      }
      else
      {
        this.LeavePart(false);
        this.state.IsNull = true;
        this.state.IsModified = true;
        if (this.IsHoverLocked)
          return;
        this.DateItem.AttachElement(this);
        this.UpdateDropDown();
      }
    }
    else
    {
      DateTime a1;
      // Text is parsed with the edit's format info; on failure the last rendered date is written
      // back, undoing the change.
      if (DateTime.TryParse(text, (IFormatProvider) this.DateFormatInfo, DateTimeStyles.NoCurrentDateDefault, out a1))
      {
        if (!this.IsLayoutSuspended)
        {
          // Without focus the parsed date goes straight to the item.
          this.DateItem.Value = a1;
        }
        else
        {
          this.LeavePart(false);
          // SetValue clears IsModified, so the flag is set again right after.
          this.state.SetValue(a1, false);
          this.state.IsModified = true;
          if (!this.IsHoverLocked)
          {
            this.DateItem.AttachElement(this);
            this.UpdateDropDown();
          }
          this.TextBox.SelectAll();
        }
      }
      else
        this.UpdateText();
    }
  }

  private void OnTextBoxKeyDown(object a, KeyEventArgs b)
  {
    // The item's KeyDown handlers run first; marking the event handled skips every built-in key
    // below.
    this.DateItem.RaiseKeyDown(b);
    if (b.Handled)
      return;
    switch (b.KeyData)
    {
      // Return accepts the edit and hands focus back to the parent control.
      case Keys.Return:
        this.LeavePart(true);
        this.RaiseClicked();
        if (this.state.IsModified)
          this.CommitEdit();
        this.FocusParentControl(this.TextBox);
        b.Handled = true;
        break;
      // Escape restores the committed value.
      case Keys.Escape:
        this.LeavePart(false);
        if (this.state.IsModified)
          this.CancelEdit();
        this.FocusParentControl(this.TextBox);
        this.RaiseClicked();
        b.Handled = true;
        break;
      case Keys.Up:
        this.IncrementPart();
        b.Handled = true;
        break;
      case Keys.Down:
        this.DecrementPart();
        b.Handled = true;
        break;
      // Left and Right wrap around the editable segments; in read-only mode the keys are left to
      // the TextBox.
      case Keys.Left:
        if (this.IsReadOnly)
          break;
        this.SelectPreviousPart(true);
        this.UpdateText();
        b.Handled = true;
        break;
      case Keys.Right:
        if (this.IsReadOnly)
          break;
        this.SelectNextPart(true);
        this.UpdateText();
        b.Handled = true;
        break;
      // Home and End commit the active segment, fill a null edit with today and jump to the first
      // or last segment.
      case Keys.Home:
        if (this.IsReadOnly)
          break;
        this.LeavePart(true);
        this.EnsureDate();
        this.SelectFirstPart();
        this.UpdateText();
        b.Handled = true;
        break;
      case Keys.End:
        if (this.IsReadOnly)
          break;
        this.LeavePart(true);
        this.EnsureDate();
        this.SelectLastPart();
        this.UpdateText();
        b.Handled = true;
        break;
      case Keys.Delete:
        // Delete empties the value only when the whole text is selected starting at 0; every other
        // Delete is swallowed, so it never removes part of the text.
        if (!this.IsReadOnly && this.TextBox.SelectionStart == 0)
        {
          int length = this.TextBox.Text.Length;
          if (length > 0 && this.TextBox.SelectionLength == length)
          {
            this.LeavePart(false);
            this.state.IsNull = true;
            this.state.IsModified = true;
            this.UpdateText();
          }
        }
        b.Handled = true;
        break;
      // Ctrl+A commits the active segment and selects all text.
      case Keys.Control | Keys.A:
        this.LeavePart(true);
        this.TextBox.SelectAll();
        b.Handled = true;
        break;
      // F4 and Alt+Down open the calendar through the drop-down button.
      case Keys.F4:
      case Keys.Alt | Keys.Down:
        this.CheckButton.PerformClick();
        b.Handled = true;
        break;
    }
  }

  private void OnTextBoxKeyPress(object a, KeyPressEventArgs b)
  {
    this.DateItem.RaiseKeyPress(b);
    if (b.Handled)
      return;
    switch (b.KeyChar)
    {
      // The Ctrl+A, Return and Escape characters are dropped; those keys are acted on in
      // OnTextBoxKeyDown.
      case '\u0001':
      case '\r':
      case '\u001B':
        b.Handled = true;
        break;
      default:
        // Read-only boxes, Ctrl+C, and control characters on a null edit pass to the TextBox
        // untouched.
        if (this.IsReadOnly || b.KeyChar == '\u0003' || this.state.IsNull && char.IsControl(b.KeyChar))
          break;
        // Typing into a null edit first fills in today's date.
        this.EnsureDate();
        if (this.currentPart == null)
          this.SelectFirstPart();
        if (this.currentPart != null)
        {
          GripStyle result = this.currentPart.HandleKey(b);
          // HandleKey's result: Vertical means consumed with the segment still active, Horizontal
          // means consumed and the segment is full so the next one becomes active without
          // wrapping, None means the segment refused the key.
          if (result == GripStyle.Vertical)
          {
            this.state.IsModified = true;
            b.Handled = true;
          }
          else if (result == GripStyle.Horizontal)
          {
            this.state.IsModified = true;
            this.SelectNextPart(false);
            b.Handled = true;
          }
          else
          {
            // A refused Backspace is swallowed; other control characters, such as Ctrl+V, reach
            // the TextBox and skip the re-render.
            if (char.IsControl(b.KeyChar))
            {
              if (b.KeyChar == '\b')
                b.Handled = true;
              break;
            }
            // A character matching the following part, such as the date separator after a month,
            // jumps to the next editable segment.
            if (this.currentPartIndex + 1 < this.parts.Count && this.parts[this.currentPartIndex + 1].Matches(b.KeyChar))
            {
              this.SelectNextPart(false);
              b.Handled = true;
            }
          }
        }
        this.UpdateText();
        break;
    }
  }

  private void OnTextBoxKeyUp(object a, KeyEventArgs b) => this.DateItem.RaiseKeyUp(b);

  private void OnTextBoxGotFocus(object a, EventArgs b)
  {
    // IsKeyboardFocusable guards against re-entry while this handler runs; focus arriving during
    // auto-close, with the TextBox detached, or while the drop-down form is marked is ignored.
    if (this.IsKeyboardFocusable || this.IsAutoClosing || this.TextBox.Parent == null || this.DropDownForm != null && this.DropDownForm.IsMarked)
      return;
    // On entry the focused flag IsLayoutSuspended is set, the item paints pressed and MouseEnter
    // is raised on the item.
    this.IsKeyboardFocusable = true;
    this.IsLayoutSuspended = true;
    this.SetPressed(true);
    this.DateItem.RaiseMouseEnter();
    // Keyboard focus selects all; focus from a left click over the box sets IsCompactLayout
    // instead, so the click is not taken as a segment pick and the mouse-up selects all.
    if (this.IsFocusSyncing || this.IsDroppedDown)
      this.IsCompactLayout = false;
    else if (!DisplayHelpers.IsLeftMouseOver(this.TextBox))
      this.TextBox.SelectAll();
    else
      this.IsCompactLayout = true;
    this.IsKeyboardFocusable = false;
  }

  private void OnTextBoxLostFocus(object a, EventArgs b)
  {
    // Ignored while OnTextBoxGotFocus is running.
    if (this.IsKeyboardFocusable)
      return;
    // When focus moves because of auto-closing or into a marked drop-down form, the edit stays
    // pending and only the focused state is dropped.
    if (this.IsAutoClosing || this.DropDownForm != null && this.DropDownForm.IsMarked)
    {
      if (!this.IsLayoutSuspended)
        return;
      this.IsLayoutSuspended = false;
      this.SetPressed(false);
      this.DateItem.RaiseMouseLeave();
    }
    else
    {
      // Otherwise leaving the box commits the segment and any modified edit.
      this.LeavePart(true);
      if (this.state.IsModified)
        this.CommitEdit();
      this.TextBox.Select(0, 0);
      if (!this.IsLayoutSuspended)
        return;
      this.IsLayoutSuspended = false;
      this.SetPressed(true);
      this.DateItem.RaiseMouseLeave();
    }
  }

  private void OnTextBoxMouseDown(object a, MouseEventArgs b)
  {
    // A single left click selects the segment at the caret position the TextBox reports; a double
    // click commits the segment, fills a null edit with today, selects all and asks mouse-up to
    // select all again.
    this.selectAllOnMouseUp = false;
    if (b.Button != MouseButtons.Left)
      return;
    this.leftMouseDown = true;
    // A click that just gave focus leaves the selection to the mouse-up handler.
    if (this.IsCompactLayout)
      return;
    if (b.Clicks <= 1)
    {
      if (this.state.IsNull)
        return;
      this.SelectPartAt(this.TextBox.SelectionStart);
    }
    else
    {
      this.LeavePart(true);
      if (this.EnsureDate())
        this.UpdateText();
      this.TextBox.SelectAll();
      this.selectAllOnMouseUp = true;
    }
  }

  private void OnTextBoxMouseUp(object a, MouseEventArgs b)
  {
    // After a focusing click or a double click the whole text is selected; otherwise the active
    // segment's range is reselected, replacing any dragged selection.
    if (this.leftMouseDown && b.Button == MouseButtons.Left)
    {
      this.leftMouseDown = false;
      if (this.IsCompactLayout || this.selectAllOnMouseUp)
      {
        this.TextBox.SelectAll();
        this.selectAllOnMouseUp = false;
      }
      else if (!this.state.IsNull)
        this.UpdateText();
    }
    // IsCompactLayout lasts for one click only.
    this.IsCompactLayout = false;
  }

  private void OnTextBoxParentChanged(object a, EventArgs b)
  {
    // Moves the tooltip registration to the view that now hosts the TextBox; nothing happens when
    // no tooltip is set.
    if (this.ToolTip.Length == 0)
      return;
    if (this.tooltipView != null)
    {
      if (this.tooltipView.ShowToolTips)
        this.tooltipView.EffectiveTooltip.SetToolTipInt((Control) this.TextBox, (string) null);
      this.tooltipView = (C1.Framework.XView) null;
    }
    C1.Framework.XView hostControl = this.HostControl as C1.Framework.XView;
    if (hostControl == null || !hostControl.ShowToolTips)
      return;
    hostControl.EffectiveTooltip.SetToolTipInt((Control) this.TextBox, this.ToolTip);
    this.tooltipView = hostControl;
  }

  /// <summary>
  /// Editing state shared by every part. Year, Month and Day are in the culture's calendar and are
  /// written separately by the parts; Date and DayOfWeek change only in SetDate, so parts call
  /// Commit to check the fields and bring them back in line.
  /// </summary>
  private class DateState
  {
    private TextInfo textInfo;
    /// <summary>
    /// A copy made by SetCulture, never the culture's own instance.
    /// </summary>
    private DateTimeFormatInfo formatInfo;
    internal DateTime Date;
    internal int Year;
    internal int Month;
    internal int Day;
    internal DayOfWeek DayOfWeek;
    internal bool HasDayPart;
    internal bool HasYearPart;
    internal bool IsNull;
    internal bool IsModified;

    internal DateState()
    {
      // The culture is set first because SetDate reads its calendar.
      this.SetCulture(CultureInfo.CurrentCulture);
      this.SetValue(DisplayHelpers.GetMinSupportedDate(), true);
    }

    internal TextInfo TextInfo => this.textInfo;

    internal DateTimeFormatInfo FormatInfo => this.formatInfo;

    internal Calendar Calendar => this.formatInfo.Calendar;

    internal void SetCulture(CultureInfo a)
    {
      this.textInfo = a.TextInfo;
      this.formatInfo = (DateTimeFormatInfo) a.DateTimeFormat.Clone();
    }

    internal void SetValue(DateTime a, bool b)
    {
      // Loading a value also clears IsModified.
      this.SetDate(a);
      this.IsNull = b;
      this.IsModified = false;
    }

    internal void SetDate(DateTime a)
    {
      // Splits a DateTime into the calendar's year, month, day and weekday; Date keeps the full
      // value, time of day included.
      this.Date = a;
      Calendar calendar = this.Calendar;
      this.Year = calendar.GetYear(a);
      this.Month = calendar.GetMonth(a);
      this.Day = calendar.GetDayOfMonth(a);
      this.DayOfWeek = calendar.GetDayOfWeek(a);
    }

    /// <summary>
    /// Rebuilds midnight of Year/Month/Day through the calendar, which throws
    /// ArgumentOutOfRangeException for an impossible date such as day 31 of a 30-day month; a null
    /// edit gives the minimum supported date.
    /// </summary>
    internal DateTime GetDate() => !this.IsNull ? this.Calendar.ToDateTime(this.Year, this.Month, this.Day, 0, 0, 0, 0, 0) : DisplayHelpers.GetMinSupportedDate();

    /// <summary>
    /// Case-insensitive comparison using the culture's upper-casing rules.
    /// </summary>
    internal bool CharsEqual(char a, char b) => a == b || this.textInfo.ToUpper(a) == this.textInfo.ToUpper(b);
  }

  /// <summary>
  /// One segment of the rendered text. IsNewEntry, set on Enter, makes a part render its own
  /// working value instead of reading the state, and IsTyped turns off zero padding while digits
  /// are being typed.
  /// </summary>
  private abstract class DatePart
  {
    internal CalendarHost.DateState State;
    internal int Start;
    internal int Length;
    private bool canEdit;
    private bool isNewEntry;
    private bool isTyped;
    /// <summary>
    /// Set when a leading 0 is typed, so the next digit completes the segment.
    /// </summary>
    private bool isOverflow;
    private bool isAbbreviated;
    private bool isPadded;
    private bool isNumeric;
    private bool isSearching;
    private bool isFourDigit;

    internal bool CanEdit
    {
      get => this.canEdit;
      set => this.canEdit = value;
    }

    internal bool IsNewEntry
    {
      get => this.isNewEntry;
      set => this.isNewEntry = value;
    }

    internal bool IsTyped
    {
      get => this.isTyped;
      set => this.isTyped = value;
    }

    internal bool IsOverflow
    {
      get => this.isOverflow;
      set => this.isOverflow = value;
    }

    internal bool IsAbbreviated
    {
      get => this.isAbbreviated;
      set => this.isAbbreviated = value;
    }

    internal bool IsPadded
    {
      get => this.isPadded;
      set => this.isPadded = value;
    }

    internal bool IsNumeric
    {
      get => this.isNumeric;
      set => this.isNumeric = value;
    }

    internal bool IsSearching
    {
      get => this.isSearching;
      set => this.isSearching = value;
    }

    internal bool IsFourDigit
    {
      get => this.isFourDigit;
      set => this.isFourDigit = value;
    }

    internal abstract void Append(StringBuilder a);

    internal virtual void Enter()
    {
      this.IsNewEntry = true;
      this.IsTyped = false;
      this.IsOverflow = false;
    }

    internal virtual void Leave(bool a)
    {
      // With a true argument the working value is committed into the state first; either way the
      // typing flags are cleared.
      if (a)
        this.Commit(true);
      this.IsNewEntry = false;
      this.IsTyped = false;
      this.IsOverflow = false;
    }

    internal void Reset()
    {
      this.IsNewEntry = false;
      this.IsTyped = false;
      this.IsOverflow = false;
    }

    internal virtual void Commit(bool a)
    {
      // Checks the state's Year/Month/Day; if they form no real date, the last valid Date is
      // restored, and SetDate then rewrites every field from it. A true argument also ends the
      // typing.
      if (a)
        this.IsTyped = false;
      DateTime dateTime;
      try
      {
        dateTime = this.State.GetDate();
      }
      catch (ArgumentOutOfRangeException)
      {
        dateTime = this.State.Date;
      }
      this.State.SetDate(dateTime);
      this.IsOverflow = false;
    }

    internal virtual void Increment()
    {
    }

    internal virtual void Decrement()
    {
    }

    /// <summary>
    /// By default a part takes no keys and matches no characters; only day, month and year parts
    /// set CanEdit.
    /// </summary>
    internal virtual GripStyle HandleKey(KeyPressEventArgs a) => GripStyle.None;

    internal virtual bool Matches(char a) => false;
  }

  private class LiteralPart : CalendarHost.DatePart
  {
    private string text;

    internal LiteralPart(string a) => this.text = a;

    internal override void Append(StringBuilder a)
    {
      this.Start = a.Length;
      a.Append(this.text);
      this.Length = a.Length - this.Start;
    }

    internal override bool Matches(char a)
    {
      // Matches the literal's first character or, when it begins with whitespace, its first
      // non-whitespace character; for " de " both a space and d match, in either case.
      if (string.IsNullOrEmpty(this.text))
        return false;
      if (this.State.CharsEqual(a, this.text[0]))
        return true;
      if (!char.IsWhiteSpace(this.text, 0))
        return false;
      int index = 1;
      int length = this.text.Length;
      while (index < length && char.IsWhiteSpace(this.text, index))
        ++index;
      return index < length && this.State.CharsEqual(a, this.text[index]);
    }
  }

  private class SeparatorPart : CalendarHost.DatePart
  {
    internal override void Append(StringBuilder a)
    {
      this.Start = a.Length;
      // Renders the culture's date separator, not a fixed slash.
      a.Append(this.State.FormatInfo.DateSeparator);
      this.Length = a.Length - this.Start;
    }

    internal override bool Matches(char a)
    {
      string dateSeparator = this.State.FormatInfo.DateSeparator;
      return !string.IsNullOrEmpty(dateSeparator) && this.State.CharsEqual(a, dateSeparator[0]);
    }
  }

  private class DayNamePart : CalendarHost.DatePart
  {
    /// <summary>
    /// Weekday name from the state's DayOfWeek; not editable, it follows the date and can be
    /// skipped by typing its first letter.
    /// </summary>
    internal DayNamePart(bool a) => this.IsAbbreviated = a;

    internal override void Append(StringBuilder a)
    {
      this.Start = a.Length;
      a.Append(this.GetName());
      this.Length = a.Length - this.Start;
    }

    internal override bool Matches(char a)
    {
      string x = this.GetName();
      return !string.IsNullOrEmpty(x) && this.State.CharsEqual(a, x[0]);
    }

    private string GetName() => this.IsAbbreviated ? this.State.FormatInfo.GetAbbreviatedDayName(this.State.DayOfWeek) : this.State.FormatInfo.GetDayName(this.State.DayOfWeek);
  }

  private class DayPart : CalendarHost.DatePart
  {
    /// <summary>
    /// Working day while the segment is active; maxDays is the largest day any digit sequence may
    /// still reach, set on Enter.
    /// </summary>
    private int day;
    private int maxDays;

    internal DayPart(bool a)
    {
      this.IsPadded = a;
      this.CanEdit = true;
    }

    internal override void Append(StringBuilder a)
    {
      this.Start = a.Length;
      // Outside an active entry the state's day is shown.
      if (!this.IsNewEntry)
        this.day = this.State.Day;
      if (!this.IsTyped && this.IsPadded && this.day < 10)
        a.Append('0');
      a.Append(this.day);
      this.Length = a.Length - this.Start;
    }

    internal override void Enter()
    {
      // maxDays is the longest month reachable from the current date. Without a day part before
      // the month only the current month is scanned, for this year and the next three; with one,
      // every month is scanned; with a year part only the current year counts. February 2023 with
      // neither flag gives 29, from 2024; with a year part, 28.
      base.Enter();
      this.day = this.State.Day;
      Calendar calendar = this.State.Calendar;
      this.maxDays = 1;
      for (int year = this.State.Year; year - this.State.Year < 4; ++year)
      {
        if (!this.State.HasDayPart)
        {
          int daysInMonth = calendar.GetDaysInMonth(year, this.State.Month, 0);
          if (this.maxDays < daysInMonth)
            this.maxDays = daysInMonth;
        }
        else
        {
          int monthsInYear = calendar.GetMonthsInYear(year, 0);
          for (int month = 1; month <= monthsInYear; ++month)
          {
            int daysInMonth = calendar.GetDaysInMonth(year, month, 0);
            if (this.maxDays < daysInMonth)
              this.maxDays = daysInMonth;
          }
        }
        if (this.State.HasYearPart)
          break;
      }
    }

    internal override void Commit(bool a)
    {
      // Only typed digits are written; base.Commit may reject the day and restore the previous
      // date, which is then read back.
      if (!this.IsTyped)
        return;
      this.State.Day = this.day;
      base.Commit(a);
      this.day = this.State.Day;
    }

    internal override void Increment()
    {
      // Wraps from the month's last day to 1 and commits at once: April 30 becomes April 1.
      ++this.day;
      if (this.day > this.State.Calendar.GetDaysInMonth(this.State.Year, this.State.Month, 0))
        this.day = 1;
      this.IsTyped = true;
      this.State.IsModified = true;
      this.Commit(true);
    }

    internal override void Decrement()
    {
      // Wraps from 1 to the month's last day; a working day beyond the month is also pulled back
      // to it.
      --this.day;
      int daysInMonth = this.State.Calendar.GetDaysInMonth(this.State.Year, this.State.Month, 0);
      if (this.day == 0 || this.day > daysInMonth)
        this.day = daysInMonth;
      this.IsTyped = true;
      this.State.IsModified = true;
      this.Commit(true);
    }

    internal override GripStyle HandleKey(KeyPressEventArgs a)
    {
      if (a.KeyChar >= '0' && a.KeyChar <= '9')
      {
        int num1 = (int) a.KeyChar - 48;
        int num2 = this.day * 10 + num1;
        Calendar calendar = this.State.Calendar;
        int daysInMonth1 = calendar.GetDaysInMonth(this.State.Year, this.State.Month, 0);
        bool flag = false;
        if (this.IsTyped)
        {
          // Another digit is appended when the result fits the current month.
          if (num2 <= daysInMonth1)
          {
            this.day = num2;
            flag = true;
          }
          else
          {
            // Otherwise, with a day part before the month, the first month of this year long
            // enough is chosen; without a year part the next three years are tried as well. Both
            // searches write the state's month and year directly.
            int year = this.State.Year;
            if (this.State.HasDayPart)
            {
              int monthsInYear = calendar.GetMonthsInYear(year, 0);
              for (int month = 1; month <= monthsInYear; ++month)
              {
                if (num2 <= calendar.GetDaysInMonth(year, month, 0))
                {
                  this.State.Month = month;
                  this.day = num2;
                  flag = true;
                  break;
                }
              }
            }
            if (!this.State.HasYearPart)
            {
              while (!flag && year - this.State.Year < 3)
              {
                ++year;
                if (!this.State.HasDayPart)
                {
                  if (num2 <= calendar.GetDaysInMonth(year, this.State.Month, 0))
                  {
                    this.State.Year = year;
                    this.day = num2;
                    flag = true;
                  }
                }
                else
                {
                  int monthsInYear = calendar.GetMonthsInYear(year, 0);
                  for (int month = 1; month <= monthsInYear; ++month)
                  {
                    if (num2 <= calendar.GetDaysInMonth(year, month, 0))
                    {
                      this.State.Month = month;
                      this.State.Year = year;
                      this.day = num2;
                      flag = true;
                      break;
                    }
                  }
                }
              }
            }
          }
        }
        // If the digits could not be extended, the key starts a new number: 1 up to the month
        // length replaces the day, 0 is held as a leading zero, and any other digit is refused.
        if (!flag)
        {
          if (num1 > 0 && num1 <= daysInMonth1)
            this.day = num1;
          else if (num1 == 0)
          {
            this.IsOverflow = true;
            return GripStyle.Vertical;
          }
          else
            return GripStyle.None;
        }
        this.IsTyped = true;
        // The segment completes after a leading zero or when no further digit could fit. With
        // maxDays 31: 4 completes at once (40 > 31), 3 waits (30 ≤ 31) and 31 completes, 0 then 5
        // gives 5 and completes.
        if (this.IsOverflow || this.day * 10 > this.maxDays)
        {
          this.IsOverflow = false;
          return GripStyle.Horizontal;
        }
      }
      else if (a.KeyChar == '\b' && this.IsTyped)
      {
        // Backspace first drops a pending leading zero, then removes the last digit of a day above
        // 10, and otherwise reverts to the state's day and ends typing.
        if (this.IsOverflow)
        {
          this.IsOverflow = false;
          this.IsTyped = false;
          return GripStyle.Vertical;
        }
        if (this.day > 10)
          this.day /= 10;
        else
        {
          this.day = this.State.Day;
          this.IsTyped = false;
        }
      }
      else
        return GripStyle.None;
      return GripStyle.Vertical;
    }
  }

  private class MonthPart : CalendarHost.DatePart
  {
    /// <summary>
    /// Upper-cased prefix typed so far when matching month names; monthNames holds the upper-cased
    /// names it is matched against.
    /// </summary>
    private string searchText;
    private string[] monthNames;
    /// <summary>
    /// Working month, plus the day and year captured on Enter so a clamped day can be restored
    /// while the segment stays active.
    /// </summary>
    private int month;
    private int day;
    private int year;

    internal MonthPart(bool a, bool b, bool c)
    {
      this.IsNumeric = a;
      this.IsPadded = b;
      this.IsAbbreviated = c;
      this.CanEdit = true;
    }

    internal override void Append(StringBuilder a)
    {
      this.Start = a.Length;
      if (!this.IsNewEntry)
        this.month = this.State.Month;
      // Zero padding applies only to numeric months that are not being typed.
      if (!this.IsTyped && this.IsNumeric && this.IsPadded && this.month < 10)
        a.Append('0');
      if (this.IsNumeric)
        a.Append(this.month);
      else
        a.Append(this.IsAbbreviated ? this.State.FormatInfo.GetAbbreviatedMonthName(this.month) : this.State.FormatInfo.GetMonthName(this.month));
      this.Length = a.Length - this.Start;
    }

    internal override void Enter()
    {
      // Captures the current date and, for name formats, loads upper-cased month names for prefix
      // search.
      base.Enter();
      this.month = this.State.Month;
      this.day = this.State.Day;
      this.year = this.State.Year;
      this.IsSearching = false;
      if (this.IsNumeric)
        return;
      this.monthNames = this.IsAbbreviated ? this.State.FormatInfo.AbbreviatedMonthNames : this.State.FormatInfo.MonthNames;
      TextInfo textInfo = this.State.TextInfo;
      for (int index = 0; index < this.monthNames.Length; ++index)
        this.monthNames[index] = textInfo.ToUpper(this.monthNames[index]);
    }

    internal override void Commit(bool a)
    {
      // Writes the working month and captured year, then fits the day. A day too large for the new
      // month moves to a following year where it exists, only with a day part before the month and
      // no year part, or else is clamped; otherwise the captured day returns if it fits. With
      // M/d/yyyy, March 31 steps Up to April 30 and then to May 31.
      if (!this.IsTyped)
        return;
      this.State.Month = this.month;
      this.State.Year = this.year;
      int daysInMonth = this.State.Calendar.GetDaysInMonth(this.State.Year, this.month, 0);
      if (this.State.Day > daysInMonth)
      {
        bool flag = false;
        if (this.State.HasDayPart && !this.State.HasYearPart)
        {
          for (int nextYear = this.State.Year + 1; nextYear - this.State.Year < 4; ++nextYear)
          {
            int nextDays = this.State.Calendar.GetDaysInMonth(nextYear, this.month, 0);
            if (this.State.Day <= nextDays)
            {
              this.State.Year = nextYear;
              flag = true;
            }
          }
        }
        if (!flag)
          this.State.Day = daysInMonth;
      }
      else if (this.day <= daysInMonth)
        this.State.Day = this.day;
      base.Commit(a);
      this.month = this.State.Month;
      this.IsSearching = false;
    }

    internal override void Increment()
    {
      // Wraps after the year's last month to 1 and commits at once.
      ++this.month;
      if (this.month > this.State.Calendar.GetMonthsInYear(this.State.Year, 0))
        this.month = 1;
      this.IsTyped = true;
      this.State.IsModified = true;
      this.Commit(true);
    }

    internal override void Decrement()
    {
      // Wraps from 1 to the year's last month.
      --this.month;
      if (this.month == 0)
        this.month = this.State.Calendar.GetMonthsInYear(this.State.Year, 0);
      this.IsTyped = true;
      this.State.IsModified = true;
      this.Commit(true);
    }

    internal override GripStyle HandleKey(KeyPressEventArgs a)
    {
      if (a.KeyChar >= '0' && a.KeyChar <= '9')
      {
        // Digits work as for days, with the year's month count as the limit: 2 completes at once
        // (20 > 12), 1 waits and 12 completes, and 0 waits as a leading zero.
        this.IsSearching = false;
        int num1 = (int) a.KeyChar - 48;
        int num2 = this.month * 10 + num1;
        int monthsInYear = this.State.Calendar.GetMonthsInYear(this.State.Year, 0);
        if (this.IsTyped && num2 <= monthsInYear)
          this.month = num2;
        else if (num1 >= 1 && num1 <= monthsInYear)
        {
          this.month = num1;
        }
        else
        {
          if (num1 == 0)
          {
            this.IsOverflow = true;
            return GripStyle.Vertical;
          }
          return GripStyle.None;
        }
        this.IsTyped = true;
        if (this.IsOverflow || this.month * 10 > monthsInYear)
        {
          this.IsOverflow = false;
          return GripStyle.Horizontal;
        }
      }
      else if (!this.IsNumeric && char.IsLetter(a.KeyChar))
      {
        // Letters extend the name prefix. One matching month completes the segment, several keep
        // the search going, and none drops the prefix so the next letter starts afresh. With
        // English names, J matches January, June and July, JU still two, and JUN selects June.
        if (!this.IsSearching)
        {
          this.IsSearching = true;
          this.searchText = "";
        }
        this.searchText += this.State.TextInfo.ToUpper(a.KeyChar).ToString();
        int monthsInYear = this.State.Calendar.GetMonthsInYear(this.State.Year, 0);
        int num = 0;
        for (int index = 0; index < monthsInYear; ++index)
        {
          if (this.monthNames[index].StartsWith(this.searchText))
          {
            if (num != 0)
            {
              num = -1;
              break;
            }
            num = index + 1;
          }
        }
        if (num > 0)
        {
          this.month = num;
          this.IsSearching = false;
          this.IsTyped = true;
          return GripStyle.Horizontal;
        }
        if (num == 0)
          this.IsSearching = false;
        return GripStyle.Vertical;
      }
      else if (a.KeyChar == '\b')
      {
        // Backspace cancels a name search; otherwise it steps back through typed digits as in the
        // day part, and with nothing typed it is refused.
        if (this.IsSearching)
        {
          this.IsSearching = false;
        }
        else
        {
          if (!this.IsTyped)
            return GripStyle.None;
          if (this.IsOverflow)
          {
            this.IsOverflow = false;
            this.IsTyped = false;
            return GripStyle.Vertical;
          }
          if (this.month > 10)
            this.month /= 10;
          else
          {
            this.month = this.State.Month;
            this.IsTyped = false;
          }
        }
      }
      else
        return GripStyle.None;
      return GripStyle.Vertical;
    }
  }

  private class YearPart : CalendarHost.DatePart
  {
    private int day;
    private int month;
    /// <summary>
    /// The year as displayed, or the digits typed so far.
    /// </summary>
    private string text;

    internal YearPart(bool a, bool b)
    {
      this.IsFourDigit = a;
      this.IsPadded = b;
      this.CanEdit = true;
    }

    private void FormatText()
    {
      // Four-digit format pads to four digits; the short formats show the year modulo 100, padded
      // or not. 2005 gives 2005, 05 or 5.
      if (this.IsFourDigit)
        this.text = this.State.Year.ToString("d4", (IFormatProvider) CultureInfo.InvariantCulture);
      else if (this.IsPadded)
        this.text = (this.State.Year % 100).ToString("d2", (IFormatProvider) CultureInfo.InvariantCulture);
      else
        this.text = (this.State.Year % 100).ToString((IFormatProvider) CultureInfo.InvariantCulture);
    }

    private void ParseYear()
    {
      // Typed text becomes State.Year. In the four-digit format 300 or more is used as typed;
      // otherwise entries under four digits must be 0 to 99 and are widened by ToFourDigitYear
      // (2000 if it throws), and 0 is never stored. In four-digit mode, 250 typed as three digits
      // is dropped, while 0250 becomes year 250.
      if (!this.IsTyped)
        return;
      int year = int.Parse(this.text, (IFormatProvider) CultureInfo.InvariantCulture);
      int length = this.text.Length;
      if (!this.IsFourDigit || year < 300)
      {
        if (year < 0 || year > 99 && length < 4)
          return;
        if (length < 4)
        {
          try
          {
            year = this.State.Calendar.ToFourDigitYear(year);
          }
          catch
          {
            year = 2000;
          }
        }
      }
      if (year <= 0)
        return;
      this.State.Year = year;
    }

    private void ClampDate()
    {
      // Fits month and day into the new year, restoring the month and day captured on Enter where
      // they fit; calendar argument errors leave the state for base.Commit to settle. February 29,
      // 2024 steps Up to February 28, 2025 and returns to the 29th in 2028.
      try
      {
        int monthsInYear = this.State.Calendar.GetMonthsInYear(this.State.Year, 0);
        if (this.State.Month > monthsInYear)
          this.State.Month = monthsInYear;
        else if (this.month <= monthsInYear)
          this.State.Month = this.month;
        int daysInMonth = this.State.Calendar.GetDaysInMonth(this.State.Year, this.State.Month, 0);
        if (this.State.Day > daysInMonth)
          this.State.Day = daysInMonth;
        else if (this.day <= daysInMonth)
          this.State.Day = this.day;
      }
      catch (ArgumentException)
      {
      }
    }

    internal override void Append(StringBuilder a)
    {
      this.Start = a.Length;
      // During an entry the typed text is shown as it is.
      if (!this.IsNewEntry)
        this.FormatText();
      a.Append(this.text);
      this.Length = a.Length - this.Start;
    }

    internal override void Enter()
    {
      base.Enter();
      this.day = this.State.Day;
      this.month = this.State.Month;
      this.FormatText();
    }

    internal override void Commit(bool a)
    {
      // Only typed text is parsed, and the display is reformatted only when the argument is true.
      if (!this.IsTyped)
        return;
      this.ParseYear();
      this.ClampDate();
      base.Commit(a);
      if (!a)
        return;
      this.FormatText();
    }

    internal override void Increment()
    {
      // Folds typed digits in first, then steps the year up to at most 9998; base.Commit is called
      // directly, so the clamp and check run even without typing.
      this.ParseYear();
      if (this.State.Year < 9998)
      {
        ++this.State.Year;
        this.State.IsModified = true;
      }
      this.ClampDate();
      base.Commit(true);
      this.FormatText();
    }

    internal override void Decrement()
    {
      this.ParseYear();
      // Steps the year down to no less than 2, with the same fold, clamp and check as Increment.
      if (this.State.Year > 2)
      {
        --this.State.Year;
        this.State.IsModified = true;
      }
      this.ClampDate();
      base.Commit(true);
      this.FormatText();
    }

    internal override GripStyle HandleKey(KeyPressEventArgs a)
    {
      if (a.KeyChar >= '0' && a.KeyChar <= '9')
      {
        // Digits append until the format's width (4 or 2) and then complete the segment; a digit
        // after a full or untyped field starts over.
        if (this.IsTyped && (this.IsFourDigit && this.text.Length < 4 || !this.IsFourDigit && this.text.Length < 2))
          this.text += a.KeyChar.ToString();
        else
          this.text = a.KeyChar.ToString((IFormatProvider) CultureInfo.InvariantCulture);
        this.IsTyped = true;
        if (this.IsFourDigit && this.text.Length == 4 || !this.IsFourDigit && this.text.Length == 2)
          return GripStyle.Horizontal;
      }
      else
      {
        if (a.KeyChar != '\b' || !this.IsTyped)
          return GripStyle.None;
        // Backspace trims the last typed digit or, at one digit, reverts to the formatted year.
        if (this.text.Length > 1)
        {
          this.text = this.text.Substring(0, this.text.Length - 1);
        }
        else
        {
          this.IsTyped = false;
          this.FormatText();
        }
      }
      return GripStyle.Vertical;
    }
  }
}
