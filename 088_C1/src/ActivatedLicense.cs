/*
 * Implements a time-of-day spin box for a ribbon time picker, built from an icon, a label, a text
 * box and up/down repeat buttons nested in panels. RebuildMask splits the time format into a list
 * of segments: hour, minute, second, AM/PM, separator and literal. All segments share one
 * DateTimeState holding the hour, minute and second being edited. Keys, spin clicks and mouse
 * clicks move one active segment through that list; it edits its own digits and commits them into
 * the shared state. UpdateMaskedText then redraws the text from every segment and selects the
 * active one. When the text box loses focus, EndEntry compares the state with the stored value and
 * pushes any change to the owning RibbonTimePicker.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

/// <summary>
/// Represents a Spin Box control (aka UpDown Control) that allows for the selection of time of the day, i.e. a DateTimePicker in Time Mode.
/// </summary>
internal class ActivatedLicense : IconRibbonElement, C1.Framework.IMnemonicElement, IPopupLocator, IFocusableItem
{
    /// <summary>
    /// Label shown left of the box. Initialize hides it, the Label setter shows it for non-empty
    /// text, and ApplySizing and the QAT layout can hide it again.
    /// </summary>
    private AccessibleProxyElement _labelElement;
    /// <summary>
    /// Edit box whose native TextBox receives every keyboard, focus and mouse handler wired in
    /// Initialize.
    /// </summary>
    private EditBox _textElement;
    /// <summary>
    /// Outer panel around the edit box and spin buttons. It is returned as SelfElement, and
    /// ApplySizing writes the label padding into its style's left margin.
    /// </summary>
    private LicenseDialog _textPanel;
    /// <summary>
    /// Inner panel holding the edit box and the spin panel.
    /// </summary>
    private LicenseDialog2 _innerPanel;

    /// <summary>
    /// Spin panel with the up button docked at the top and the down button at the bottom.
    /// ApplyStyleRecursive splits its height between them.
    /// </summary>
    private DockPanel _spinPanel;
    private RepeatButton _upButton;
    private RepeatButton _downButton;
    /// <summary>
    /// Glyph cells inside each spin button. ApplyStyleRecursive sizes them from the theme's small
    /// arrow glyphs, and UpdateStyle colours them by button state.
    /// </summary>
    private RowPanel _upButtonArrow;
    private RowPanel _downButtonArrow;

    /// <summary>
    /// View whose tooltip currently holds this TextBox's tooltip, or null. It is remembered so the
    /// registration can be removed from that view when the host view changes.
    /// </summary>
    private XView _toolTipView;

    private System.Windows.Forms.HorizontalAlignment _alignment;

    /// <summary>
    /// Label padding in logical units. ApplySizing scales it into the outer panel's left margin,
    /// and only while the label shows.
    /// </summary>
    private int _margin;

    /// <summary>
    /// Committed value. Its text is built only from hour, minute and second, and it is meaningful
    /// only while _valueIsNull is false.
    /// </summary>
    private DateTime _value;
    /// <summary>
    /// Edit state shared by every segment. It can differ from _value until EndEntry or RebuildText
    /// brings the two back together.
    /// </summary>
    private DateTimeState _state;
    /// <summary>
    /// Active segment, or null when no segment is selected. _segmentIndex holds its position in
    /// _segments.
    /// </summary>
    private SegmentBase _segment;
    private bool _valueIsNull;

    /// <summary>
    /// Set by a left press on the text box, so HandleMouseUp reacts only to a release that follows
    /// a press it saw.
    /// </summary>
    private bool _mouseBtn1;
    /// <summary>
    /// Set when a double click selected all the text, so the following mouse up selects all again.
    /// </summary>
    private bool _internalSelActive;

    /// <summary>
    /// Wrapper around the icon. It exists only in the layout that InitNewRow builds and is null
    /// after RemoveRow.
    /// </summary>
    private RowPanel _buttonImageCell;

    private string _label = string.Empty;
    private string _customFormat = string.Empty;

    /// <summary>
    /// Label width in logical units as last set. -1 means auto width. The logical number is kept so
    /// RescaleConstantsForDpi can rescale it.
    /// </summary>
    private int _definedLabelWidth = -1;

    /// <summary>
    /// Segments in display order. Their start and length fields come from the last UpdateMaskedText
    /// pass.
    /// </summary>
    private List<SegmentBase> _segments = new List<SegmentBase>();
    private int _segmentIndex = -1;

    /// <summary>
    /// The edit state starts empty, at the minimum supported date and in the current culture (see
    /// DateTimeState). The element tree is built later in Initialize.
    /// </summary>
    internal ActivatedLicense(RibbonTimePicker propertyOwner) : base(propertyOwner)
    {
        _state = new DateTimeState();
    }

    /// <summary>
    /// Builds the element tree. The spin buttons go into the spin panel, the edit box and spin
    /// panel into the inner panel, and that into the outer panel. The root holds icon, label and
    /// outer panel in that order, which InitNewRow and RemoveRow rebuild.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        _labelElement = new AccessibleProxyElement(null);
        _textElement = new EditBox(this);
        _spinPanel = new UpDownPanel(this);
        _upButton = new RepeatButton(this, "More");
        _downButton = new RepeatButton(this, "Less");

        _upButtonArrow = new RowPanel();
        _downButtonArrow = new RowPanel();

        _spinPanel.AddChild(_upButton, DockStyle.Top);
        _spinPanel.AddChild(_downButton, DockStyle.Bottom);
        _upButton.Children.Add((Element)_upButtonArrow);
        _downButton.Children.Add((Element)_downButtonArrow);

        _innerPanel = new LicenseDialog2(this);
        _innerPanel.Children.Add((Element)_textElement);
        _innerPanel.Children.Add((Element)_spinPanel);
        // Default editor width. EditorWidth can change it later.
        _textElement.EditWidth = 70;

        _textPanel = new LicenseDialog(this);
        _textPanel.Children.Add((Element)_innerPanel);

        Children.Add(base.iconElement);
        Children.Add((Element)_labelElement);
        Children.Add((Element)_textPanel);

        _labelElement.Visible = false;

        // Input is handled through the native TextBox events. UpdateMaskedText and the selection
        // calls also work on this same control.
        System.Windows.Forms.TextBox textBox = _textElement.TextBox;

        textBox.TextChanged += new EventHandler(HandleTextChanged);
        textBox.GotFocus += new EventHandler(HandleGotFocus);
        textBox.LostFocus += new EventHandler(HandleLostFocus);
        textBox.KeyDown += new KeyEventHandler(HandleKeyDown);
        textBox.KeyUp += new KeyEventHandler(HandleKeyUp);
        textBox.KeyPress += new KeyPressEventHandler(HandleKeyPress);

        textBox.MouseDown += new MouseEventHandler(HandleMouseDown);
        textBox.MouseUp += new MouseEventHandler(HandleMouseUp);

        textBox.ParentChanged += new EventHandler(HandleParentChanged);

        // Both buttons start with the same delay and interval. SpinDelay and SpinInterval change
        // them together so they stay in step.
        _upButton.Delay = 500;
        _upButton.Interval = 150;
        // Each click, including the repeats a RepeatButton raises, goes through SpinUp or SpinDown
        // and so through the picker's SpinButtonClick event first.
        _upButton.Click += new EventHandler(HandleUpClick);

        _downButton.Delay = 500;
        _downButton.Interval = 150;
        _downButton.Click += new EventHandler(HandleDownClick);
    }

    public override bool CanBeAddedToQat
    {
        get
        {
            return true; 
        }
    }

    #region IMnemonicElement Members

    /// <summary>
    /// Mnemonic activation moves focus into the edit box and always reports the mnemonic as
    /// handled.
    /// </summary>
    bool C1.Framework.IMnemonicElement.HandleMnemonic()
    {
        _textElement.Activate();
        return true;
    }

    #endregion

    #region IPopupLocator Members

    string IPopupLocator.GetCaption()
    {
        return GetDisplayText();
    }

    Point IPopupLocator.GetLocation(Size notificationWindowSize, Rectangle screenSpace)
    {
        return ComputeAnchorPoint(notificationWindowSize, screenSpace);
    }

    /// <summary>
    /// Activates the edit box as a side effect and supplies no popup container.
    /// </summary>
    IPopupContainer IPopupLocator.GetOwnerHost()
    {
        _textElement.Activate();
        return null;
    }

    #endregion

    #region IFocusableItem Members

    /// <summary>
    /// Kept apart from the visible Label text. It backs only the tooltip text returned by
    /// GetToolTipTextInternal.
    /// </summary>
    internal string LabelValue
    {
        get
        {
            return _label;
        }
        set
        {
            _label = value;
        }
    }

    internal override string GetToolTipTextInternal()
    {
        return _label;
    }

    /// <summary>
    /// Accessible text uses the visible label, not LabelValue.
    /// </summary>
    internal override string GetAccessibleTextInternal()
    {
        return this.Label;
    }

    bool IFocusableItem.Focused
    {
        get
        {
            return this.Focused;
        }
    }

    RibbonItem2 IFocusableItem.RibbonItem
    {
        get { return (RibbonItem2)this.RibbonItem; }
    }

    #endregion

    internal System.Windows.Forms.TextBox TextBox
    {
        get { return _textElement.TextBox; }
    }

    internal bool IsReadOnly
    {
        get { return _textElement.ReadOnly; }
        set { _textElement.ReadOnly = value; }
    }

    internal string Text
    {
        get { return _textElement.TextBox.Text; }
    }

    internal override string ToolTip
    {
        get
        {
            return base.ToolTip;
        }
        set
        {
            // Only a real change touches the tooltip. If the host view differs from the view
            // holding the old registration, the old one is cleared first. The new text is then
            // registered on the native TextBox in the host's tooltip. An empty value is still
            // passed on, but that view is not remembered.
            if (base.ToolTip != value)
            {
                base.ToolTip = value;
                XView view = this.HostControl as XView;
                if (view != _toolTipView)
                {
                    if (_toolTipView != null)
                    {
                        if (_toolTipView.ShowToolTips)
                            _toolTipView.EffectiveTooltip.SetToolTipInt(this.TextBox, null);
                        _toolTipView = null;
                    }
                }
                if (view != null && view.ShowToolTips)
                {
                    view.EffectiveTooltip.SetToolTipInt(this.TextBox, value);
                    if (!string.IsNullOrEmpty(value))
                        _toolTipView = view;
                    else
                        _toolTipView = null;
                }
            }
        }
    }

    /// <summary>
    /// Setting the label also toggles its visibility and restyles the element.
    /// </summary>
    internal string Label
    {
        get { return _labelElement.Text; }
        set
        {
            if (_labelElement.Text != value)
            {
                _labelElement.Text = value;
                // The value must be non-null because its Length decides visibility. An empty
                // string hides the label.
                _labelElement.Visible = value.Length > 0;
                RefreshStyle();
            }
        }
    }

    /// <summary>
    /// Getter returns the device-unit width when the width is fixed, and -1 when the label sizes
    /// itself.
    /// </summary>
    internal int LabelWidthValue
    {
        get
        {
            if (!_labelElement.AutoWidth)
                return _labelElement.Width;
            return -1;
        }
        set
        {
            if (LabelWidthValue != value)
            {
                // The logical value is stored for later DPI changes. The element gets the width
                // converted to device units.
                _definedLabelWidth = value;
                _labelElement.Width = RibbonItem.LogicalToDeviceUnits(value);
                RefreshIfVisible();
            }
        }
    }

    /// <summary>
    /// Padding takes effect through ApplySizing, which uses it only while the label is visible.
    /// </summary>
    internal int LabelPaddingValue
    {
        get { return _margin; }
        set
        {
            if (_margin != value)
            {
                _margin = value;
                RefreshIfVisible();
            }
        }
    }

    /// <summary>
    /// Alignment is applied by ApplyStyleRecursive through a cloned BoxText style when RefreshStyle
    /// runs. Left alignment keeps the shared style.
    /// </summary>
    internal System.Windows.Forms.HorizontalAlignment TextAlignmentValue
    {
        get { return _alignment; }
        set
        {
            if (_alignment != value)
            {
                _alignment = value;
                RefreshStyle();
            }
        }
    }

    internal int EditorWidth
    {
        get { return _textElement.EditWidth; }
        set
        {
            if (_textElement.EditWidth != value)
            {
                _textElement.EditWidth = value;
                RefreshIfVisible();
            }
        }
    }

    // The time picker item's list settings (RibbonTimePicker ShowDropDown, ListWidth, ListHeight): this element is a
    // spin box without a time list, so the values are only kept for the item's copies.
    internal bool ShowDropDown { get; set; }

    internal int ListWidth { get; set; }

    internal int ListHeight { get; set; }

    /// <summary>
    /// Maps to the edit box hint text. It plays no part in the segment mask built by RebuildMask.
    /// </summary>
    internal string EditorMask
    {
        get { return _textElement.Hint; }
        set { _textElement.Hint = value; }
    }

    /// <summary>
    /// The active segment is left without committing, so digits typed but not committed are
    /// dropped. RebuildText then reloads the state from the new value and clears isEdited.
    /// </summary>
    internal DateTime DateValue
    {
        get { return _value; }
        set
        {
            this.DeselectMask(false);
            _valueIsNull = false;
            _value = value;
            RebuildText();
        }
    }

    /// <summary>
    /// While the text box has focus this reports the live edit state, so a box cleared by the user
    /// reads as empty before the edit is committed. Otherwise it reports the committed null flag.
    /// </summary>
    internal bool HasNoValue
    {
        get
        {
            if (!IsTextBoxFocused)
                return _valueIsNull;
            return _state.isEmpty;
        }
        set
        {
            this.DeselectMask(false);
            _valueIsNull = value;
            RebuildText();
        }
    }

    /// <summary>
    /// Same effect as setting DateValue and HasNoValue one after the other, but with a single
    /// rebuild of state and text.
    /// </summary>
    internal void SetValue(DateTime value, bool nullDateTimeSelected)
    {
        this.DeselectMask(false);
        _valueIsNull = nullDateTimeSelected;
        _value = value;
        RebuildText();
    }

    /// <summary>
    /// An empty format or "t" selects the culture's short time pattern, "T" the long one, and
    /// anything else is parsed as a custom pattern. While the item is initializing the mask is not
    /// rebuilt.
    /// </summary>
    internal string TimeFormatValue
    {
        get { return _customFormat; }
        set
        {
            _customFormat = value;
            if (!this.RibbonItem.Initializing)
                RebuildMask();
        }
    }

    internal int SpinDelay
    {
        get { return _upButton.Delay; }
        set
        {
            _upButton.Delay = value;
            _downButton.Delay = value;
        }
    }

    internal int SpinInterval
    {
        get { return _upButton.Interval; }
        set
        {
            _upButton.Interval = value;
            _downButton.Interval = value;
        }
    }

    /// <summary>
    /// Cloned culture format info held by the state. It supplies the separator, designators and
    /// patterns and is used when parsing typed text.
    /// </summary>
    internal DateTimeFormatInfo DateFormatInfo
    {
        get { return _state.FormatInfo; }
    }

    /// <summary>
    /// Raises SpinButtonClick with direction +1, and a handler can set Handled to stop the spin.
    /// Otherwise the value changes only when the text box can be focused, so a spin button click
    /// moves focus into the box.
    /// </summary>
    internal void SpinUp()
    {
        SpinButtonClickEventArgs spinEvent = new SpinButtonClickEventArgs(1);
        TimePicker.RaiseSpinButtonClick(spinEvent);
        if (!spinEvent.Handled && base.TryFocusTextBox(TextBox))
        {
            IncrementUpDown();
        }
    }

    /// <summary>
    /// Mirror of SpinUp with direction -1, ending in DecrementUpDown.
    /// </summary>
    internal void SpinDown()
    {
        SpinButtonClickEventArgs spinEvent = new SpinButtonClickEventArgs(-1);
        TimePicker.RaiseSpinButtonClick(spinEvent);
        if (!spinEvent.Handled && base.TryFocusTextBox(TextBox))
        {
            DecrementUpDown();
        }
    }

    /// <summary>
    /// Commits the active segment into the state. If the state then holds edits, RebuildText
    /// reloads state and text from the stored value, which clears isEdited, and true is returned.
    /// False means there was nothing edited.
    /// </summary>
    internal bool TryCommit()
    {
        bool result = false;
        this.DeselectMask(true);
        if (_state.isEdited)
        {
            RebuildText();
            result = true;
        }
        return result;
    }

    internal override Element SelfElement
    {
        get { return _textPanel; }
    }

    /// <summary>
    /// Only repaints the element, and only when refreshOwner is true.
    /// </summary>
    internal override void SetPressed(Boolean refreshOwner)
    {
        if (_textElement != null)
        {
            if (refreshOwner)
                this.Invalidate();
        }
    }

    /// <summary>
    /// When the label is hidden because of group sizing, its text (without accelerators) becomes
    /// the tooltip. HasGeneratedToolTip records that this code set the tooltip, so it is
    /// cleared again once the label shows. The left margin applies only while the label shows.
    /// </summary>
    internal override bool ApplySizing(GroupSizing sizing, XStyleSet styleSet)
    {
        // The label shows unless the sizing contains SmallToCG bits while SupportedSizing is zero.
        bool showLabel = (sizing & GroupSizing.SmallToCG) == 0 || this.SupportedSizing != 0;
        _labelElement.Visible = showLabel && this.Label.Length > 0;

        if (showLabel)
        {
            if (this.HasGeneratedToolTip)
            {
                this.ToolTip = string.Empty;
                this.HasGeneratedToolTip = false;
            }
        }
        else
        {
            // A tooltip the user set is kept. Only an empty tooltip, or one this code generated
            // earlier, is replaced by the label text.
            if (this.HasGeneratedToolTip || this.ToolTip.Length == 0)
            {
                this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Label);
                this.HasGeneratedToolTip = true;
            }
        }

        Style style = _textPanel.Style;

        // The left margin is set only while the label shows. It is written only when its left edge
        // differs, so repeated calls with the same sizing do not mark the panel dirty.
        Thickness newMargin = showLabel ? new Thickness(RibbonItem.LogicalToDeviceUnits(_margin), 0, 0, 0) : Thickness.Empty;

        if (style != null)
        {
            if (style.Margins.Left != newMargin.Left)
            {
                style.Margins = newMargin;
                _textPanel.SetDirty();
            }
        }
        return true;
    }

    private RowPanel ButtonImageCell
    {
        get { return _buttonImageCell; }
        set { _buttonImageCell = value; }
    }

    /// <summary>
    /// Fills one named dynamic style from the theme's colour set and returns false for names not
    /// listed. Text colours are first passed to RaiseUpdatingItemStyle so ribbon handlers can
    /// replace e.ForeColor or e.ForeColorEditor before it is applied.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle child, Element owner)
    {
        UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(this.RibbonItem as RibbonItem2)
        {
            IsEnabled = this.IsEnabled
        };

        RibbonThemeStyle gdsStyleSet = ((XStyleSet)child.Owner).RibbonStyle;
        StyleColorSet colors = gdsStyleSet.ColorSet;
        switch (child.Name)
        {
            case "ButtonImage":
            case "ButtonImageFlip":
            case "InnerButtonImage":
            case "InnerButtonImageFlip":
                child.ForeColor = colors[C1.Win.Ribbon.StyleColor.Text];
                return true;
            case "QatButtonImage":
            case "QatButtonImageFlip":
                // Below-ribbon QAT glyphs use the title text colour. Otherwise the translucent
                // glyph colour is used while in group state.
                if (this.IsBelowRibbonQat)
                {
                    child.ForeColor = colors[C1.Win.Ribbon.StyleColor.FormActiveTitleText];
                }
                else
                {
                    child.ForeColor = colors[this.IsInGroupState ? C1.Win.Ribbon.StyleColor.QatTranslucentGlyph : C1.Win.Ribbon.StyleColor.QatGlyph];
                }
                return true;
            case "OuterButtonImage":
            case "OuterButtonImageFlip":
                child.ForeColor = colors[C1.Win.Ribbon.StyleColor.StatusBarText];
                return true;
            case "OuterText":
            case "OuterTextWithHotKey":
                //build colours for text elements and images
                if (!IsEnabled)
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.StatusBarDisabledText];
                else
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.StatusBarText];

                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);

                //assign ForeColor
                child.ForeColor = e.ForeColor;
                return true;
            case "NormalText":
                //build colours for text elements and images
                if (!IsEnabled)
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.DisabledText];
                else
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.Text];

                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);

                //assign ForeColor
                child.ForeColor = e.ForeColor;
                return true;
            case "ConfigText":
                //build colours for text elements and images
                if (!IsEnabled)
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.ToolBarDisabledText];
                else
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.ToolBarText];

                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);

                //assign ForeColor
                child.ForeColor = e.ForeColor;
                return true;
            case "QatText":
                if (IsBelowRibbonQat)
                {
                    e.ForeColor = colors[IsEnabled ? C1.Win.Ribbon.StyleColor.Text : C1.Win.Ribbon.StyleColor.FormItemDisabledText];
                }
                else if (!IsEnabled)
                {
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.FormItemDisabledText];
                }
                else
                {
                    e.ForeColor = colors[C1.Win.Ribbon.StyleColor.FormItemText];
                }

                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);

                //assign ForeColor
                child.ForeColor = e.ForeColor;

                return true;
            case "UpDownOuterPanel":
                //define border and its colors
                child.Border = (Thickness)this.RibbonItem.LogicalToDeviceUnits(1);

                if (!IsEnabled)
                {
                    child.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxDisabledBorder);
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
                }
                else if (this.IsTextBoxFocused && (!HasImageCell || this.IsHot))
                {
                    // With the theme's BoxBoldBorder flag, a focused box gets a border of two
                    // logical units instead of one.
                    child.Border = (Thickness)this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder] ? 2 : 1);
                    child.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
                }
                else if (_textPanel.IsHot && !IsTextBoxFocused)
                {
                    child.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxHotBorder);
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
                }
                else
                {
                    child.BorderBrush = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxBorder);
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
                }
                return true;
            case "BoxText":
                // build colours for text elements and images
                if (!IsEnabled)
                {
                    e.ForeColorEditor = colors[C1.Win.Ribbon.StyleColor.BoxDisabledText];
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
                }
                else
                {
                    e.ForeColorEditor = colors[C1.Win.Ribbon.StyleColor.BoxText];
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
                }

                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);

                // assign ForeColor
                child.ForeColor = e.ForeColorEditor;
                return true;
            case "SpinPanel":
                // The spin panel is styled only while it is enabled and hot. With a bold focused
                // border it draws top, right and bottom edges in the focus colour and leaves the
                // left edge at zero.
                if (_spinPanel.IsEnabled && _spinPanel.IsHot)
                {
                    if (this.IsTextBoxFocused && !HasImageCell && gdsStyleSet.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
                    {
                        child.Border = RibbonItem.LogicalToDeviceUnits(0, 1, 1, 1);
                        child.BorderTop = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                        child.BorderRight = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                        child.BorderBottom = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                    }
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxHotBorder);
                }
                return true;
            case "SpinUpButton":
                if (!_upButton.IsEnabled)
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
                else if (_upButton.IsPressed)
                    child.BackBrushProvider = gdsStyleSet.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Pressed);
                else if (_upButton.IsHot)
                    child.BackBrushProvider = gdsStyleSet.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
                else
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);

                // Under the same focus and bold-border condition, the up button draws only its top
                // and right edges in the focus colour. The down button below draws right and
                // bottom.
                if (this.IsTextBoxFocused && !HasImageCell && gdsStyleSet.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
                {
                    child.Border = RibbonItem.LogicalToDeviceUnits(0,1,1,0);
                    child.BorderRight = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                    child.BorderTop = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                }

                return true;
            case "SpinDownButton":
                if (!_downButton.IsEnabled)
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
                else if (_downButton.IsPressed)
                    child.BackBrushProvider = gdsStyleSet.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Pressed);
                else if (_downButton.IsHot)
                    child.BackBrushProvider = gdsStyleSet.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
                else
                    child.BackBrushProvider = colors.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);

                if (this.IsTextBoxFocused && !HasImageCell && gdsStyleSet.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
                {
                    child.Border = RibbonItem.LogicalToDeviceUnits(0, 0, 1, 1);
                    child.BorderRight = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                    child.BorderBottom = colors.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
                }
                return true;
            case "SpinUpArrow":
                // Arrow colour is chosen in this order: disabled, pressed, hot, then normal. The
                // same rule applies to the down arrow.
                child.BackImage = gdsStyleSet.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.SmallArrowUp, colors[!_upButton.IsEnabled ? C1.Win.Ribbon.StyleColor.SpinArrowDisabled : (_upButton.IsPressed ? C1.Win.Ribbon.StyleColor.SpinArrowPressed : (_upButton.IsHot ? C1.Win.Ribbon.StyleColor.SpinArrowHot : C1.Win.Ribbon.StyleColor.SpinArrow))], false);
                return true;
            case "SpinDownArrow":
                child.BackImage = gdsStyleSet.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.SmallArrowDown, colors[!_downButton.IsEnabled ? C1.Win.Ribbon.StyleColor.SpinArrowDisabled : (_downButton.IsPressed ? C1.Win.Ribbon.StyleColor.SpinArrowPressed : (_downButton.IsHot ? C1.Win.Ribbon.StyleColor.SpinArrowHot : C1.Win.Ribbon.StyleColor.SpinArrow))], false);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Picks styles and heights for the current host, then splits the final height down through the
    /// nested panels to the two spin buttons. The host branches are tried in order and the first
    /// match wins.
    /// </summary>
    internal override void ApplyStyleRecursive(XStyleSet styleSet)
    {
        RibbonThemeStyle gdsStyleSet = styleSet.RibbonStyle;
        _textPanel.Height = -1;
        Style style1 = styleSet[XComboEditStyles.BoxText];
        // The shared BoxText style is cloned before its alignment is changed, so other users of
        // the style set keep theirs.
        if (_alignment == System.Windows.Forms.HorizontalAlignment.Center)
        {
            style1 = style1.Clone();
            style1.HorizontalAlignment = C1.Framework.Alignment.Center;
        }
        else if (_alignment == System.Windows.Forms.HorizontalAlignment.Right)
        {
            style1 = style1.Clone();
            style1.HorizontalAlignment = C1.Framework.Alignment.Far;
        }
        _textElement.Style = style1;
        _upButtonArrow.Style = styleSet[XComboEditStyles.SpinUpArrow];
        _upButtonArrow.Size = _upButtonArrow.Style.Inflate(gdsStyleSet.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.SmallArrowUp));
        _downButtonArrow.Style = styleSet[XComboEditStyles.SpinDownArrow];
        _downButtonArrow.Size = _downButtonArrow.Style.Inflate(gdsStyleSet.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.SmallArrowDown));
        int height = RibbonItem.LogicalToDeviceUnits(20);
        bool Inmorepane = IsInPanel;

        AutoWidth = true;

        // In a compact menu that is not suppressed, the element collapses to zero width and
        // returns before any height or inner style is set.
        if (ShowsCompactMenu && !IsSuppressed)
        {
            if (HasImageCell)
                RemoveRow();
            Width = 0;
            return;
        }

        if (IsInMenuOwner)
        {
            if (HasImageCell)
                RemoveRow();
            UpdateImages(gdsStyleSet, StyleImagePalette.FormItem);
            height = this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.QatItemHeight]);
            _labelElement.Style = styleSet[XQatStyles.QatText];
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.textHeight);
            iconElement.Style = styleSet[(IsBorderDrawn ? XQatStyles.BoxTextCaption : XQatStyles.BoxText)];
            ResetLayout();
        }
        else if (IsInStatusBar)
        {
            // This branch is the only one that wraps the icon in an image cell. Every other branch
            // removes the cell again.
            if (!HasImageCell)
                InitNewRow();
            UpdateImages(gdsStyleSet, StyleImagePalette.RibbonItem);
            _labelElement.Style = styleSet[XCommonStyles.NormalText];
            int width = RibbonItem.LogicalToDeviceUnits(16);
            height = this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.SmallItemHeight]);
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.textHeight);
            _buttonImageCell.Visible = true;
            _buttonImageCell.Style = styleSet[XMenuStyles.MenuImageCell];
            _buttonImageCell.Size = _buttonImageCell.Style.Inflate(width, width);
            iconElement.Style = styleSet[(IsBorderDrawn ? XCommonStyles.BoxTextButtonCaption : XCommonStyles.BoxText)];
            ResetLayout();
        }
        else if ((Inmorepane || IsInDropDownOwner) && !IsInPanelWrapper && ShowsCompactMenu)
        {
            if (HasImageCell)
                RemoveRow();
            UpdateImages(gdsStyleSet, StyleImagePalette.RibbonItem);
            _labelElement.Style = styleSet[XCommonStyles.NormalText];
            height = this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.MediumItemHeight]);
            // The branch condition already requires ShowsCompactMenu, so two simplified-edit
            // paddings are always taken off the medium item height here.
            if (ShowsCompactMenu)
                height -= 2 * this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.SimplifiedEditPadding]);
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.textHeight);
            iconElement.Style = styleSet[(IsBorderDrawn ? XCommonStyles.BoxTextButtonCaption : XCommonStyles.BoxText)];
            ApplyLargeIconSize();
        }
        else if (Inmorepane || IsInDropDownOwner)
        {
            if (HasImageCell)
                RemoveRow();
            if (IsInPanelWrapper)
            {
                UpdateImages(gdsStyleSet, StyleImagePalette.FormItem);
                _labelElement.Style = styleSet[XCommonStyles.ConfigText];
            }
            else
            {
                UpdateImages(gdsStyleSet, StyleImagePalette.RibbonItem);
                _labelElement.Style = styleSet[XCommonStyles.NormalText];
            }
            height = this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.SmallItemHeight]);
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.textHeight);
            iconElement.Style = styleSet[(IsBorderDrawn ? XCommonStyles.BoxTextButtonCaption : XCommonStyles.BoxText)];
            ResetLayout();
        }
        else if (IsInStatusBar)
        {
            if (HasImageCell)
                RemoveRow();
            UpdateImages(gdsStyleSet, StyleImagePalette.StatusBar);
            height = this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.StatusBarHeight]);
            StatusBarControl statusBar = RibbonItem.RibbonControl as StatusBarControl;
            if (statusBar != null && statusBar.KeyTipsVisible)
                _labelElement.Style = styleSet[XCommonStyles.OuterTextWithHotKey];
            else
                _labelElement.Style = styleSet[XCommonStyles.OuterText];
            _labelElement.Height = _labelElement.Style.InflateHeight(styleSet.textHeight);
            iconElement.Style = styleSet[(IsBorderDrawn ? XCommonStyles.OuterBoxTextCaption : XCommonStyles.OuterBoxText)];
            ResetLayout();
        }
        else if (this.IsHostedInQAT)
        {
            if (this.HasImageCell)
                RemoveRow();

            UpdateImages(gdsStyleSet, StyleImagePalette.FormItem);

            //Obtaining DPI scaling to QAT constants
            height = this.RibbonItem.LogicalToDeviceUnits(gdsStyleSet.ConstSet[StyleConst.QatItemHeight]);

            iconElement.Visible = false;
            _labelElement.Visible = false;

            if (this.HasGeneratedToolTip || this.ToolTip.Length == 0)
            {
                this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Label);
                this.HasGeneratedToolTip = true;
            }
        }

        this.Height = height;

        // In the status bar the element's own padding and margins are added on top of the item
        // height.
        if (IsInStatusBar)
        {
            Style = styleSet[XComboEditStyles.MorePaneComboBox];
            Height = Height + (Style.Padding.Height + Style.Margins.Height);
        }
        else
        {
            Style = styleSet[XComboEditStyles.ComboEdit];
        }

        Style style3 = styleSet[XComboEditStyles.UpDownOuterPanel];

        // Inside a panel the outer style is cloned, because ApplySizing at the end writes margins
        // into this element's copy.
        if (Inmorepane)
        {
            style3 = style3.Clone();
        }
        _textPanel.Style = style3;

        // The height is deflated through the outer, inner and spin panel styles, and one more
        // device pixel is taken off. The up button gets the larger half. For example, 17 gives the
        // down button 17 >> 1 = 8 and the up button 17 - 8 = 9.
        height = _textPanel.Style.DeflateHeight(height);
        _innerPanel.Style = styleSet[XComboEditStyles.UpDownTextPanel];
        height = _innerPanel.Style.DeflateHeight(height);
        _spinPanel.Height = height;
        _spinPanel.Style = styleSet[XComboEditStyles.SpinPanel];
        height = _spinPanel.Style.DeflateHeight(height) - RibbonItem.LogicalToDeviceUnits(1);
        _upButton.Width = -1;
        _upButton.Height = height - (height >> 1);
        _upButton.Style = styleSet[XComboEditStyles.SpinUpButton];
        _downButton.Width = -1;
        _downButton.Height = height >> 1;
        _downButton.Style = styleSet[XComboEditStyles.SpinDownButton];

        // Inside a panel, sizing is reapplied with the current group sizing so the label and
        // margin match the new styles.
        if (Inmorepane)
            ApplySizing(this.GroupSizingMode, styleSet);
    }

    public override Rectangle GetLabelRect(XView view)
    {
        // A hidden label has no rectangle. Callers get Rectangle.Empty rather than stale bounds.
        if (!_labelElement.Visible)
            return Rectangle.Empty;

        return view.GetBounds(_labelElement);
    }

    public override Rectangle GetTextRect(XView view)
    {
        return view.GetBounds(_textElement);
    }

    internal override void OnDragLeave()
    {
        // On drag leave an enabled box takes focus and selects all its text. SelectAllOnMouseUp is
        // cleared so a later mouse up does not redo the selection.
        if (this.IsEnabled)
        {
            if (!TextBox.Focused)
                TextBox.Focus();
            SelectAllOnMouseUp = false;
            TextBox.SelectAll();
        }
    }

    protected override void OnStateChanged(C1.Framework.Element.ElementFlags oldState)
    {
        base.OnStateChanged(oldState);
        // UpdateHotState runs only when the hot flag actually changed between the old and new
        // state.
        if (IsHot != ((oldState & C1.Framework.Element.ElementFlags.Hot) == C1.Framework.Element.ElementFlags.Hot))
        {
            UpdateHotState();
        }
    }

    public override bool IsInputKey(Keys keyData)
    {
        // When editable, the arrow keys, Delete, Home and End count as input keys, so they reach
        // HandleKeyDown and drive the segments.
        if (!IsReadOnly)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
        }

        if (this.IsTextBoxFocused)
        {
            // Enter and Escape are claimed only while the focused box holds uncommitted edits.
            if (_state.isEdited)
            {
                if (keyData == Keys.Enter || keyData == Keys.Escape)
                    return true;
            }
        }

        return base.IsInputKey(keyData);
    }

    /// <summary>
    /// IsUpdatingText stops UpdateMaskedText from calling BindElement during a format refresh. The
    /// caller's value is restored afterwards.
    /// </summary>
    internal override void ResetDragState()
    {
        bool origState = this.IsUpdatingText;
        this.IsUpdatingText = true;
        this.RebuildMask();
        this.IsUpdatingText = origState;
    }

    /// <summary>
    /// Called when the DPI changes, to readjust item-specific sizes.
    /// </summary>
    /// <param name="oldDpi">The DPI that the ribbon was currently using.</param>
    /// <param name="newDpi">The DPI that the ribbon is changing to.</param>
    protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
    {
        base.RescaleConstantsForDpi(oldDpi, newDpi);

        // A fixed label width is reapplied from the stored logical value at the new DPI. An
        // auto-width label reports -1 and is skipped.
        if (LabelWidthValue > -1)
            _labelElement.Width = RibbonItem.LogicalToDeviceUnits(_definedLabelWidth);
    }

    #region Private implementation

    /// <summary>
    /// Rebuilds the children so the icon sits inside a new image cell ahead of label and text
    /// panel. HasImageCell records that this layout is active.
    /// </summary>
    private void InitNewRow()
    {
        ButtonImageCell = new RowPanel();
        Children.Clear();
        Children.Add((Element)ButtonImageCell);
        Children.Add((Element)_labelElement);
        Children.Add((Element)_textPanel);
        ButtonImageCell.Children.Add((Element)iconElement);
        HasImageCell = true;
    }

    /// <summary>
    /// Restores the plain layout of icon, label and text panel, and drops the image cell. It copes
    /// with a cell that is already null.
    /// </summary>
    private void RemoveRow()
    {
        ButtonImageCell?.Children.Clear();
        ButtonImageCell = null;
        Children.Clear();
        Children.Add((Element)iconElement);
        Children.Add((Element)_labelElement);
        Children.Add((Element)_textPanel);
        HasImageCell = false;
    }

    private RibbonTimePicker TimePicker
    {
        get { return (RibbonTimePicker)this.RibbonItem; }
    }

    /// <summary>
    /// If the state is empty, ActivateMask fills in the current time and the increment is skipped.
    /// So from an empty box, the first Up shows the current time and the second Up raises the first
    /// focusable segment. Returns true only when a segment was actually incremented.
    /// </summary>
    private bool IncrementUpDown()
    {
        bool result = false;
        if (!IsReadOnly)
        {
            bool activated = ActivateMask();
            // With no active segment the first focusable one is entered. A format with no
            // focusable segment leaves _segment null and nothing changes.
            if (_segment == null)
                SelectFirstMask();
            if (!activated && _segment != null)
            {
                _segment.Increment();
                result = true;
            }
            UpdateMaskedText();
        }
        return result;
    }

    private bool DecrementUpDown()
    {
        bool result = false;
        if (!IsReadOnly)
        {
            bool activated = ActivateMask();
            if (_segment == null)
                SelectFirstMask();
            if (!activated && _segment != null)
            {
                _segment.Decrement();
                result = true;
            }
            UpdateMaskedText();
        }
        return result;
    }

    /// <summary>
    /// Turns the edit state into a value and pushes it to the picker, but only when the null flag
    /// or the value differs. ApplyValue and RaiseChangeCommitted run after the text is refreshed.
    /// </summary>
    private void EndEntry()
    {
        bool nullDateTimeSelected = _state.isEmpty;
        // ToDateTime builds the time on the date 1/1/1, or returns the minimum supported date when
        // the state is empty.
        DateTime formatDate = _state.ToDateTime();

        bool isChanged = false;

        if (_valueIsNull != nullDateTimeSelected || (!nullDateTimeSelected && _value != formatDate))
        {
            _valueIsNull = nullDateTimeSelected;
            _value = formatDate;
            isChanged = true;
        }

        // The edit is marked finished before the picker is told, so code reacting to the commit
        // sees no pending edit.
        _state.isEdited = false;

        UpdateMaskedText();

        if (isChanged)
        {
            TimePicker.ApplyValue(_valueIsNull, _value);
            TimePicker.RaiseChangeCommitted();
        }
    }

    /// <summary>
    /// Fills an empty, editable state with the current time and marks it edited. It returns true
    /// only in that case, which callers use to skip the spin or keystroke that woke the box.
    /// </summary>
    private bool ActivateMask()
    {
        bool result = false;
        if (_state.isEmpty && !IsReadOnly)
        {
            _state.SetTime(DateTime.Now);
            _state.isEmpty = false;
            _state.isEdited = true;
            result = true;
        }
        return result;
    }

    private void RebuildText()
    {
        // Reloads the state from the committed value and null flag, which drops uncommitted edits
        // and clears isEdited, then redraws the text.
        _state.SetValue(_value, _valueIsNull);
        UpdateMaskedText();
    }

    /// <summary>
    /// An empty state shows blank text and drops the segment selection. IsSettingText is raised while
    /// the text is assigned, so HandleTextChanged ignores this write, and its previous value is
    /// restored afterwards. The active part's range is selected only after AppendTo has set start
    /// and length.
    /// </summary>
    private void UpdateMaskedText()
    {
        string res;

        if (_state.isEmpty)
        {
            DeselectMask(false);
            res = string.Empty;
        }
        else
        {
            StringBuilder maskedText = new StringBuilder();
            // Each AppendTo records its segment's start and length within the new text. The
            // selection below and SelectMaskFromPosition rely on those offsets.
            for (int i = 0; i < _segments.Count; i++)
            {
                _segments[i].AppendTo(maskedText);
            }
            res = maskedText.ToString();
        }
        if (Text != res)
        {
            bool internalMode = this.IsSettingText;
            this.IsSettingText = true;
            TextBox.Text = res;
            this.IsSettingText = internalMode;
            // The picker is rebound only when the text actually changed and no format refresh is
            // running.
            if (!this.IsUpdatingText)
            {
                TimePicker.BindElement(this);
            }
        }
        // The active segment's range is reselected after every redraw, so the user always sees
        // which part arrows and digits act on.
        if (_segment != null)
        {
            TextBox.Select(_segment.start, _segment.length);
        }
        else
        {
            TextBox.Select(0, 0);
        }
    }

    /// <summary>
    /// Parses the effective format left to right, consuming one token per loop pass. For "h:mm tt"
    /// that gives an hour segment without padding, a separator, a padded minute segment, a literal
    /// " " and a full AM/PM designator. The selection is reset and the text redrawn at the end.
    /// </summary>
    private void RebuildMask()
    {
        // The event is raised before _customFormat is read.
        TimePicker.RaisePrepareTimeFormat();
        string format = _customFormat;

        if (format.Length == 0 || format == "t")
            format = _state.FormatInfo.ShortTimePattern;
        else if (format == "T")
            format = _state.FormatInfo.LongTimePattern;

        _segments.Clear();
        StringBuilder format2 = new StringBuilder(format);
        StringBuilder literalText = new StringBuilder(30);
        SegmentBase maskPart;
        int fpos = format2.Length;
        while (fpos > 0)
        {
            // A "%" followed by t or T is removed, so "%t" parses as a single-letter designator
            // token.
            if (format2[0] == '%' && fpos > 1)
            {
                if (format2[1] == 't' || format2[1] == 'T')
                {
                    format2.Remove(0, 1);
                    fpos--;
                }
            }

            // A run of the same letter forms one token. For h, H, m and s a run longer than one
            // means zero padding; for t, a single letter means a one-letter designator.
            int tokenLength = 1;
            switch (format2[0])
            {
                case 'h':
                    while (tokenLength < fpos)
                    {
                        if (format2[tokenLength] == 'h')
                            tokenLength++;
                        else
                            break;
                    }
                    maskPart = new HourSegment(false, (tokenLength > 1));
                    break;
                case 'H':
                    while (tokenLength < fpos)
                    {
                        if (format2[tokenLength] == 'H')
                            tokenLength++;
                        else
                            break;
                    }
                    maskPart = new HourSegment(true, (tokenLength > 1));
                    break;
                case 'm':
                    while (tokenLength < fpos)
                    {
                        if (format2[tokenLength] == 'm')
                            tokenLength++;
                        else
                            break;
                    }
                    maskPart = new MinuteSegment((tokenLength > 1));
                    break;
                case 's':
                    while (tokenLength < fpos)
                    {
                        if (format2[tokenLength] == 's')
                            tokenLength++;
                        else
                            break;
                    }
                    maskPart = new SecondSegment((tokenLength > 1));
                    break;
                case 't':
                    while (tokenLength < fpos)
                    {
                        if (format2[tokenLength] == 't')
                            tokenLength++;
                        else
                            break;
                    }
                    maskPart = new AmPmSegment(tokenLength == 1);
                    break;
                case ':':
                    maskPart = new TimeSeparatorSegment();
                    break;
                // Everything else becomes one literal segment that runs until the next token
                // character. A backslash takes the next character as is, and quoted text is copied
                // without its quotes. For example "'h'" yields the literal "h" over three format
                // characters, and an unclosed quote takes the rest of the format.
                default:
                    literalText.Length = 0;
                    tokenLength = 0;
                    while (tokenLength < fpos)
                    {
                        char ch = format2[tokenLength];
                        if (tokenLength > 0 && (ch == 'h' || ch == 'H' || ch == 'm' || ch == 's' || ch == 't' || ch == ':' || ch == '%'))
                            break;
                        tokenLength++;
                        if (ch == '\\' && tokenLength < fpos)
                        {
                            literalText.Append(format2[tokenLength]);
                            tokenLength++;
                        }
                        else if (ch == '\"')
                        {
                            for (; tokenLength < fpos; tokenLength++)
                            {
                                if (format2[tokenLength] == '\"')
                                    break;
                                literalText.Append(format2[tokenLength]);
                            }
                            if (tokenLength < fpos)
                                tokenLength++;
                        }
                        else if (ch == '\'')
                        {
                            for (; tokenLength < fpos; tokenLength++)
                            {
                                if (format2[tokenLength] == '\'')
                                    break;
                                literalText.Append(format2[tokenLength]);
                            }
                            if (tokenLength < fpos)
                                tokenLength++;
                        }
                        else
                        {
                            literalText.Append(ch);
                        }
                    }
                    maskPart = new LiteralSegment(literalText.ToString());
                    break;
            }

            // Every segment reads and writes the same shared state object.
            maskPart.state = _state;
            _segments.Add(maskPart);
            format2.Remove(0, tokenLength);
            fpos -= tokenLength;
        }

        // The old segment objects are gone, so any selection that pointed into them is cleared.
        _segmentIndex = -1;
        _segment = null;
        UpdateMaskedText();
    }

    private void DeselectMask(bool commit)
    {
        // Leaving a segment with commit true writes its pending digits into the shared state. With
        // false they are discarded.
        if (_segment != null)
        {
            _segment.Leave(commit);
            _segment = null;
        }
    }

    /// <summary>
    /// Enters the first focusable segment. If none exists, _segment and _segmentIndex end as null
    /// and -1.
    /// </summary>
    private void SelectFirstMask()
    {
        for (int i = 0; i < _segments.Count; ++i)
        {
            _segment = _segments[i];
            if (_segment.IsFocusable)
            {
                _segmentIndex = i;
                _segment.Enter();
                return;
            }
        }
        _segmentIndex = -1;
        _segment = null;
    }

    /// <summary>
    /// Same as SelectFirstMask but scans from the end.
    /// </summary>
    private void SelectLastMask()
    {
        for (int i = _segments.Count - 1; i >= 0; --i)
        {
            _segment = _segments[i];
            if (_segment.IsFocusable)
            {
                _segmentIndex = i;
                _segment.Enter();
                return;
            }
        }
        _segmentIndex = -1;
        _segment = null;
    }

    /// <summary>
    /// Moves to the next focusable segment after committing the current one. Past the last one it
    /// wraps to the first when allowWrap is set; otherwise it re-enters the last. With no active
    /// segment it simply enters the first.
    /// </summary>
    private void SelectNextMask(bool allowWrap)
    {
        if (_segment == null)
        {
            SelectFirstMask();
            return;
        }
        for (int i = _segmentIndex + 1; i < _segments.Count; i++)
        {
            if (_segments[i].IsFocusable)
            {
                DeselectMask(true);
                _segment = _segments[i];
                _segmentIndex = i;
                _segment.Enter();
                return;
            }
        }
        DeselectMask(true);
        if (allowWrap)
            SelectFirstMask();
        else
            SelectLastMask();
    }

    /// <summary>
    /// Mirror of SelectNextMask. Before the first segment it wraps to the last, or re-enters the
    /// first when wrapping is off.
    /// </summary>
    private void SelectPreviousMask(bool allowWrap)
    {
        if (_segment == null)
        {
            SelectLastMask();
            return;
        }

        for (int i = _segmentIndex - 1; i >= 0; i--)
        {
            if (_segments[i].IsFocusable)
            {
                DeselectMask(true);
                _segment = _segments[i];
                _segmentIndex = i;
                _segment.Enter();
                return;
            }
        }
        DeselectMask(true);
        if (allowWrap)
            SelectLastMask();
        else
            SelectFirstMask();
    }

    /// <summary>
    /// Finds the first focusable segment whose end offset is at or past the caret. With "9:05 AM",
    /// position 1 picks the hour (end 1) and position 3 picks the minute (end 4). Clicking inside
    /// the active segment keeps it without a commit.
    /// </summary>
    private void SelectMaskFromPosition(int pos)
    {
        int cumulativeLength = 0;
        for (int i = 0; i < _segments.Count; i++)
        {
            SegmentBase part = _segments[i];
            cumulativeLength += part.length;
            if (pos <= cumulativeLength && part.IsFocusable)
            {
                if (part == _segment)
                    break;
                DeselectMask(true);
                _segment = part;
                _segmentIndex = i;
                _segment.Enter();
                break;
            }
        }
        UpdateMaskedText();
    }

    private void HandleUpClick(object sender, EventArgs e)
    {
        SpinUp();
    }

    private void HandleDownClick(object sender, EventArgs e)
    {
        SpinDown();
    }

    /// <summary>
    /// Reacts only to text changes this class did not write itself. Examples are a paste, or text
    /// set while the box is unfocused; unfocused changes go straight to the picker. In a focused
    /// box an empty or parseable text updates the edit state, and unparseable text is overwritten
    /// by redrawing the mask.
    /// </summary>
    private void HandleTextChanged(object sender, EventArgs e)
    {
        if (!IsSettingText)
        {
            DateTime parsed;
            string text = TextBox.Text;
            if (text.Length == 0)
            {
                if (!IsTextBoxFocused)
                {
                    TimePicker.ValueIsNull = true;
                    return;
                }
                DeselectMask(false);
                _state.isEmpty = true;
                _state.isEdited = true;
                if (!IsUpdatingText)
                {
                    TimePicker.BindElement(this);
                    return;
                }
            }
            else
            {
                // NoCurrentDateDefault keeps today's date from being added when the text holds
                // only a time. An unfocused box forwards only the parsed time of day.
                if (DateTime.TryParse(text, DateFormatInfo, DateTimeStyles.NoCurrentDateDefault, out parsed))
                {
                    if (!IsTextBoxFocused)
                    {
                        TimePicker.Value = parsed.TimeOfDay;
                        return;
                    }
                    DeselectMask(false);
                    _state.SetValue(parsed, false);
                    _state.isEdited = true;
                    if (!IsUpdatingText)
                        TimePicker.BindElement(this);
                    TextBox.SelectAll();
                    return;
                }
                UpdateMaskedText();
            }
        }
    }

    private void HandleKeyDown(object sender, KeyEventArgs e)
    {
        TimePicker.RaiseKeyDown(e);
        if (!e.Handled)
        {
            Keys data = e.KeyData;
            switch (data)
            {
                // Ctrl+A commits the active segment and then selects the whole text.
                case Keys.A | Keys.Control:
                    DeselectMask(true);
                    TextBox.SelectAll();
                    e.Handled = true;
                    break;
                case Keys.Up:
                    IncrementUpDown();
                    e.Handled = true;
                    break;
                case Keys.Down:
                    DecrementUpDown();
                    e.Handled = true;
                    break;
                // Left and Right cycle through the focusable segments and wrap at either end.
                case Keys.Left:
                    if (!IsReadOnly)
                    {
                        SelectPreviousMask(true);
                        UpdateMaskedText();
                        e.Handled = true;
                    }
                    break;
                case Keys.Right:
                    if (!IsReadOnly)
                    {
                        SelectNextMask(true);
                        UpdateMaskedText();
                        e.Handled = true;
                    }
                    break;
                case Keys.Delete:
                    // Delete only clears the value when the whole text is selected from the start.
                    // The key is always marked handled, so a partial delete cannot break the mask
                    // text.
                    if (!IsReadOnly && TextBox.SelectionStart == 0)
                    {
                        int len = TextBox.Text.Length;
                        if (len > 0 && TextBox.SelectionLength == len)
                        {
                            DeselectMask(false);
                            // Deleting all the text sets a null value.
                            _state.isEmpty = true;
                            _state.isEdited = true;
                            UpdateMaskedText();
                        }
                    }

                    e.Handled = true;
                    break;
                // End and Home wake an empty box with the current time and then select the last or
                // first focusable segment.
                case Keys.End:
                    if (!IsReadOnly)
                    {
                        DeselectMask(true);
                        ActivateMask();
                        SelectLastMask();
                        UpdateMaskedText();
                        e.Handled = true;
                    }
                    break;
                case Keys.Home:
                    if (!IsReadOnly)
                    {
                        DeselectMask(true);
                        ActivateMask();
                        SelectFirstMask();
                        UpdateMaskedText();
                        e.Handled = true;
                    }
                    break;
                case Keys.Return:
                    // Enter commits the active segment and runs TryCommit, then moves focus to the
                    // parent control.
                    DeselectMask(true);
                    TryCommit();
                    if (_state.isEdited)
                    {
                        EndEntry();
                    }

                    base.FocusParentControl(TextBox);
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    // Escape drops the active segment's digits and, if edits are pending, reloads
                    // state and text from the stored value before focus moves to the parent
                    // control.
                    DeselectMask(false);
                    if (_state.isEdited)
                    {
                        RebuildText();
                        TimePicker.IsAvailable();
                    }
                    base.FocusParentControl(TextBox);
                    TryCommit();
                    e.Handled = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Feeds typed characters to the active segment. The segment's result decides whether to stay,
    /// move to the next segment, or let the character through.
    /// </summary>
    private void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
        TimePicker.RaiseKeyPress(e);
        if (!e.Handled)
        {
            int chr = e.KeyChar;
            switch (chr)
            {
                // Codes 1, 13 and 27 are swallowed here, because KeyDown already handles Ctrl+A,
                // Enter and Escape.
                case 1:
                case 13:
                case 27:
                    e.Handled = true;
                    return;
            }
            if (chr != 3 && !IsReadOnly)
            {
                // An empty box is woken only by a printable character. Control characters in an
                // empty box pass through untouched.
                if (!_state.isEmpty || !char.IsControl(e.KeyChar))
                {
                    ActivateMask();
                    if (_segment == null)
                        SelectFirstMask();
                    if (_segment != null)
                    {
                        // Vertical means the key was used and the segment stays active. Horizontal
                        // means it was used and the next segment is selected without wrapping.
                        // None means it was not used.
                        GripStyle state = _segment.HandleKey(e);
                        if (state == GripStyle.Vertical)
                        {
                            _state.isEdited = true;
                            e.Handled = true;
                        }
                        else if (state == GripStyle.Horizontal)
                        {
                            _state.isEdited = true;
                            SelectNextMask(false);
                            e.Handled = true;
                        }
                        else
                        {
                            if (char.IsControl(e.KeyChar))
                            {
                                // Code 8 is backspace. An unused backspace is still swallowed so
                                // the TextBox cannot delete mask characters.
                                if (chr == 8)
                                    e.Handled = true;
                                return;
                            }
                            else if (_segmentIndex + 1 < _segments.Count)
                            {
                                // A character the segment rejects can still move on when the next
                                // segment starts with it. For example, typing the time separator
                                // after the hour jumps to the minutes.
                                if (_segments[_segmentIndex + 1].MatchesChar(e.KeyChar))
                                {
                                    SelectNextMask(false);
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                    UpdateMaskedText();
                }
            }
        }
    }

    private void HandleKeyUp(object sender, KeyEventArgs e)
    {
        TimePicker.RaiseKeyUp(e);
    }

    /// <summary>
    /// IsEnteringFocus prevents re-entry while focus is being set up. When focus comes from the
    /// keyboard, all text is selected. When it comes from a left click, SelectAllOnMouseUp lets MouseUp
    /// do the selecting instead.
    /// </summary>
    private void HandleGotFocus(object sender, EventArgs e)
    {
        if (this.IsEnteringFocus || TextBox.Parent == null)
            return;
        this.IsEnteringFocus = true;
        IsTextBoxFocused = true;
        this.SetPressed(true);
        TimePicker.RaiseMouseEnter();
        if (IsFocusSyncing)
        {
            SelectAllOnMouseUp = false;
        }
        else if (!DisplayHelpers.IsLeftMouseOver(TextBox))
        {
            TextBox.SelectAll();
        }
        else
        {
            SelectAllOnMouseUp = true;
        }
        this.IsEnteringFocus = false;
    }

    /// <summary>
    /// Commits the active segment, and if the state holds edits, EndEntry pushes them to the
    /// picker. The selection is cleared, and the focus flag and MouseLeave are handled once only.
    /// </summary>
    private void HandleLostFocus(object sender, EventArgs e)
    {
        DeselectMask(true);
        if (_state.isEdited)
            EndEntry();
        TextBox.Select(0, 0);
        if (IsTextBoxFocused)
        {
            IsTextBoxFocused = false;
            this.SetPressed(true);
            TimePicker.RaiseMouseLeave();
        }
    }

    private void HandleMouseDown(object sender, MouseEventArgs e)
    {
        // Each new press starts without a pending select-all.
        _internalSelActive = false;
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            _mouseBtn1 = true;
            if (!this.SelectAllOnMouseUp)
            {
                // A double click commits the active segment, wakes an empty box and selects all.
                // _internalSelActive makes the matching mouse up keep that selection.
                if (e.Clicks > 1)
                {
                    DeselectMask(true);
                    if (ActivateMask())
                        UpdateMaskedText();
                    TextBox.SelectAll();
                    _internalSelActive = true;
                    return;
                }
                // A single click in a non-empty box picks the segment under SelectionStart.
                if (!_state.isEmpty)
                    SelectMaskFromPosition(TextBox.SelectionStart);
            }
        }
    }

    private void HandleMouseUp(object sender, MouseEventArgs e)
    {
        if (_mouseBtn1 && e.Button == System.Windows.Forms.MouseButtons.Left)
        {
            _mouseBtn1 = false;
            // After a focus click or a double click, the whole text is selected on release.
            // Otherwise the active segment's range is reselected, replacing any selection made by
            // dragging.
            if (this.SelectAllOnMouseUp || _internalSelActive)
            {
                TextBox.SelectAll();
                _internalSelActive = false;
            }
            else if (!_state.isEmpty)
                UpdateMaskedText();
        }
        this.SelectAllOnMouseUp = false;
    }

    /// <summary>
    /// When the TextBox moves to another parent, its non-empty tooltip is taken off the old view
    /// and registered on the current host view.
    /// </summary>
    private void HandleParentChanged(object sender, EventArgs e)
    {
        if (this.ToolTip.Length == 0)
            return;
        if (_toolTipView != null)
        {
            if (_toolTipView.ShowToolTips)
                _toolTipView.EffectiveTooltip.SetToolTipInt(this.TextBox, null);
            _toolTipView = null;
        }
        XView view = this.HostControl as XView;
        if (view != null && view.ShowToolTips)
        {
            view.EffectiveTooltip.SetToolTipInt(this.TextBox, this.ToolTip);
            _toolTipView = view;
        }
    }
    #endregion

    /// <summary>
    /// Edit state shared by all segments of one element. The hour, minute and second fields hold
    /// the working time, and dateTime holds the last value they were set from.
    /// </summary>
    private class DateTimeState
    {
        private TextInfo _textInfo;
        private DateTimeFormatInfo _formatInfo;
        internal DateTime dateTime;
        internal int hour;
        internal int minute;
        internal int second;
        /// <summary>
        /// isEmpty marks a blank box. isEdited marks state changes not yet matched against the
        /// committed value.
        /// </summary>
        internal bool isEmpty;
        internal bool isEdited;

        internal DateTimeState()
        {
            SetCulture(CultureInfo.CurrentCulture);
            SetValue(DisplayHelpers.GetMinSupportedDate(), true);
        }

        internal TextInfo TextInfo
        {
            get { return _textInfo; }
        }

        internal DateTimeFormatInfo FormatInfo
        {
            get { return _formatInfo; }
        }

        internal void SetCulture(CultureInfo culture)
        {
            _textInfo = culture.TextInfo;
            // The culture's format info is cloned, so this state gets its own copy to read
            // patterns, separator and designators from.
            _formatInfo = (DateTimeFormatInfo)culture.DateTimeFormat.Clone();
        }

        internal void SetValue(DateTime dt, bool empty)
        {
            // Loading a value replaces all fields and clears isEdited. SetTime alone leaves both
            // flags as they are.
            SetTime(dt);
            isEmpty = empty;
            isEdited = false;
        }

        internal void SetTime(DateTime dt)
        {
            hour = dt.Hour;
            minute = dt.Minute;
            second = dt.Second;
            dateTime = dt;
        }

        /// <summary>
        /// Builds the time on the date 1/1/1 from the fields. The constructor throws
        /// ArgumentOutOfRangeException if a field is out of range, and SegmentBase.Commit catches
        /// that.
        /// </summary>
        internal DateTime ToDateTime()
        {
            if (!isEmpty)
                return new DateTime(1, 1, 1, hour, minute, second, 0);
            else
                return DisplayHelpers.GetMinSupportedDate();
        }

        /// <summary>
        /// Case-insensitive match through the culture's TextInfo, so typing "p" matches a "PM"
        /// designator.
        /// </summary>
        internal bool CharsEqual(char ch1, char ch2)
        {
            return ch1 == ch2 || (TextInfo.ToUpper(ch1) == TextInfo.ToUpper(ch2));
        }
    }

    /// <summary>
    /// One part of the displayed time. AppendTo writes its text and offsets, Enter and Leave
    /// bracket its time as the active segment, and HandleKey, Increment and Decrement change its
    /// own copy of the value until Commit writes it into the shared state.
    /// </summary>
    private abstract class SegmentBase
    {
        internal DateTimeState state;
        /// <summary>
        /// Offset and length of this segment's text in the last string built by UpdateMaskedText.
        /// </summary>
        internal int start;
        internal int length;
        /// <summary>
        /// All boolean properties below share one BitVector32, each using its own bit mask.
        /// </summary>
        private BitVector32 _flags;
        private const int focusableFlag = 0x0001;
        private const int valueSetFlag = 0x0002;
        private const int modifiedFlag = 0x0004;
        private const int carryPendingFlag = 0x0008;
        private const int twelveHourFlag = 0x0010;
        private const int zeroPaddedFlag = 0x0020;
        private const int pmFlag = 0x0040;
        private const int singleLetterFlag = 0x0080;

        internal abstract void AppendTo(StringBuilder b);

        internal bool IsFocusable
        {
            get { return _flags[focusableFlag]; }
            set { _flags[focusableFlag] = value; }
        }

        internal bool IsValueSet
        {
            get { return _flags[valueSetFlag]; }
            set { _flags[valueSetFlag] = value; }
        }

        internal bool IsModified
        {
            get { return _flags[modifiedFlag]; }
            set { _flags[modifiedFlag] = value; }
        }

        internal bool IsCarryPending
        {
            get { return _flags[carryPendingFlag]; }
            set { _flags[carryPendingFlag] = value; }
        }

        internal bool IsTwelveHour
        {
            get { return _flags[twelveHourFlag]; }
            set { _flags[twelveHourFlag] = value; }
        }

        internal bool IsZeroPadded
        {
            get { return _flags[zeroPaddedFlag]; }
            set { _flags[zeroPaddedFlag] = value; }
        }

        internal bool IsPm
        {
            get { return _flags[pmFlag]; }
            set { _flags[pmFlag] = value; }
        }

        internal bool IsSingleLetter
        {
            get { return _flags[singleLetterFlag]; }
            set { _flags[singleLetterFlag] = value; }
        }

        internal virtual void Enter()
        {
            // Entering marks the segment's own value as set, so AppendTo stops reloading it from
            // the shared state while the segment is active.
            IsValueSet = true;
            IsModified = false;
            IsCarryPending = false;
        }

        /// <summary>
        /// Leaving optionally commits. It always clears the per-entry flags, so the next AppendTo
        /// reloads from the shared state.
        /// </summary>
        internal void Leave(bool commit)
        {
            if (commit)
            {
                Commit(true);
            }
            IsValueSet = false;
            IsModified = false;
            IsCarryPending = false;
        }

        /// <summary>
        /// Normalises the shared fields through ToDateTime. If they do not form a valid time, the
        /// last dateTime is kept and the fields are reset to it. Subclasses write their value into
        /// the state first, then call this, then read the result back.
        /// </summary>
        internal virtual void Commit(bool reset)
        {
            if (reset)
            {
                IsModified = false;
            }
            DateTime date;
            try
            {
                date = state.ToDateTime();
            }
            catch (System.ArgumentOutOfRangeException)
            {
                date = state.dateTime;
            }
            state.SetTime(date);
            IsCarryPending = false;
        }

        internal virtual void Increment()
        {
        }
        internal virtual void Decrement()
        {
        }

        /// <summary>
        /// The base segment ignores keys and returns None. Literal and separator segments keep this
        /// and are never focusable.
        /// </summary>
        internal virtual GripStyle HandleKey(KeyPressEventArgs e)
        {
            return GripStyle.None;
        }

        internal virtual bool MatchesChar(char c)
        {
            return false;
        }
    }

    /// <summary>
    /// Fixed text from the format, such as spaces or quoted characters. It is not focusable.
    /// </summary>
    private class LiteralSegment : SegmentBase
    {
        private string _literalText;

        internal LiteralSegment(string literal)
        {
            _literalText = literal;
        }
        internal override void AppendTo(StringBuilder b)
        {
            start = b.Length;
            b.Append(_literalText);
            length = b.Length - start;
        }
        /// <summary>
        /// Matches the first character, or the first non-blank character when the literal starts
        /// with whitespace. A literal " - " therefore matches "-", and a literal made only of
        /// spaces matches nothing.
        /// </summary>
        internal override bool MatchesChar(char chr)
        {
            if (string.IsNullOrEmpty(_literalText))
                return false;
            if (state.CharsEqual(chr, _literalText[0]))
                return true;
            if (char.IsWhiteSpace(_literalText, 0))
            {
                int j = 1;
                int length = _literalText.Length;

                for (; j < length && char.IsWhiteSpace(_literalText, j); j++)
                {
                }
                if (j < length && state.CharsEqual(chr, _literalText[j]))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Shows the culture's time separator for each ':' in the format, not a literal colon.
    /// </summary>
    private class TimeSeparatorSegment : SegmentBase
    {
        internal override void AppendTo(StringBuilder b)
        {
            start = b.Length;
            b.Append(state.FormatInfo.TimeSeparator);
            length = b.Length - start;
        }

        internal override bool MatchesChar(char chr)
        {
            string timeSeparator = state.FormatInfo.TimeSeparator;
            return (!string.IsNullOrEmpty(timeSeparator) && state.CharsEqual(chr, timeSeparator[0]));
        }
    }

    /// <summary>
    /// Hour segment. _oldValue is the working hour from 0 to 23, and _mask is the number shown.
    /// </summary>
    private class HourSegment : SegmentBase
    {
        private int _oldValue;
        private int _mask;

        internal HourSegment(bool hours24, bool leadingZero)
        {
            // The constructor stores its first argument, which is true for 'H' tokens, in
            // IsTwelveHour. While that flag is set the hour is shown unchanged (0 to 23); while it
            // is clear SetMask converts to a 1 to 12 display.
            this.IsTwelveHour = hours24;
            this.IsZeroPadded = leadingZero;
            IsFocusable = true;
        }

        /// <summary>
        /// Without IsTwelveHour, 0 shows as 12 AM, 13 as 1 with IsPm set, and 12 as 12 with IsPm
        /// set. With it, the working hour is shown as is.
        /// </summary>
        private void SetMask()
        {
            if (IsTwelveHour)
            {
                _mask = _oldValue;
                return;
            }
            if (_oldValue < 12)
            {
                IsPm = false;
                _mask = _oldValue;
            }
            else
            {
                IsPm = true;
                _mask = _oldValue - 12;
            }
            if (_mask == 0)
                _mask = 12;
        }

        internal override void AppendTo(StringBuilder b)
        {
            start = b.Length;

            if (!IsValueSet)
            {
                _oldValue = state.hour;
                SetMask();
            }

            // While digits are being typed no leading zero is added, so a typed "1" shows as "1",
            // not "01".
            if (!IsModified && IsZeroPadded && _mask < 10)
               b.Append('0');

            b.Append(_mask);
            length = b.Length - start;
        }

        internal override void Enter()
        {
            base.Enter();
            _oldValue = state.hour;
            SetMask();
        }

        /// <summary>
        /// Only a modified hour is written to the state and normalised, then read back and
        /// redisplayed.
        /// </summary>
        internal override void Commit(bool reset)
        {
            if (IsModified)
            {
                state.hour = _oldValue;
                base.Commit(reset);
                _oldValue = state.hour;
                SetMask();
            }
        }

        /// <summary>
        /// Wraps 23 to 0. Decrement wraps 0 to 23. Both commit at once, so each spin is applied
        /// immediately.
        /// </summary>
        internal override void Increment()
        {
            if (_oldValue < 23)
                _oldValue++;
            else
                _oldValue = 0;
            IsModified = true;
            state.isEdited = true;
            Commit(true);
        }

        internal override void Decrement()
        {
            if (_oldValue > 0)
                _oldValue--;
            else
                _oldValue = 23;

            IsModified = true;
            state.isEdited = true;

            Commit(true);
        }

        /// <summary>
        /// Digits build the hour from at most two keystrokes. With a 12-hour display and a
        /// committed hour of 15, typing "1" gives 1, stays, and becomes 13 because PM is kept.
        /// Typing "1" again turns 1*10+1 = 11 into 23 and advances. A first digit above 2, or any
        /// digit after a leading 0, advances at once.
        /// </summary>
        internal override GripStyle HandleKey(KeyPressEventArgs e)
        {
            GripStyle status = GripStyle.Vertical;
            bool adjustPm = false;
            bool setValue = true;

            if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                int value = e.KeyChar - '0';

                // In 12-hour display an afternoon hour is turned back into 1 to 11 before the
                // typed digit is appended.
                if (!IsTwelveHour && _oldValue > 12)
                    _oldValue -= 12;

                int newValue = _oldValue * 10 + value;
                bool zeroFlag = IsCarryPending;

                if (IsModified && newValue < 24)
                   _oldValue = newValue;
                else
                {
                    _oldValue = value;
                    // A leading zero sets IsCarryPending, so the next digit completes the entry
                    // and advances.
                    if (value == 0)
                    {
                        zeroFlag = false;
                        IsCarryPending = true;
                    }
                }
                IsModified = true;

                if (zeroFlag || _oldValue > 2)
                {
                    IsCarryPending = false;
                    status = GripStyle.Horizontal;
                }
                adjustPm = true;
            }
            else if (e.KeyChar == '\b' && IsModified)
            {
                IsCarryPending = false;

                // Backspace works on the shown number. A two-digit value loses its last digit, and
                // a single digit restores the committed hour and clears IsModified.
                if (!IsTwelveHour)
                    _oldValue = _mask;

                if (_oldValue > 10)
                {
                    _oldValue = _oldValue / 10;
                    adjustPm = true;
                }
                else
                {
                    IsModified = false;
                    _oldValue = state.hour;
                }
            }
            else
            {
                setValue = false;
                status = GripStyle.None;
            }

            // While the display is in PM, a typed morning hour is moved into the afternoon, so
            // typing keeps the AM/PM half unchanged.
            if (adjustPm && !IsTwelveHour && IsPm && _oldValue < 12)
                _oldValue += 12;
            if (setValue)
                SetMask();
            return status;
        }
    }

    /// <summary>
    /// Minute segment, 0 to 59, with the same typing rules as the hour segment but without AM/PM
    /// handling.
    /// </summary>
    private class MinuteSegment : SegmentBase
    {
        private int _oldValue;
        internal MinuteSegment(bool leadingZero)
        {
            this.IsZeroPadded = leadingZero;
            IsFocusable = true;
        }

        internal override void AppendTo(StringBuilder b)
        {
            start = b.Length;
            if (!IsValueSet)
                _oldValue = state.minute;

            if (!IsModified && IsZeroPadded && _oldValue < 10)
                b.Append('0');

            b.Append(_oldValue);
            length = b.Length - start;
        }

        internal override void Enter()
        {
            base.Enter();
            _oldValue = state.minute;
        }

        internal override void Commit(bool reset)
        {
            if (IsModified)
            {
                state.minute = _oldValue;
                base.Commit(reset);
                _oldValue = state.minute;
            }
        }

        internal override void Increment()
        {
            if (_oldValue < 59)
                _oldValue++;
            else
                _oldValue = 0;

            IsModified = true;
            state.isEdited = true;

            Commit(true);
        }

        internal override void Decrement()
        {
            if (_oldValue > 0)
                _oldValue--;
            else
                _oldValue = 59;

            IsModified = true;
            state.isEdited = true;

            Commit(true);
        }

        /// <summary>
        /// For example, "7" gives 7 and advances because no two-digit minute starts above 5. "3"
        /// then "5" gives 35 and advances. "0" then "4" gives 4 and advances through the carry
        /// flag.
        /// </summary>
        internal override GripStyle HandleKey(KeyPressEventArgs e)
        {
            GripStyle status = GripStyle.Vertical;

            if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                int value = e.KeyChar - '0';
                int newValue = _oldValue * 10 + value;
                bool zeroFlag = IsCarryPending;

                if (IsModified && newValue < 60)
                    _oldValue = newValue;
                else
                {
                    _oldValue = value;
                    if (value == 0)
                    {
                        zeroFlag = false;
                        IsCarryPending = true;
                    }
                }
                IsModified = true;

                if (zeroFlag || _oldValue > 5)
                {
                    IsCarryPending = false;
                    status = GripStyle.Horizontal;
                }
            }
            else if (e.KeyChar == '\b' && IsModified)
            {
                IsCarryPending = false;
                if (_oldValue > 10)
                    _oldValue = _oldValue / 10;
                else
                {
                    IsModified = false;
                    _oldValue = state.minute;
                }
            }
            else
                status = GripStyle.None;
            return status;
        }
    }
    /// <summary>
    /// Second segment. It follows the minute rules: 0 to 59 with wrapping, and automatic advance
    /// after a first digit above 5 or a second digit.
    /// </summary>
    private class SecondSegment : SegmentBase
    {
        private int _oldValue;
        internal SecondSegment(bool leadingZero)
        {
            this.IsZeroPadded = leadingZero;
            IsFocusable = true;
        }

        internal override void AppendTo(StringBuilder b)
        {
            start = b.Length;
            if (!IsValueSet)
                _oldValue = state.second;
            if (!IsModified && IsZeroPadded && _oldValue < 10)
                b.Append('0');
            b.Append(_oldValue);
            length = b.Length - start;
        }

        internal override void Enter()
        {
            base.Enter();
            _oldValue = state.second;
        }

        internal override void Commit(bool reset)
        {
            if (IsModified)
            {
                state.second = _oldValue;
                base.Commit(reset);
                _oldValue = state.second;
            }
        }

        internal override void Increment()
        {
            if (_oldValue < 59)
                _oldValue++;
            else
                _oldValue = 0;
            IsModified = true;
            state.isEdited = true;
            Commit(true);
        }

        internal override void Decrement()
        {
            if (_oldValue > 0)
                _oldValue--;
            else
                _oldValue = 59;
            IsModified = true;
            state.isEdited = true;
            Commit(true);
        }

        internal override GripStyle HandleKey(KeyPressEventArgs e)
        {
            GripStyle status = GripStyle.Vertical;
            if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                int value = e.KeyChar - '0';
                int newValue = _oldValue * 10 + value;
                bool zeroFlag = IsCarryPending;

                if (IsModified && newValue < 60)
                    _oldValue = newValue;
                else
                {
                    _oldValue = value;
                    if (value == 0)
                    {
                        zeroFlag = false;
                        IsCarryPending = true;
                    }
                }
                IsModified = true;
                if (zeroFlag || _oldValue > 5)
                {
                    IsCarryPending = false;
                    status = GripStyle.Horizontal;
                }
            }
            else if (e.KeyChar == '\b' && IsModified)
            {
                IsCarryPending = false;
                if (_oldValue > 10)
                    _oldValue = _oldValue / 10;
                else
                {
                    IsModified = false;
                    _oldValue = state.second;
                }
            }
            else
                status = GripStyle.None;
            return status;
        }
    }

    /// <summary>
    /// AM/PM segment. It works on the full 0 to 23 hour, so switching halves adds or removes 12
    /// from the shared hour.
    /// </summary>
    private class AmPmSegment : SegmentBase
    {
        private int _oldValue;

        internal AmPmSegment(bool upTo1Char)
        {
            this.IsSingleLetter = upTo1Char;
            IsFocusable = true;
        }

        internal override void AppendTo(StringBuilder b)
        {
            start = b.Length;
            // The designator is chosen from the hour: below 12 is AM. A culture with an empty AM
            // designator shows nothing, and the segment's length is 0.
            if (!IsValueSet)
                _oldValue = state.hour;
            DateTimeFormatInfo dateTimeFormat = state.FormatInfo;
            if (!string.IsNullOrEmpty(dateTimeFormat.AMDesignator))
            {
                string str = _oldValue < 12 ? dateTimeFormat.AMDesignator : dateTimeFormat.PMDesignator;
                if (IsSingleLetter)
                    b.Append(str[0]);
                else
                    b.Append(str);
            }
            length = b.Length - start;
        }

        internal override void Enter()
        {
            base.Enter();
            _oldValue = state.hour;
        }

        internal override void Commit(bool reset)
        {
            if (IsModified)
            {
                state.hour = _oldValue;
                base.Commit(reset);
                _oldValue = state.hour;
            }
        }

        internal override void Increment()
        {
            // Increment and Decrement both toggle between halves, so 9 becomes 21 and 21 becomes
            // 9.
            _oldValue += (_oldValue < 12 ? 12 : -12);
            IsModified = true;
            state.isEdited = true;
            Commit(true);
        }

        internal override void Decrement()
        {
            _oldValue += (_oldValue < 12 ? 12 : -12);
            IsModified = true;
            state.isEdited = true;
            Commit(true);
        }

        internal override GripStyle HandleKey(KeyPressEventArgs e)
        {
            // Without culture designators, the letters A and P switch halves. Otherwise the first
            // letters of the culture's designators are used, matched case-insensitively.
            char kAM = 'A';
            char kPM = 'P';

            DateTimeFormatInfo dateTimeFormat = state.FormatInfo;
            if (!string.IsNullOrEmpty(dateTimeFormat.AMDesignator))
            {
                kAM = dateTimeFormat.AMDesignator[0];
                kPM = dateTimeFormat.PMDesignator[0];
            }

            GripStyle status = GripStyle.None;

            if (state.CharsEqual(e.KeyChar, kAM))
            {
                if (_oldValue >= 12)
                    _oldValue -= 12;
                IsModified = true;
                status = GripStyle.Horizontal;
            }
            else if (state.CharsEqual(e.KeyChar, kPM))
            {
                if (_oldValue < 12)
                    _oldValue += 12;
                IsModified = true;
                status = GripStyle.Horizontal;
            }
            else if (e.KeyChar == '\b' && IsModified)
            {
                // Backspace undoes a typed switch by reloading the committed hour, and the segment
                // stays active.
                IsModified = false;
                _oldValue = state.hour;
                status = GripStyle.Vertical;
            }
            return status;
        }
    }
}
