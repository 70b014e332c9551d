/*
 * A numeric spin box for the ribbon: it builds a label, an edit text box and up/down repeat
 * buttons, and keeps the typed number as three digit strings in displayState (integer, fraction
 * and exponent), mirrored by number. Keystrokes, pastes and Text assignments all pass through
 * ProcessChar into small edit steps. Each step changes those strings, reloads number and calls
 * UpdateAfterEdit, which rebuilds the shown text together with a parallel mask (textMask) and puts
 * the caret back from a section and offset. The committed value and emptiness are captured on
 * focus. Enter or focus loss compares the entry with them to decide whether to apply the value to
 * the item and raise a commit, and Escape restores them. ApplyStyleRecursive and UpdateStyle pick
 * layout and colors for each kind of host.
 */
using C1.Win.Ribbon;

internal class FormatContext : IconRibbonElement, C1.Framework.IMnemonicElement, IPopupLocator, IFocusableItem
{
	/// <summary>
	/// The section the caret is in. Together with cursorOffset it locates the caret by digits
	/// rather than by character index, so the position survives every rebuild of the formatted
	/// text. None means no position is recorded; RestoreCaret then puts the caret after the
	/// rightmost digit or decimal point shown.
	/// </summary>
	private enum CursorSection
	{
		None,
		Integer,
		Fraction,
		Exponent
	}

	/// <summary>
	/// Mask codes. UpdateDisplayText gives each displayed character one of these in textMask, and
	/// the caret, delete and sign logic compare against the same characters as literals.
	/// </summary>
	private const char IntegerDigitMask = '1';

	private const char FractionDigitMask = '2';

	private const char ExponentSignMask = '3';

	private const char ExponentDigitMask = '4';

	private const char DecimalPointMask = '5';

	/// <summary>
	/// Marks characters that come from the format pattern, group separators, and the lone negative
	/// sign of an empty entry. Caret moves skip over them, and IsLiteralRange tests for them.
	/// </summary>
	private const char LiteralMask = '0';

	private AccessibleProxyElement labelElement;

	private EditBox editBox;

	private LicenseDialog outerPanel;

	private LicenseDialog2 textPanel;

	private C1.Framework.DockPanel spinPanel;

	private RepeatButton upButton;

	private RepeatButton downButton;

	private C1.Framework.RowPanel upArrow;

	private C1.Framework.RowPanel downArrow;

	private C1.Framework.XView toolTipView;

	private string caption = string.Empty;

	private System.Windows.Forms.HorizontalAlignment textAlignment;

	private decimal minimum;

	private decimal maximum = 100m;

	private decimal increment = decimal.One;

	/// <summary>
	/// A writable clone of the current culture's NumberFormatInfo. UpdateNumberFormat re-clones it
	/// every time before applying the currency overrides, so an override that is removed does not
	/// linger.
	/// </summary>
	private System.Globalization.NumberFormatInfo numberFormat;

	private string numberFormatString = string.Empty;

	private int decimalPlaces = -1;

	private string currencySymbol = string.Empty;

	/// <summary>
	/// A value of -1 means "not set": UpdateNumberFormat copies a pattern into numberFormat only
	/// when it is 0 or more and within the range of each target property.
	/// </summary>
	private int currencyPositivePattern = -1;

	private int currencyNegativePattern = -1;

	/// <summary>
	/// Built from the positive and negative sections of numberFormatString. activeFormatter points
	/// at the one that matches the current sign; it decides the output layout, the separators, the
	/// digit limits and where the sign goes.
	/// </summary>
	private PatternFormatter positiveFormatter;

	private PatternFormatter negativeFormatter;

	/// <summary>
	/// number holds the parsed value, and displayState holds the digit strings on screen: Title
	/// holds the integer digits, Subtitle the fraction digits, Tooltip the exponent digits, Checked
	/// a negative exponent, and Enabled a sign on an empty entry. number.Load fills number from
	/// displayState, and number.Format fills displayState from number.
	/// </summary>
	private DecimalNumber2 number;

	private DisplayState displayState;

	private PatternFormatter activeFormatter;

	/// <summary>
	/// One mask character per character of the shown text, rebuilt together with it in
	/// UpdateDisplayText. Indices match EditTextBox selection positions, so changing the text
	/// without rebuilding the mask breaks caret and delete handling.
	/// </summary>
	private string textMask = string.Empty;

	private CursorSection cursorSection;

	/// <summary>
	/// Counts digits of the current section: from the right in the integer and exponent sections,
	/// from the left in the fraction section. For example, with "1,234" and the caret after "1,2",
	/// the section is Integer and the offset is 2.
	/// </summary>
	private int cursorOffset;

	/// <summary>
	/// The last committed value and emptiness. They are captured on focus when no edit is pending
	/// and updated by the Value setter and CommitEdit. CommitEdit and CancelEdit compare the live
	/// entry against them.
	/// </summary>
	private decimal committedValue;

	private int labelMargin;

	private int fixedLabelWidth = -1;

	private bool committedEmpty;

	/// <summary>
	/// Set by KeyDown for the numpad Decimal key, so the KeyPress that follows does not start the
	/// fraction a second time through ProcessChar. It is cleared at the start of every KeyDown and
	/// before each replay of characters.
	/// </summary>
	private bool decimalKeyPressed;

	/// <summary>
	/// Set when an edit changed the entry. While it is set, IsInputKey claims Return and Escape,
	/// and losing focus commits.
	/// </summary>
	private bool valueEdited;

	private C1.Framework.RowPanel imageCell;

	private C1.Framework.RowPanel ImageCell
	{
		get
		{
			return imageCell;
		}
		set
		{
			imageCell = value;
		}
	}

	public override bool CanBeAddedToQat => true;

	// The numeric box item's ImageIndex, Suffix and LargeChange: this element draws no item image and no suffix and has
	// no page step, so the values are only kept for the item's copies.
	internal int ImageIndex { get; set; } = -1;

	internal string Suffix { get; set; } = string.Empty;

	internal int LargeChange { get; set; } = -1;

	internal string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	internal System.Windows.Forms.TextBox EditTextBox => editBox.TextBox;

	bool IFocusableItem.Focused => base.Focused;

	RibbonItem2 IFocusableItem.RibbonItem => (RibbonItem2)RibbonItem;

	internal RepeatButton UpButton => upButton;

	internal RepeatButton DownButton => downButton;

	internal AccessibleProxyElement LabelElement => labelElement;

	internal bool ValueEdited
	{
		get
		{
			return valueEdited;
		}
		set
		{
			valueEdited = value;
		}
	}

	internal bool IsTextLocked
	{
		get
		{
			return editBox.ReadOnly;
		}
		set
		{
			editBox.ReadOnly = value;
		}
	}

	internal string Text
	{
		get
		{
			return EditTextBox.Text;
		}
		// Rebuilds the entry from empty by replaying each char as a keystroke; "-12.5" sets the
		// sign, digits, point and fraction. IsUpdatingText is held meanwhile, so no per-char BindElement
		// runs.
		set
		{
			bool wasUpdating = base.IsUpdatingText;
			base.IsUpdatingText = true;
			// Builds the formats first if the active formatter still reports IsDefault, so
			// ProcessChar has separators and digit limits to work with.
			if (activeFormatter.IsDefault)
			{
				UpdateNumberFormat();
			}
			// Cleared so that a decimal separator inside value starts a fraction during the
			// replay.
			decimalKeyPressed = false;
			ResetEntry();
			for (int i = 0; i < value.Length; i++)
			{
				ProcessChar(value[i]);
			}
			base.IsUpdatingText = wasUpdating;
		}
	}

	internal System.Windows.Forms.HorizontalAlignment TextAlignment
	{
		get
		{
			return textAlignment;
		}
		set
		{
			if (textAlignment != value)
			{
				textAlignment = value;
				base.RefreshStyle();
			}
		}
	}

	internal string Label
	{
		get
		{
			return labelElement.Text;
		}
		set
		{
			if (labelElement.Text != value)
			{
				labelElement.Text = value;
				// The label shows only when it has text; ApplySizing can also hide it for small
				// group sizing.
				labelElement.Visible = value.Length > 0;
				base.RefreshStyle();
			}
		}
	}

	internal int FixedLabelWidth
	{
		// Reads -1 while the label sizes itself. The stored width is in logical units and is
		// converted to device units here and again in RescaleConstantsForDpi.
		get
		{
			if (!labelElement.AutoWidth)
			{
				return fixedLabelWidth;
			}
			return -1;
		}
		set
		{
			if (fixedLabelWidth != value)
			{
				fixedLabelWidth = value;
				labelElement.Width = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(value);
				RefreshIfVisible();
			}
		}
	}

	internal int LabelMargin
	{
		get
		{
			return labelMargin;
		}
		set
		{
			if (labelMargin != value)
			{
				labelMargin = value;
				RefreshIfVisible();
			}
		}
	}

	internal int TextWidth
	{
		get
		{
			return editBox.EditWidth;
		}
		set
		{
			if (editBox.EditWidth != value)
			{
				editBox.EditWidth = value;
				RefreshIfVisible();
			}
		}
	}

	internal string TextContent
	{
		get
		{
			return editBox.Hint;
		}
		set
		{
			editBox.Hint = value;
		}
	}

	internal decimal Value
	{
		get
		{
			return number.ToDecimal();
		}
		// Makes value the committed value and clears the edited flag. The display is rebuilt only
		// when the entry is empty or differs, so assigning the current value keeps the caret and
		// selection. No clamping to Minimum or Maximum happens here.
		set
		{
			committedValue = value;
			committedEmpty = false;
			ValueEdited = false;
			if (IsEmpty || value != Value)
			{
				SetValueInternal(value, false, false);
			}
		}
	}

	internal bool IsEmpty
	{
		// Reads number.IsZero. Setting true clears the entry through SetValueInternal with clear
		// set, which also resets the sign and the formatter.
		get
		{
			return number.IsZero;
		}
		set
		{
			committedEmpty = true;
			if (value && !IsEmpty)
			{
				SetValueInternal(decimal.Zero, true, false);
			}
		}
	}

	internal decimal Minimum
	{
		get
		{
			return minimum;
		}
		set
		{
			// A non-empty value below the new minimum is raised to it and flagged as edited, so
			// the next Enter or focus loss commits it. Maximum works the same way from above.
			minimum = value;
			if (!IsEmpty && Value < value)
			{
				SetValueInternal(value, false, true);
			}
		}
	}

	internal decimal Maximum
	{
		get
		{
			return maximum;
		}
		set
		{
			maximum = value;
			if (!IsEmpty && Value > value)
			{
				SetValueInternal(value, false, true);
			}
		}
	}

	internal decimal Increment
	{
		get
		{
			return increment;
		}
		set
		{
			increment = value;
		}
	}

	internal string NumberFormatString
	{
		get
		{
			return numberFormatString;
		}
		// While the item is initializing, the string is only stored and takes effect at the next
		// UpdateNumberFormat.
		set
		{
			numberFormatString = value;
			if (!base.RibbonItem.Initializing)
			{
				UpdateNumberFormat();
			}
		}
	}

	internal int DecimalPlaces
	{
		get
		{
			return decimalPlaces;
		}
		set
		{
			decimalPlaces = value;
			if (!base.RibbonItem.Initializing)
			{
				UpdateNumberFormat();
			}
		}
	}

	internal string CurrencySymbol
	{
		get
		{
			return currencySymbol;
		}
		// An empty symbol keeps the culture's own currency symbol, because UpdateNumberFormat
		// overrides it only when non-empty.
		set
		{
			currencySymbol = value;
			if (!((RibbonItem2)NumericItem).IsUpdateSuppressed)
			{
				UpdateNumberFormat();
			}
		}
	}

	internal int CurrencyPositivePattern
	{
		get
		{
			return currencyPositivePattern;
		}
		set
		{
			currencyPositivePattern = value;
			if (!((RibbonItem2)NumericItem).IsUpdateSuppressed)
			{
				UpdateNumberFormat();
			}
		}
	}

	internal int CurrencyNegativePattern
	{
		get
		{
			return currencyNegativePattern;
		}
		set
		{
			currencyNegativePattern = value;
			if (!base.RibbonItem.Initializing)
			{
				UpdateNumberFormat();
			}
		}
	}

	internal int SpinDelay
	{
		get
		{
			return upButton.Delay;
		}
		// Both buttons share one delay, and the getter reads the up button's value.
		set
		{
			upButton.Delay = value;
			downButton.Delay = value;
		}
	}

	internal int SpinInterval
	{
		get
		{
			return upButton.Interval;
		}
		set
		{
			upButton.Interval = value;
			downButton.Interval = value;
		}
	}

	internal System.Globalization.NumberFormatInfo NumberFormat => numberFormat;

	internal override string ToolTip
	{
		get
		{
			return base.ToolTip;
		}
		// The tooltip is attached to the inner TextBox through the host XView. toolTipView
		// remembers the view that received a non-empty tooltip, so the tooltip can be removed from
		// that view when the host changes or the text is emptied.
		set
		{
			if (base.ToolTip != value)
			{
				base.ToolTip = value;
				C1.Framework.XView xView = HostControl as C1.Framework.XView;
				if (xView != toolTipView && toolTipView != null)
				{
					if (toolTipView.ShowToolTips)
					{
						toolTipView.EffectiveTooltip.SetToolTipInt(EditTextBox, null);
					}
					toolTipView = null;
				}
				if (xView != null && xView.ShowToolTips)
				{
					xView.EffectiveTooltip.SetToolTipInt(EditTextBox, value);
					if (!string.IsNullOrEmpty(value))
					{
						toolTipView = xView;
					}
					else
					{
						toolTipView = null;
					}
				}
			}
		}
	}

	internal override C1.Framework.Element SelfElement => outerPanel;

	/// <summary>
	/// Only non-visual state is created here; Initialize builds the child elements. In this class
	/// both formatters are filled only by UpdateNumberFormat.
	/// </summary>
	internal FormatContext(RibbonNumericBoxItem item)
		: base(item)
	{
		numberFormat = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
		positiveFormatter = new PatternFormatter(this, false);
		negativeFormatter = new PatternFormatter(this, true);
		activeFormatter = positiveFormatter;
		displayState = new DisplayState();
		number = new DecimalNumber2();
	}

	/// <summary>
	/// Builds the element tree: the icon, the label, then outerPanel. outerPanel holds textPanel
	/// with the edit box and the spin panel, whose up button is docked top and down button bottom,
	/// each holding an arrow cell. TextBox events are routed to the handlers below, and the buttons
	/// start with Delay 500 and Interval 150.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		labelElement = new AccessibleProxyElement(null);
		editBox = new EditBox(this);
		spinPanel = new UpDownPanel(this);
		upButton = new RepeatButton(this, "More");
		downButton = new RepeatButton(this, "Less");
		upArrow = new C1.Framework.RowPanel();
		downArrow = new C1.Framework.RowPanel();
		spinPanel.AddChild(upButton, System.Windows.Forms.DockStyle.Top);
		spinPanel.AddChild(downButton, System.Windows.Forms.DockStyle.Bottom);
		upButton.Children.Add(upArrow);
		downButton.Children.Add(downArrow);
		textPanel = new LicenseDialog2(this);
		textPanel.Children.Add(editBox);
		textPanel.Children.Add(spinPanel);
		editBox.EditWidth = 60;
		outerPanel = new LicenseDialog(this);
		outerPanel.Children.Add(textPanel);
		Children.Add(iconElement);
		Children.Add(labelElement);
		Children.Add(outerPanel);
		labelElement.Visible = false;
		System.Windows.Forms.Control textBox = EditTextBox;
		textBox.TextChanged += new System.EventHandler(OnTextBoxTextChanged);
		textBox.GotFocus += new System.EventHandler(OnTextBoxGotFocus);
		textBox.LostFocus += new System.EventHandler(OnTextBoxLostFocus);
		textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(OnTextBoxKeyDown);
		textBox.KeyUp += new System.Windows.Forms.KeyEventHandler(OnTextBoxKeyUp);
		textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnTextBoxKeyPress);
		textBox.MouseDown += new System.Windows.Forms.MouseEventHandler(OnTextBoxMouseDown);
		textBox.MouseUp += new System.Windows.Forms.MouseEventHandler(OnTextBoxMouseUp);
		textBox.ParentChanged += new System.EventHandler(OnTextBoxParentChanged);
		upButton.Delay = 500;
		upButton.Interval = 150;
		upButton.Click += OnUpButtonClick;
		downButton.Delay = 500;
		downButton.Interval = 150;
		downButton.Click += OnDownButtonClick;
	}

	bool C1.Framework.IMnemonicElement.HandleMnemonic()
	{
		editBox.Activate();
		return true;
	}

	string IPopupLocator.GetCaption()
	{
		return GetDisplayText();
	}

	System.Drawing.Point IPopupLocator.GetLocation(System.Drawing.Size size, System.Drawing.Rectangle bounds)
	{
		return ComputeAnchorPoint(size, bounds);
	}

	/// <summary>
	/// Activates the edit box and returns no popup container.
	/// </summary>
	IPopupContainer IPopupLocator.GetOwnerHost()
	{
		editBox.Activate();
		return null;
	}

	internal void ResetCurrencyPatterns()
	{
		currencyPositivePattern = -1;
		currencyNegativePattern = -1;
	}

	/// <summary>
	/// First raises SpinButtonClick with +1. A handler that sets Handled stops the step, and the
	/// text box must also take focus. The step goes through StepTo, which clamps and applies the
	/// value through the item.
	/// </summary>
	internal void SpinUp()
	{
		C1.Win.Ribbon.SpinButtonClickEventArgs args = new C1.Win.Ribbon.SpinButtonClickEventArgs(1);
		NumericItem.NotifySpinButtonClick(args);
		if (!args.Handled && TryFocusTextBox(EditTextBox))
		{
			IncrementValue();
		}
	}

	internal void SpinDown()
	{
		C1.Win.Ribbon.SpinButtonClickEventArgs args = new C1.Win.Ribbon.SpinButtonClickEventArgs(-1);
		NumericItem.NotifySpinButtonClick(args);
		if (!args.Handled && TryFocusTextBox(EditTextBox))
		{
			DecrementValue();
		}
	}

	protected override void OnStateChanged(C1.Framework.Element.ElementFlags flags)
	{
		base.OnStateChanged(flags);
		// UpdateHotState runs only when IsHot differs from the Hot bit in flags.
		if (base.IsHot ^ ((flags & C1.Framework.Element.ElementFlags.Hot) == C1.Framework.Element.ElementFlags.Hot))
		{
			UpdateHotState();
		}
	}

	public override bool IsInputKey(System.Windows.Forms.Keys keyData)
	{
		// While an edit is pending, Return and Escape are reported as input keys so they reach
		// OnTextBoxKeyDown to commit or cancel.
		if (ValueEdited && (keyData == System.Windows.Forms.Keys.Return || keyData == System.Windows.Forms.Keys.Escape))
		{
			return true;
		}
		return base.IsInputKey(keyData);
	}

	internal override string GetToolTipTextInternal()
	{
		return caption;
	}

	internal override string GetAccessibleTextInternal()
	{
		return Label;
	}

	/// <summary>
	/// Only repaints; the element keeps no pressed state of its own. The editBox check skips the
	/// repaint before Initialize has run.
	/// </summary>
	internal override void SetPressed(bool invalidate)
	{
		if (editBox != null && invalidate)
		{
			Invalidate();
		}
	}

	internal override bool ApplySizing(C1.Win.Ribbon.GroupSizing sizing, C1.Win.Ribbon.XStyleSet styleSet)
	{
		// The label hides when sizing contains SmallToCG bits and SupportedSizing is zero. The
		// label text without accelerators then becomes the tooltip, unless a tooltip that was not
		// generated from the label is already set.
		bool showLabel = (sizing & C1.Win.Ribbon.GroupSizing.SmallToCG) == 0 || base.SupportedSizing != 0;
		labelElement.Visible = showLabel && Label.Length > 0;
		// When the label is shown again, the tooltip is cleared only if HasGeneratedToolTip is set, which happens
		// when the label text is copied into the tooltip. A tooltip already present when the label
		// hides is kept.
		if (showLabel)
		{
			if (base.HasGeneratedToolTip)
			{
				ToolTip = string.Empty;
				HasGeneratedToolTip = false;
			}
		}
		else if (base.HasGeneratedToolTip || ToolTip.Length == 0)
		{
			ToolTip = DisplayHelpers.RemoveAccelerators(Label);
			HasGeneratedToolTip = true;
		}
		C1.Framework.Style style = outerPanel.Style;
		// The left margin is labelMargin in device units while the label shows, and none
		// otherwise. The margin is written and the panel marked dirty only when the left edge
		// actually changes.
		C1.Framework.Thickness value = (showLabel ? new C1.Framework.Thickness(((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(labelMargin), 0, 0, 0) : C1.Framework.Thickness.Empty);
		if (style != null && style.Margins.Left != value.Left)
		{
			style.Margins = value;
			outerPanel.SetDirty();
		}
		return true;
	}

	internal override void ResetDragState()
	{
		// Rebuilds the formats while IsUpdatingText is held, so UpdateDisplayText does not call
		// BindElement.
		bool wasUpdating = base.IsUpdatingText;
		base.IsUpdatingText = true;
		UpdateNumberFormat();
		base.IsUpdatingText = wasUpdating;
	}

	protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
	{
		base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		if (FixedLabelWidth > -1)
		{
			labelElement.Width = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(fixedLabelWidth);
		}
	}

	/// <summary>
	/// Called for each named style. It returns true when it filled the style and false for names it
	/// does not handle. Text colors go through RaiseUpdatingItemStyle, so the control's handlers
	/// may replace the color before it is applied.
	/// </summary>
	protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
	{
		C1.Win.Ribbon.UpdatingItemStyleEventArgs updatingItemStyleEventArgs = new C1.Win.Ribbon.UpdatingItemStyleEventArgs(RibbonItem as RibbonItem2);
		updatingItemStyleEventArgs.IsEnabled = IsEnabled;
		RibbonThemeStyle themeStyle = ((C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
		C1.Win.Ribbon.StyleColorSet colorSet = themeStyle.ColorSet;
		switch (style.Name)
		{
		case "ButtonImage":
		case "ButtonImageFlip":
		case "InnerButtonImage":
		case "InnerButtonImageFlip":
			style.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.Text];
			return true;
		case "QatButtonImage":
		case "QatButtonImageFlip":
			if (IsBelowRibbonQat)
			{
				style.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.FormActiveTitleText];
			}
			else
			{
				style.ForeColor = colorSet[(C1.Win.Ribbon.StyleColor)(IsInGroupState ? 158 : 23)];
			}
			return true;
		case "OuterButtonImage":
		case "OuterButtonImageFlip":
			style.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.StatusBarText];
			return true;
		case "OuterText":
		case "OuterTextWithHotKey":
			if (!IsEnabled)
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.StatusBarDisabledText];
			}
			else
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.StatusBarText];
			}
			base.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
			style.ForeColor = updatingItemStyleEventArgs.ForeColor;
			return true;
		case "NormalText":
			if (!IsEnabled)
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.DisabledText];
			}
			else
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.Text];
			}
			base.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
			style.ForeColor = updatingItemStyleEventArgs.ForeColor;
			return true;
		case "ConfigText":
			if (!IsEnabled)
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.ToolBarDisabledText];
			}
			else
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.ToolBarText];
			}
			base.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
			style.ForeColor = updatingItemStyleEventArgs.ForeColor;
			return true;
		case "QatText":
			if (IsBelowRibbonQat)
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[(C1.Win.Ribbon.StyleColor)(IsEnabled ? 4 : 11)];
			}
			else if (!IsEnabled)
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.FormItemDisabledText];
			}
			else
			{
				updatingItemStyleEventArgs.ForeColor = colorSet[C1.Win.Ribbon.StyleColor.FormItemText];
			}
			base.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
			style.ForeColor = updatingItemStyleEventArgs.ForeColor;
			return true;
		case "UpDownOuterPanel":
			style.Border = (C1.Framework.Thickness)((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
			if (!IsEnabled)
			{
				style.BorderBrush = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxDisabledBorder);
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
			}
			else if (base.IsTextBoxFocused && (!base.HasImageCell || base.IsHot))
			{
				style.Border = (C1.Framework.Thickness)((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder] ? 2 : 1);
				style.BorderBrush = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
			}
			else if (outerPanel.IsHot && !base.IsTextBoxFocused)
			{
				style.BorderBrush = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxHotBorder);
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
			}
			else
			{
				style.BorderBrush = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxBorder);
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
			}
			return true;
		case "BoxText":
			if (!IsEnabled)
			{
				updatingItemStyleEventArgs.ForeColorEditor = colorSet[C1.Win.Ribbon.StyleColor.BoxDisabledText];
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
			}
			else
			{
				updatingItemStyleEventArgs.ForeColorEditor = colorSet[C1.Win.Ribbon.StyleColor.BoxText];
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
			}
			base.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
			style.ForeColor = updatingItemStyleEventArgs.ForeColorEditor;
			return true;
		case "SpinPanel":
			// Only an enabled, hovered spin panel gets a background. With a bold focused border
			// and no image cell, the panel and each button add focused-color edges on their top,
			// right or bottom.
			if (spinPanel.IsEnabled && spinPanel.IsHot)
			{
				if (base.IsTextBoxFocused && !base.HasImageCell && themeStyle.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
				{
					style.Border = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 1, 1, 1);
					style.BorderTop = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
					style.BorderRight = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
					style.BorderBottom = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
				}
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxHotBorder);
			}
			return true;
		case "SpinUpButton":
			if (!upButton.IsEnabled)
			{
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
			}
			else if (upButton.IsPressed)
			{
				style.BackBrushProvider = themeStyle.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Pressed);
			}
			else if (upButton.IsHot)
			{
				style.BackBrushProvider = themeStyle.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
			}
			else
			{
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
			}
			if (base.IsTextBoxFocused && !base.HasImageCell && themeStyle.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
			{
				style.Border = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 1, 1, 0);
				style.BorderTop = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
				style.BorderRight = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
			}
			return true;
		case "SpinDownButton":
			if (!downButton.IsEnabled)
			{
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxDisabledBackground);
			}
			else if (downButton.IsPressed)
			{
				style.BackBrushProvider = themeStyle.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Pressed);
			}
			else if (downButton.IsHot)
			{
				style.BackBrushProvider = themeStyle.BrushSet.GetBrushProvider(C1.Win.Ribbon.StyleBrush.Hot);
			}
			else
			{
				style.BackBrushProvider = colorSet.GetBrushProvider(C1.Win.Ribbon.StyleColor.BoxBackground);
			}
			if (base.IsTextBoxFocused && !base.HasImageCell && themeStyle.FlagSet[C1.Win.Ribbon.StyleFlag.BoxBoldBorder])
			{
				style.Border = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 0, 1, 1);
				style.BorderRight = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
				style.BorderBottom = colorSet.GetBrush(C1.Win.Ribbon.StyleColor.BoxFocusedBorder);
			}
			return true;
		case "SpinUpArrow":
			style.BackImage = themeStyle.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.SmallArrowUp, colorSet[(C1.Win.Ribbon.StyleColor)(upButton.IsEnabled ? (upButton.IsPressed ? 104 : (upButton.IsHot ? 103 : 105)) : 106)], false);
			return true;
		case "SpinDownArrow":
			style.BackImage = themeStyle.GlyphSet.GetColored(C1.Win.Ribbon.StyleGlyph.SmallArrowDown, colorSet[(C1.Win.Ribbon.StyleColor)(downButton.IsEnabled ? (downButton.IsPressed ? 104 : (downButton.IsHot ? 103 : 105)) : 106)], false);
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Chooses a layout for each host, in order: a compact menu that is not suppressed collapses to
	/// width 0 and returns early; then menu owner, status bar (which attaches the image cell),
	/// panel or drop-down in compact mode, panel or drop-down, first status bar item, and QAT.
	/// Every other branch detaches the image cell.
	/// </summary>
	internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet styleSet)
	{
		RibbonThemeStyle themeStyle = styleSet.RibbonStyle;
		outerPanel.Height = -1;
		C1.Framework.Style style = styleSet[C1.Win.Ribbon.XComboEditStyles.BoxText];
		// Center and Right clone the shared BoxText style before changing its alignment; Left uses
		// the shared style as is.
		if (textAlignment == System.Windows.Forms.HorizontalAlignment.Center)
		{
			style = style.Clone();
			style.HorizontalAlignment = C1.Framework.Alignment.Center;
		}
		else if (textAlignment == System.Windows.Forms.HorizontalAlignment.Right)
		{
			style = style.Clone();
			style.HorizontalAlignment = C1.Framework.Alignment.Far;
		}
		editBox.Style = style;
		upArrow.Style = styleSet[C1.Win.Ribbon.XComboEditStyles.SpinUpArrow];
		upArrow.Size = upArrow.Style.Inflate(themeStyle.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.SmallArrowUp));
		downArrow.Style = styleSet[C1.Win.Ribbon.XComboEditStyles.SpinDownArrow];
		downArrow.Size = downArrow.Style.Inflate(themeStyle.GlyphSet.GetSize(C1.Win.Ribbon.StyleGlyph.SmallArrowDown));
		int height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
		bool applySizing = base.IsInPanel;
		AutoWidth = true;
		if (base.ShowsCompactMenu && !base.IsSuppressed)
		{
			if (base.HasImageCell)
			{
				DetachImageCell();
			}
			Width = 0;
			return;
		}
		if (IsInMenuOwner)
		{
			if (base.HasImageCell)
			{
				DetachImageCell();
			}
			UpdateImages(themeStyle, C1.Win.Ribbon.StyleImagePalette.FormItem);
			height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
			labelElement.Style = styleSet[C1.Win.Ribbon.XQatStyles.QatText];
			labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
			iconElement.Style = styleSet[base.IsBorderDrawn ? C1.Win.Ribbon.XQatStyles.QatItemRightSeparator : C1.Win.Ribbon.XQatStyles.QatItemLeftSeparator];
			ResetLayout();
		}
		else if (base.IsInStatusBar)
		{
			if (!base.HasImageCell)
			{
				AttachImageCell();
			}
			UpdateImages(themeStyle, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
			labelElement.Style = styleSet[C1.Win.Ribbon.XCommonStyles.NormalText];
			int imageSize = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
			height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
			labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
			ImageCell.Visible = true;
			ImageCell.Style = styleSet[C1.Win.Ribbon.XMenuStyles.MenuImageCell];
			ImageCell.Size = ImageCell.Style.Inflate(imageSize, imageSize);
			iconElement.Style = styleSet[base.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.SmallButtonRightSeparator : C1.Win.Ribbon.XCommonStyles.SmallButtonLeftSeparator];
			ResetLayout();
		}
		else if ((applySizing || IsInDropDownOwner) && !IsInPanelWrapper && base.ShowsCompactMenu)
		{
			if (base.HasImageCell)
			{
				DetachImageCell();
			}
			UpdateImages(themeStyle, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
			labelElement.Style = styleSet[C1.Win.Ribbon.XCommonStyles.NormalText];
			height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.MediumItemHeight]);
			// Compact mode shrinks the medium height by SimplifiedEditPadding on both top and
			// bottom.
			if (base.ShowsCompactMenu)
			{
				height -= 2 * ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.SimplifiedEditPadding]);
			}
			labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
			iconElement.Style = styleSet[base.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.SmallButtonRightSeparator : C1.Win.Ribbon.XCommonStyles.SmallButtonLeftSeparator];
			ApplyLargeIconSize();
		}
		else if (applySizing || IsInDropDownOwner)
		{
			if (base.HasImageCell)
			{
				DetachImageCell();
			}
			UpdateImages(themeStyle, C1.Win.Ribbon.StyleImagePalette.RibbonItem);
			labelElement.Style = styleSet[C1.Win.Ribbon.XCommonStyles.NormalText];
			height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.SmallItemHeight]);
			labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
			iconElement.Style = styleSet[base.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.SmallButtonRightSeparator : C1.Win.Ribbon.XCommonStyles.SmallButtonLeftSeparator];
			ResetLayout();
		}
		else if (base.IsFirstInStatusBar)
		{
			if (base.HasImageCell)
			{
				DetachImageCell();
			}
			UpdateImages(themeStyle, C1.Win.Ribbon.StyleImagePalette.StatusBar);
			height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.StatusBarHeight]);
			StatusBarControl statusBar = RibbonItem.RibbonControl as StatusBarControl;
			if (statusBar != null && statusBar.KeyTipsVisible)
			{
				labelElement.Style = styleSet[C1.Win.Ribbon.XCommonStyles.OuterTextWithHotKey];
			}
			else
			{
				labelElement.Style = styleSet[C1.Win.Ribbon.XCommonStyles.OuterText];
			}
			labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
			iconElement.Style = styleSet[base.IsBorderDrawn ? C1.Win.Ribbon.XCommonStyles.StatusItemRightSeparator : C1.Win.Ribbon.XCommonStyles.StatusItemLeftSeparator];
			ResetLayout();
		}
		else if (base.IsHostedInQAT)
		{
			if (base.HasImageCell)
			{
				DetachImageCell();
			}
			UpdateImages(themeStyle, C1.Win.Ribbon.StyleImagePalette.FormItem);
			height = ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(themeStyle.ConstSet[C1.Win.Ribbon.StyleConst.QatItemHeight]);
			iconElement.Visible = false;
			labelElement.Visible = false;
			if (base.HasGeneratedToolTip || ToolTip.Length == 0)
			{
				ToolTip = DisplayHelpers.RemoveAccelerators(Label);
				HasGeneratedToolTip = true;
			}
		}
		Height = height;
		// In the status bar the padding and margins of the MorePaneComboBox style are added on top
		// of the item height.
		if (base.IsInStatusBar)
		{
			Style = styleSet[C1.Win.Ribbon.XComboEditStyles.MorePaneComboBox];
			Height = Height + (Style.Padding.Height + Style.Margins.Height);
		}
		else
		{
			Style = styleSet[C1.Win.Ribbon.XComboEditStyles.ComboEdit];
		}
		C1.Framework.Style style2 = styleSet[C1.Win.Ribbon.XComboEditStyles.UpDownOuterPanel];
		if (applySizing)
		{
			// ApplySizing assigns outerPanel.Style.Margins, so a clone keeps the shared style
			// set unchanged.
			style2 = style2.Clone();
		}
		outerPanel.Style = style2;
		// Deflates the item height by the outer and text panel styles to get the spin panel
		// height. Then 1 unit is taken off and the rest is split between the buttons, with the
		// larger half going to the up button. For example, 15 gives up 8 and down 7.
		height = outerPanel.Style.DeflateHeight(height);
		textPanel.Style = styleSet[C1.Win.Ribbon.XComboEditStyles.UpDownTextPanel];
		height = textPanel.Style.DeflateHeight(height);
		spinPanel.Height = height;
		spinPanel.Style = styleSet[C1.Win.Ribbon.XComboEditStyles.SpinPanel];
		height = spinPanel.Style.DeflateHeight(height) - ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
		upButton.Width = -1;
		upButton.Height = height - (height >> 1);
		upButton.Style = styleSet[C1.Win.Ribbon.XComboEditStyles.SpinUpButton];
		downButton.Width = -1;
		downButton.Height = height >> 1;
		downButton.Style = styleSet[C1.Win.Ribbon.XComboEditStyles.SpinDownButton];
		if (applySizing)
		{
			ApplySizing(base.GroupSizingMode, styleSet);
		}
	}

	/// <summary>
	/// Rebuilds the children in a fixed order, with iconElement moved inside the image cell.
	/// DetachImageCell restores the flat order.
	/// </summary>
	private void AttachImageCell()
	{
		ImageCell = new C1.Framework.RowPanel();
		Children.Clear();
		Children.Add(ImageCell);
		Children.Add(labelElement);
		Children.Add(outerPanel);
		ImageCell.Children.Add(iconElement);
		base.HasImageCell = true;
	}

	/// <summary>
	/// Empties the cell first, then restores the flat order of icon, label and outer panel.
	/// </summary>
	private void DetachImageCell()
	{
		ImageCell?.Children.Clear();
		ImageCell = null;
		Children.Clear();
		Children.Add(iconElement);
		Children.Add(labelElement);
		Children.Add(outerPanel);
		base.HasImageCell = false;
	}

	public override System.Drawing.Rectangle GetLabelRect(C1.Framework.XView view)
	{
		// Returns an empty rectangle while the label is hidden.
		if (!labelElement.Visible)
		{
			return System.Drawing.Rectangle.Empty;
		}
		return view.GetBounds(labelElement);
	}

	public override System.Drawing.Rectangle GetTextRect(C1.Framework.XView view)
	{
		return view.GetBounds(editBox);
	}

	internal override void OnDragLeave()
	{
		// Focuses and selects all text. SelectAllOnMouseUp is cleared so a later mouse-up does not
		// select again.
		if (base.IsEnabled)
		{
			if (!EditTextBox.Focused)
			{
				EditTextBox.Focus();
			}
			base.SelectAllOnMouseUp = false;
			EditTextBox.SelectAll();
		}
	}

	private RibbonNumericBoxItem NumericItem => (RibbonNumericBoxItem)RibbonItem;

	/// <summary>
	/// The Up and Down keys call these directly, with no spin event and no focus request; the
	/// buttons go through SpinUp and SpinDown.
	/// </summary>
	private void IncrementValue()
	{
		StepTo(Value + increment);
	}

	private void DecrementValue()
	{
		StepTo(Value - increment);
	}

	/// <summary>
	/// With clear set the entry is reset to empty. Otherwise the sign picks the formatter, the
	/// value is loaded and formatted into displayState, and a negative value that the negative
	/// formatter marks invalid falls back to the positive formatter. edited decides whether a later
	/// Enter or focus loss commits the value.
	/// </summary>
	private void SetValueInternal(decimal value, bool clear, bool edited)
	{
		if (clear)
		{
			ResetEntry();
		}
		else
		{
			cursorOffset = 0;
			cursorSection = CursorSection.None;
			activeFormatter = ((value < decimal.Zero) ? negativeFormatter : positiveFormatter);
			number.SetValue(value);
			number.Format(activeFormatter, displayState);
			if (number.IsInvalid && value < decimal.Zero)
			{
				activeFormatter = positiveFormatter;
				number.Format(activeFormatter, displayState);
			}
		}
		ValueEdited = edited;
		UpdateDisplayText();
		if (base.IsTextBoxFocused)
		{
			EditTextBox.SelectAll();
		}
	}

	/// <summary>
	/// Ignored while the text is locked. The minimum is applied before the maximum, so the maximum
	/// wins if they cross; for example, 105 with a maximum of 100 becomes 100. The value is passed
	/// to the item's ApplyValue with false for emptiness, as CommitEdit does, instead of being set
	/// here.
	/// </summary>
	private void StepTo(decimal value)
	{
		if (!IsTextLocked)
		{
			if (value < minimum)
			{
				value = minimum;
			}
			if (value > maximum)
			{
				value = maximum;
			}
			if (IsEmpty || Value != value)
			{
				NumericItem.ApplyValue(false, value);
			}
		}
	}

	/// <summary>
	/// An empty entry is left alone. An out-of-range value is pulled to the nearer bound and
	/// flagged as edited, so the CommitEdit that follows sees the change.
	/// </summary>
	internal void ClampCurrentValue()
	{
		if (!IsEmpty)
		{
			decimal value = Value;
			if (value < minimum)
			{
				SetValueInternal(minimum, false, true);
			}
			else if (value > maximum)
			{
				SetValueInternal(maximum, false, true);
			}
		}
	}

	/// <summary>
	/// Even when nothing changed, the committed value is reloaded and reformatted with the caret
	/// section dropped. This normalizes a partial entry such as "12." back to "12", because the
	/// point shows only while the caret is in the fraction. ApplyValue and NotifyChangeCommitted
	/// run only on a real change.
	/// </summary>
	internal void CommitEdit()
	{
		ValueEdited = false;
		bool empty = IsEmpty;
		decimal value = Value;
		bool changed = false;
		if (committedEmpty != empty || (!empty && committedValue != value))
		{
			committedEmpty = empty;
			committedValue = value;
			changed = true;
		}
		if (!committedEmpty)
		{
			number.SetValue(committedValue);
		}
		number.Format(activeFormatter, displayState);
		cursorOffset = 0;
		cursorSection = CursorSection.None;
		UpdateDisplayText();
		if (changed)
		{
			NumericItem.ApplyValue(committedEmpty, committedValue);
			NumericItem.NotifyChangeCommitted();
		}
	}

	/// <summary>
	/// If the entry differs from the committed state it is restored, as empty or as the committed
	/// value. If not, it is only reformatted and the caret section dropped, which still clears a
	/// dangling point or exponent symbol.
	/// </summary>
	internal void CancelEdit()
	{
		if (committedEmpty != IsEmpty || (!committedEmpty && committedValue != Value))
		{
			if (committedEmpty)
			{
				SetValueInternal(decimal.Zero, true, false);
			}
			else
			{
				SetValueInternal(committedValue, false, false);
			}
		}
		else
		{
			ValueEdited = false;
			number.Format(activeFormatter, displayState);
			cursorOffset = 0;
			cursorSection = CursorSection.None;
			UpdateDisplayText();
		}
	}

	private void UpdateNumberFormat()
	{
		numberFormat = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
		if (currencySymbol.Length > 0)
		{
			numberFormat.CurrencySymbol = currencySymbol;
		}
		// The positive pattern goes to the currency and percent positive patterns when it is 0 to
		// 3. The negative pattern goes to each of the currency (up to 15), number (up to 4) and
		// percent (up to 11) patterns whose range it fits. For example, 8 sets currency and
		// percent but keeps the culture's number negative pattern.
		int pattern = currencyPositivePattern;
		if (pattern >= 0)
		{
			if (pattern <= 3)
			{
				numberFormat.CurrencyPositivePattern = pattern;
			}
			if (pattern <= 3)
			{
				numberFormat.PercentPositivePattern = pattern;
			}
		}
		pattern = currencyNegativePattern;
		if (pattern >= 0)
		{
			if (pattern <= 15)
			{
				numberFormat.CurrencyNegativePattern = pattern;
			}
			if (pattern <= 4)
			{
				numberFormat.NumberNegativePattern = pattern;
			}
			if (pattern <= 11)
			{
				numberFormat.PercentNegativePattern = pattern;
			}
		}
		// Raised after the overrides and before the formatters read numberFormat.
		NumericItem.NotifyPrepareNumberFormat();
		// A standard format is one of the listed letters alone or followed by one or two digits.
		// "N2", "C" and "E10" count as standard; "N123" and "#,##0" count as custom. An empty
		// string counts as standard.
		int length = numberFormatString.Length;
		bool isStandard = false;
		if (length == 0)
		{
			isStandard = true;
		}
		else
		{
			char c = numberFormatString[0];
			if (c == 'g' || c == 'G' || c == 'c' || c == 'C' || c == 'd' || c == 'D' || c == 'e' || c == 'E' || c == 'f' || c == 'F' || c == 'n' || c == 'N' || c == 'p' || c == 'P' || c == 'x' || c == 'X')
			{
				isStandard = length == 1 || numberFormatString[1] >= '0' && numberFormatString[1] <= '9' && (length == 2 || (numberFormatString[2] >= '0' && numberFormatString[2] <= '9' && length == 3));
			}
		}
		string negativePattern = "";
		bool negativeFromPositive = false;
		string positivePattern;
		if (isStandard)
		{
			positivePattern = numberFormatString;
			negativePattern = numberFormatString;
		}
		else
		{
			// Splits a custom format at its first two semicolons that are outside quotes and not
			// escaped by a backslash, and ignores any third section. For example,
			// "#,##0;(#,##0);-" gives "#,##0" and "(#,##0)". In "0.00;" the negative section is
			// empty, so it copies the positive one and is flagged negativeFromPositive.
			int firstSeparator = -1;
			int secondSeparator = -1;
			bool inSingleQuote = false;
			bool inDoubleQuote = false;
			bool escaped = false;
			for (int i = 0; i < length; i++)
			{
				char c3 = numberFormatString[i];
				if (escaped)
				{
					escaped = false;
				}
				else if (c3 == '\\')
				{
					escaped = true;
				}
				else if (inSingleQuote)
				{
					if (c3 == '\'')
					{
						inSingleQuote = false;
					}
				}
				else if (inDoubleQuote)
				{
					if (c3 == '"')
					{
						inDoubleQuote = false;
					}
				}
				else if (c3 == '\'')
				{
					inSingleQuote = true;
				}
				else if (c3 == '"')
				{
					inDoubleQuote = true;
				}
				else if (c3 == ';')
				{
					if (firstSeparator == -1)
					{
						firstSeparator = i;
					}
					else
					{
						secondSeparator = i;
						break;
					}
				}
			}
			if (secondSeparator == -1)
			{
				if (firstSeparator == -1)
				{
					positivePattern = numberFormatString;
				}
				else
				{
					positivePattern = numberFormatString.Substring(0, firstSeparator);
					negativePattern = numberFormatString.Substring(firstSeparator + 1);
				}
			}
			else
			{
				positivePattern = numberFormatString.Substring(0, firstSeparator);
				negativePattern = numberFormatString.Substring(firstSeparator + 1, secondSeparator - firstSeparator - 1);
			}
			if (negativePattern.Length == 0)
			{
				negativePattern = positivePattern;
				negativeFromPositive = true;
			}
		}
		// After the formatters are rebuilt, the current number is reformatted and the caret reset,
		// so the text follows the new pattern.
		positiveFormatter.Initialize(numberFormat, positivePattern, isStandard, false);
		negativeFormatter.Initialize(numberFormat, negativePattern, isStandard, negativeFromPositive);
		number.Format(activeFormatter, displayState);
		cursorOffset = 0;
		cursorSection = CursorSection.None;
		UpdateDisplayText();
	}

	/// <summary>
	/// Walks activeFormatter.Output, where characters with codes 1, 2 and 3 mark the integer,
	/// fraction and exponent slots and every other character is copied as a literal with mask '0'.
	/// A slot is used only when it has digits, or, for the fraction and exponent, when the caret is
	/// in it, so a just-typed point or exponent symbol shows. Slot positions are recorded first and
	/// shifted as earlier insertions lengthen the text; exponentFirst marks an exponent slot found
	/// before either other slot, which is not shifted.
	/// </summary>
	private void UpdateDisplayText()
	{
		string text;
		if (!IsEmpty)
		{
			int length = activeFormatter.Output.Length;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(length);
			System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder(length);
			int integerPos = -1;
			int fractionPos = -1;
			int exponentPos = -1;
			bool exponentFirst = false;
			int i = 0;
			for (int length2 = activeFormatter.Output.Length; i < length2; i++)
			{
				char c = activeFormatter.Output[i];
				if (c == 1)
				{
					if (displayState.Title.Length > 0)
					{
						integerPos = stringBuilder.Length;
					}
				}
				else if (c == 2)
				{
					if (displayState.Subtitle.Length > 0 || cursorSection == CursorSection.Fraction)
					{
						fractionPos = stringBuilder.Length;
					}
				}
				else if (c == 3)
				{
					if (displayState.Tooltip.Length > 0 || cursorSection == CursorSection.Exponent)
					{
						exponentPos = stringBuilder.Length;
						if (integerPos < 0 && fractionPos < 0)
						{
							exponentFirst = true;
						}
					}
				}
				else
				{
					stringBuilder.Append(c);
					stringBuilder2.Append('0');
				}
			}
			if (integerPos >= 0)
			{
				System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder(displayState.Title);
				int insertAt = stringBuilder3.Length;
				System.Text.StringBuilder stringBuilder4 = new System.Text.StringBuilder(insertAt);
				stringBuilder4.Append('1', insertAt);
				// Inserts group separators from the right, repeating the last group size and
				// stopping at a zero size or at the start. With sizes [3] "1234567" becomes
				// "1,234,567"; with [3,2] it becomes "12,34,567". Separator characters get mask
				// '0', and digits get '1'.
				int[] groupSizes = activeFormatter.GroupSizes;
				if (groupSizes.Length != 0)
				{
					int groupIndex = 0;
					while (groupSizes[groupIndex] > 0)
					{
						insertAt -= groupSizes[groupIndex];
						if (insertAt <= 0)
						{
							break;
						}
						stringBuilder3.Insert(insertAt, activeFormatter.GroupSeparator);
						stringBuilder4.Insert(insertAt, new string('0', activeFormatter.GroupSeparator.Length));
						if (groupIndex != groupSizes.Length - 1)
						{
							groupIndex++;
						}
					}
				}
				stringBuilder.Insert(integerPos, stringBuilder3.ToString());
				stringBuilder2.Insert(integerPos, stringBuilder4.ToString());
				if (fractionPos >= 0)
				{
					fractionPos += stringBuilder3.Length;
				}
				if (exponentPos >= 0 && !exponentFirst)
				{
					exponentPos += stringBuilder3.Length;
				}
			}
			if (fractionPos >= 0)
			{
				// The decimal separator gets mask '5' and the fraction digits '2', so "1,234.5"
				// has the mask "1011152".
				string value = activeFormatter.DecimalSeparator + displayState.Subtitle;
				string value2 = new string('5', activeFormatter.DecimalSeparator.Length) + new string('2', displayState.Subtitle.Length);
				stringBuilder.Insert(fractionPos, value);
				stringBuilder2.Insert(fractionPos, value2);
				if (exponentPos >= 0 && !exponentFirst)
				{
					exponentPos += value.Length;
				}
			}
			if (exponentPos >= 0)
			{
				// Checked picks the negative exponent symbol. The symbol's characters get mask '3'
				// and the exponent digits '4'.
				string value3 = (displayState.Checked ? activeFormatter.NegativeExponentSymbol : activeFormatter.PositiveExponentSymbol);
				stringBuilder.Insert(exponentPos, value3 + displayState.Tooltip);
				stringBuilder2.Insert(exponentPos, new string('3', value3.Length) + new string('4', displayState.Tooltip.Length));
			}
			textMask = stringBuilder2.ToString();
			text = stringBuilder.ToString();
		}
		else
		{
			// An empty entry shows only a negative sign after a minus has been typed, and
			// otherwise nothing.
			if (displayState.Enabled)
			{
				text = numberFormat.NegativeSign;
				textMask = new string('0', text.Length);
			}
			else
			{
				text = (textMask = string.Empty);
			}
		}
		// IsSettingText is set around the write so OnTextBoxTextChanged ignores it. BindElement runs here
		// only while IsUpdatingText is clear.
		if (Text != text)
		{
			bool wasChanging = base.IsSettingText;
			base.IsSettingText = true;
			EditTextBox.Text = text;
			base.IsSettingText = wasChanging;
			if (!base.IsUpdatingText)
			{
				NumericItem.BindElement(this);
			}
		}
	}

	/// <summary>
	/// Turns SelectionStart into a section and offset. The exponent wins if the character before
	/// the caret is an exponent symbol or digit; then the fraction if a decimal point lies before
	/// the caret; otherwise the integer. For "1,234.5" (mask "1011152"), caret 3 counts the integer
	/// digits at 3 and 4, giving offset 2; caret 7 counts one fraction digit, giving offset 1.
	/// </summary>
	private void DetectCursorSection()
	{
		cursorSection = CursorSection.None;
		cursorOffset = 0;
		if (IsEmpty)
		{
			return;
		}
		int selectionStart = EditTextBox.SelectionStart;
		if (selectionStart > 0 && (textMask[selectionStart - 1] == '3' || textMask[selectionStart - 1] == '4'))
		{
			cursorSection = CursorSection.Exponent;
			while (selectionStart < textMask.Length)
			{
				char c = textMask[selectionStart];
				if (c == '4')
				{
					cursorOffset++;
				}
				else if (c != '3')
				{
					break;
				}
				selectionStart++;
			}
			return;
		}
		int num = textMask.IndexOf('5');
		if (num >= 0 && num < selectionStart)
		{
			cursorSection = CursorSection.Fraction;
			for (num++; num < selectionStart; num++)
			{
				if (textMask[num] == '2')
				{
					cursorOffset++;
				}
			}
			return;
		}
		cursorSection = CursorSection.Integer;
		if (num < 0)
		{
			num = textMask.Length;
		}
		for (num--; num >= selectionStart; num--)
		{
			if (textMask[num] == '1')
			{
				cursorOffset++;
			}
		}
	}

	/// <summary>
	/// The reverse of DetectCursorSection, run after the text is rebuilt. Each section falls back
	/// to the next when it is not shown: exponent to fraction, fraction to the position after the
	/// decimal point, then integer. An empty entry puts the caret at the end.
	/// </summary>
	private void RestoreCaret()
	{
		if (IsEmpty)
		{
			EditTextBox.Select(textMask.Length, 0);
			return;
		}
		if (cursorSection == CursorSection.None)
		{
			cursorSection = CursorSection.Exponent;
			cursorOffset = 0;
		}
		if (cursorSection == CursorSection.Exponent)
		{
			int num = textMask.LastIndexOf('4');
			if (num < 0)
			{
				num = textMask.LastIndexOf('3');
			}
			if (num >= 0)
			{
				while (cursorOffset > 0 && num >= 0 && textMask[num] == '4')
				{
					cursorOffset--;
					num--;
				}
				EditTextBox.Select(num + 1, 0);
				return;
			}
			cursorSection = CursorSection.Fraction;
			cursorOffset = 29;
		}
		// Walks right from the first fraction digit, counting offset digits, and stops after the
		// last one if the offset runs past the end. With "1,234.5", offset 0 gives caret 6 and
		// offset 1 gives caret 7.
		if (cursorSection == CursorSection.Fraction)
		{
			int num = textMask.IndexOf('2');
			if (num >= 0)
			{
				int num2 = num;
				while (cursorOffset > 0)
				{
					num++;
					if (num == textMask.Length)
					{
						num = num2 + 1;
						break;
					}
					if (textMask[num] == '2')
					{
						cursorOffset--;
						num2 = num;
					}
				}
				EditTextBox.Select(num, 0);
				return;
			}
			num = textMask.LastIndexOf('5');
			if (num >= 0)
			{
				EditTextBox.Select(num + 1, 0);
				return;
			}
			cursorSection = CursorSection.Integer;
			cursorOffset = 0;
		}
		// With no integer digits shown, the caret goes after the leading literals. Offset 0 puts
		// it after the last integer digit. Otherwise it goes before the offset-th digit from the
		// right; with "1,234" and offset 2 that is index 3, before "34".
		int num3 = textMask.LastIndexOf('1');
		if (num3 < 0)
		{
			num3 = 0;
			while (num3 < textMask.Length && textMask[num3] == '0')
			{
				num3++;
			}
			EditTextBox.Select(num3, 0);
			return;
		}
		if (cursorOffset == 0)
		{
			EditTextBox.Select(num3 + 1, 0);
			return;
		}
		int num4 = num3;
		for (; num3 >= 0; num3--)
		{
			if (textMask[num3] == '1')
			{
				num4 = num3;
				cursorOffset--;
				if (cursorOffset == 0)
				{
					break;
				}
			}
		}
		EditTextBox.Select(num4, 0);
	}

	/// <summary>
	/// Sets the edited flag but never clears it. When nested under IsUpdatingText (a replay or a
	/// compound edit) it only redraws and places the caret, leaving binding to the outer caller.
	/// Otherwise it redraws with IsUpdatingText held and then binds once if the text changed; a
	/// null oldText always binds.
	/// </summary>
	private void UpdateAfterEdit(string oldText, bool refresh, bool selectAll, bool edited)
	{
		if (edited)
		{
			ValueEdited = true;
		}
		if (base.IsUpdatingText)
		{
			if (refresh)
			{
				UpdateDisplayText();
				RestoreCaret();
			}
			return;
		}
		if (refresh)
		{
			base.IsUpdatingText = true;
			UpdateDisplayText();
			base.IsUpdatingText = false;
			RestoreCaret();
		}
		if (selectAll && base.IsTextBoxFocused)
		{
			EditTextBox.SelectAll();
		}
		if (oldText == null || oldText != Text)
		{
			NumericItem.BindElement(this);
		}
	}

	/// <summary>
	/// Copies the selected characters as shown, including separators and symbols; an empty entry
	/// copies nothing. Any exception from the clipboard is caught and dropped, so copying never
	/// throws.
	/// </summary>
	internal void CopySelection()
	{
		if (!IsEmpty)
		{
			int selectionLength = EditTextBox.SelectionLength;
			if (selectionLength > 0)
			{
				int selectionStart = EditTextBox.SelectionStart;
				string text = Text.Substring(selectionStart, selectionLength);
				if (text.Length > 0)
				{
					try
					{
						System.Windows.Forms.Clipboard.SetDataObject(text, copy: true);
					}
					catch (System.Exception)
					{
					}
				}
			}
		}
	}

	/// <summary>
	/// Unicode text is preferred over plain text. The selection is removed and each character is
	/// then replayed as a keystroke, so characters ProcessChar does not accept are dropped; with
	/// '.' as the decimal separator, "1,5a" pastes as 15. Whether the paste counts as an edit
	/// depends on the value and emptiness, not the text.
	/// </summary>
	internal void DaysRemaining()
	{
		System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();
		if (dataObject == null)
		{
			return;
		}
		string text = null;
		if (dataObject.GetDataPresent(System.Windows.Forms.DataFormats.UnicodeText))
		{
			text = (string)dataObject.GetData(System.Windows.Forms.DataFormats.UnicodeText);
		}
		else if (dataObject.GetDataPresent(System.Windows.Forms.DataFormats.Text))
		{
			text = (string)dataObject.GetData(System.Windows.Forms.DataFormats.Text);
		}
		if (text != null)
		{
			string oldText = Text;
			bool wasEmpty = IsEmpty;
			decimal oldValue = Value;
			decimalKeyPressed = false;
			bool wasUpdating = base.IsUpdatingText;
			base.IsUpdatingText = true;
			DeleteSelectionIfAny();
			for (int i = 0; i < text.Length; i++)
			{
				ProcessChar(text[i]);
			}
			base.IsUpdatingText = wasUpdating;
			bool edited = wasEmpty != IsEmpty || (!wasEmpty && oldValue != Value);
			UpdateAfterEdit(oldText, false, false, edited);
		}
	}

	internal void DeleteSelectionIfAny()
	{
		// Selecting the whole text clears the entry; a partial selection deletes only its digits.
		int selectionLength = EditTextBox.SelectionLength;
		if (selectionLength > 0 && !ClearIfAllSelected(selectionLength))
		{
			DetectCursorSection();
			DeleteRange(EditTextBox.SelectionStart, selectionLength);
		}
	}

	/// <summary>
	/// Scans the mask right to left, counting each section's index down, so every masked digit maps
	/// to its character in Title, Subtitle or Tooltip. Only digits in the range are removed;
	/// literals, separators, the point and the exponent symbol are not removed directly. Returns
	/// false only for an empty range, which makes callers fall back to deleting one character.
	/// </summary>
	private bool DeleteRange(int start, int length)
	{
		if (length == 0)
		{
			return false;
		}
		int end = start + length;
		string oldText = Text;
		System.Text.StringBuilder integerDigits = new System.Text.StringBuilder(displayState.Title);
		System.Text.StringBuilder fractionDigits = new System.Text.StringBuilder(displayState.Subtitle);
		System.Text.StringBuilder exponentDigits = new System.Text.StringBuilder(displayState.Tooltip);
		int num2 = integerDigits.Length;
		int num3 = fractionDigits.Length;
		int num4 = exponentDigits.Length;
		bool integerCursorSet = false;
		bool exponentCursorSet = false;
		bool edited = false;
		for (int num5 = textMask.Length - 1; num5 >= 0; num5--)
		{
			if (textMask[num5] == '1')
			{
				num2--;
				if (num5 >= start && num5 < end)
				{
					integerDigits.Remove(num2, 1);
					edited = true;
					if (!integerCursorSet)
					{
						cursorSection = CursorSection.Integer;
						// The rightmost deleted integer digit sets the caret to the number of
						// digits left to its right. Deleting the "2" of "1,234" leaves "134" with
						// offset 2, before "34". Fraction deletions overwrite the offset each
						// time, so the caret ends at the leftmost one.
						cursorOffset = integerDigits.Length - num2;
						integerCursorSet = true;
					}
				}
			}
			else if (textMask[num5] == '2')
			{
				num3--;
				if (num5 >= start && num5 < end)
				{
					fractionDigits.Remove(num3, 1);
					edited = true;
					cursorSection = CursorSection.Fraction;
					cursorOffset = num3;
				}
			}
			else if (textMask[num5] == '4')
			{
				num4--;
				if (num5 >= start && num5 < end)
				{
					exponentDigits.Remove(num4, 1);
					edited = true;
					if (!exponentCursorSet)
					{
						cursorSection = CursorSection.Exponent;
						cursorOffset = exponentDigits.Length - num4;
						exponentCursorSet = true;
					}
				}
			}
		}
		displayState.Title = integerDigits.ToString();
		displayState.Subtitle = fractionDigits.ToString();
		displayState.Tooltip = exponentDigits.ToString();
		number.Load(displayState, true);
		// If the range covered the decimal point or exponent symbol and no digits remain in that
		// section, the caret moves back a section, so the symbol disappears on the rebuild.
		if (fractionDigits.Length == 0 && cursorSection == CursorSection.Fraction && textMask.IndexOf('5', start, length) >= 0)
		{
			cursorSection = CursorSection.Integer;
			cursorOffset = 0;
		}
		if (exponentDigits.Length == 0 && cursorSection == CursorSection.Exponent && textMask.IndexOf('3', start, length) >= 0)
		{
			if (fractionDigits.Length > 0)
			{
				cursorSection = CursorSection.Fraction;
				cursorOffset = 29;
			}
			else
			{
				cursorSection = CursorSection.Integer;
				cursorOffset = 0;
			}
		}
		// A negative sign inside the range clears the sign and redraws; otherwise the digit edit
		// is redrawn here.
		if (!RemoveLeadingNegativeSign(start, end, false, edited) && !RemoveTrailingNegativeSign(start, end, false, edited))
		{
			UpdateAfterEdit(oldText, true, false, edited);
		}
		return true;
	}

	/// <summary>
	/// Returns to an empty, positive entry with no caret section.
	/// </summary>
	private void ResetEntry()
	{
		cursorOffset = 0;
		cursorSection = CursorSection.None;
		activeFormatter = positiveFormatter;
		displayState.Reset(activeFormatter, false);
		number.Reset();
	}

	private bool ClearIfAllSelected(int selectionLength)
	{
		// The mask is as long as the text, so this is true only when every character is selected.
		if (selectionLength > 0 && selectionLength == textMask.Length)
		{
			bool wasEmpty = IsEmpty;
			ResetEntry();
			UpdateAfterEdit(null, true, false, !wasEmpty);
			return true;
		}
		return false;
	}

	private bool IsLiteralRange(int start, int end)
	{
		// Returns true for an empty range.
		bool result = true;
		for (int i = start; i < end; i++)
		{
			if (textMask[i] != '0')
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Applies only when the formatter puts the sign in the prefix, and only if everything up to
	/// and including the first sign is literal. end below 0 means a single-key delete: forward
	/// needs the sign at or after the caret with only literals between them, and backward needs it
	/// before the caret with only literals up to the caret. Otherwise the range must cover the
	/// sign. For example, Backspace at 1 in "-12" removes the sign.
	/// </summary>
	private bool RemoveLeadingNegativeSign(int start, int end, bool forward, bool edited)
	{
		if (activeFormatter.NegativeSignInPrefix)
		{
			int num = Text.IndexOf(numberFormat.NegativeSign);
			if (num >= 0 && IsLiteralRange(0, num + 1) && ((end < 0 && ((forward && num >= start && IsLiteralRange(start, num + 1)) || (!forward && num < start && IsLiteralRange(num, start)))) || (end >= 0 && num >= start && num < end)))
			{
				return ClearNegativeSign(edited);
			}
		}
		return false;
	}

	/// <summary>
	/// The suffix counterpart, using the last sign, which must be followed only by literals.
	/// </summary>
	private bool RemoveTrailingNegativeSign(int start, int end, bool forward, bool edited)
	{
		if (activeFormatter.NegativeSignInSuffix)
		{
			int num = Text.LastIndexOf(numberFormat.NegativeSign);
			if (num >= 0 && IsLiteralRange(num, textMask.Length) && ((end < 0 && ((forward && num >= start && IsLiteralRange(start, num + 1)) || (!forward && num < start && IsLiteralRange(num, start)))) || (end >= 0 && num >= start && num < end)))
			{
				return ClearNegativeSign(edited);
			}
		}
		return false;
	}

	/// <summary>
	/// With toggle set the sign flips; otherwise negative gives the wanted sign, so typing '-'
	/// twice keeps "-12" negative and '+' makes it positive. An empty entry flips
	/// displayState.Enabled and the formatter, so a minus can be typed before the digits. With the
	/// caret in the exponent, the exponent sign flips instead; elsewhere the number is negated when
	/// Negate succeeds and is reformatted with the matching formatter.
	/// </summary>
	private void ToggleSign(bool toggle, bool negative, bool deleteSelection)
	{
		string oldText = Text;
		bool wasUpdating = base.IsUpdatingText;
		base.IsUpdatingText = true;
		if (deleteSelection)
		{
			DeleteSelectionIfAny();
		}
		DetectCursorSection();
		bool edited = false;
		if (IsEmpty)
		{
			if (toggle || displayState.Enabled ^ negative)
			{
				displayState.Enabled = !displayState.Enabled;
				if (displayState.Enabled)
				{
					activeFormatter = negativeFormatter;
				}
				else
				{
					activeFormatter = positiveFormatter;
				}
			}
		}
		else if (cursorSection != CursorSection.Exponent)
		{
			if ((toggle || number.IsNegative ^ negative) && number.Negate())
			{
				if (number.IsNegative)
				{
					activeFormatter = negativeFormatter;
				}
				else
				{
					activeFormatter = positiveFormatter;
				}
				number.Format(activeFormatter, displayState);
				edited = true;
			}
		}
		else if (toggle || displayState.Checked ^ negative)
		{
			displayState.Checked = !displayState.Checked;
			if (displayState.Tooltip.Length > 0)
			{
				number.Load(displayState, false);
				edited = true;
			}
		}
		base.IsUpdatingText = wasUpdating;
		UpdateAfterEdit(oldText, true, false, edited);
	}

	/// <summary>
	/// Removes a lone minus from an empty entry, or negates a negative number. Returns false when
	/// there is no sign to remove, so callers go on to delete a digit.
	/// </summary>
	private bool ClearNegativeSign(bool edited)
	{
		if (IsEmpty && displayState.Enabled)
		{
			activeFormatter = positiveFormatter;
			displayState.Enabled = false;
			UpdateAfterEdit(null, true, false, edited);
			return true;
		}
		if (number.IsNegative && number.Negate())
		{
			activeFormatter = positiveFormatter;
			displayState.Enabled = false;
			UpdateAfterEdit(null, true, false, true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works only from the integer part or no section; from the fraction or exponent the key is
	/// ignored and false is returned. Typing the point again drops the existing fraction digits:
	/// "12.34" with the caret in the integer part becomes "12." with the caret after the point.
	/// Setting the Fraction section makes the point show even with no digits.
	/// </summary>
	private bool BeginFraction()
	{
		DetectCursorSection();
		if (cursorSection == CursorSection.None || cursorSection == CursorSection.Integer)
		{
			string oldText = Text;
			bool edited = false;
			bool wasUpdating = base.IsUpdatingText;
			base.IsUpdatingText = true;
			DeleteSelectionIfAny();
			cursorSection = CursorSection.Fraction;
			cursorOffset = 0;
			if (IsEmpty || displayState.Subtitle.Length > 0)
			{
				displayState.Subtitle = string.Empty;
				number.Load(displayState, false);
				edited = true;
			}
			base.IsUpdatingText = wasUpdating;
			UpdateAfterEdit(oldText, true, false, edited);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Needs a non-empty entry and a formatter with an exponent. Existing exponent digits are
	/// dropped, and the caret goes into an empty exponent so the symbol shows.
	/// </summary>
	private bool BeginExponent()
	{
		if (!IsEmpty && activeFormatter.HasExponent)
		{
			string oldText = Text;
			bool edited = false;
			bool wasUpdating = base.IsUpdatingText;
			base.IsUpdatingText = true;
			DeleteSelectionIfAny();
			cursorSection = CursorSection.Exponent;
			cursorOffset = 0;
			if (displayState.Tooltip.Length > 0)
			{
				displayState.Tooltip = string.Empty;
				number.Load(displayState, false);
				edited = true;
			}
			base.IsUpdatingText = wasUpdating;
			UpdateAfterEdit(oldText, true, false, edited);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Jumps to just after the nearest non-literal character on the left, or one step left when
	/// already next to it. The loop repeats while the new spot lies just before a decimal point or
	/// exponent symbol character whose left neighbour is a literal or the same kind. MoveCaretRight
	/// mirrors this to the right.
	/// </summary>
	private void MoveCaretLeft()
	{
		int num = EditTextBox.SelectionStart;
		int num2;
		while (true)
		{
			num2 = 0;
			for (int num3 = num - 1; num3 >= 0; num3--)
			{
				if (textMask[num3] != '0')
				{
					num2 = num3 + 1;
					if (num2 == num)
					{
						num2--;
					}
					break;
				}
			}
			num = num2;
			if (num2 <= 0)
			{
				break;
			}
			if (textMask[num2] == '5')
			{
				if (textMask[num2 - 1] == '0' || textMask[num2 - 1] == '5')
				{
					continue;
				}
			}
			if (textMask[num2] != '3' || (textMask[num2 - 1] != '0' && textMask[num2 - 1] != '3'))
			{
				break;
			}
		}
		EditTextBox.Select(num2, 0);
	}

	private void MoveCaretRight()
	{
		int num = EditTextBox.SelectionStart;
		int num2;
		while (true)
		{
			num2 = textMask.Length;
			for (int i = num; i < num2; i++)
			{
				if (textMask[i] != '0')
				{
					num2 = ((i != num) ? i : (i + 1));
					break;
				}
			}
			num = num2;
			if (num2 >= textMask.Length)
			{
				break;
			}
			if (textMask[num2] == '5')
			{
				if (textMask[num2 - 1] == '0' || textMask[num2 - 1] == '5')
				{
					continue;
				}
			}
			if (textMask[num2] != '3' || (textMask[num2 - 1] != '0' && textMask[num2 - 1] != '3'))
			{
				break;
			}
		}
		EditTextBox.Select(num2, 0);
	}

	/// <summary>
	/// Tries, in order: clearing a full selection, deleting a range, and removing a sign to the
	/// right. Failing those, it removes the digit right of the caret. With "1,234" and offset 2,
	/// the "3" goes, giving "124" with offset 1. If nothing was removed, the redraw still runs and
	/// normalizes the caret.
	/// </summary>
	private void DeleteForward()
	{
		int selectionLength = EditTextBox.SelectionLength;
		if (!ClearIfAllSelected(selectionLength))
		{
			int selectionStart = EditTextBox.SelectionStart;
			DetectCursorSection();
			if (!DeleteRange(selectionStart, selectionLength) && !RemoveLeadingNegativeSign(selectionStart, -1, true, false) && !RemoveTrailingNegativeSign(selectionStart, -1, true, false))
			{
				string text = Text;
				bool flag = true;
				string text4;
				if (cursorSection == CursorSection.Integer && cursorOffset > 0)
				{
					string text2 = displayState.Title;
					displayState.Title = text2.Remove(text2.Length - cursorOffset, 1);
					cursorOffset--;
				}
				else
				{
					string text3 = displayState.Subtitle;
					if (cursorSection == CursorSection.Fraction && cursorOffset < text3.Length)
					{
						displayState.Subtitle = text3.Remove(cursorOffset, 1);
					}
					else if (cursorSection == CursorSection.Exponent && cursorOffset > 0)
					{
						text4 = displayState.Tooltip;
						displayState.Tooltip = text4.Remove(text4.Length - cursorOffset, 1);
						cursorOffset--;
					}
					else
					{
						flag = false;
					}
				}
				if (flag)
				{
					number.Load(displayState, true);
				}
				UpdateAfterEdit(text, true, false, flag);
			}
		}
	}

	/// <summary>
	/// Hex letters count as digits only with a hex formatter, and only the first character of the
	/// decimal separator starts a fraction. Backspace arrives as '\b' and deletes backward. All
	/// other characters, group separators included, are ignored.
	/// </summary>
	private void ProcessChar(char c)
	{
		if ((c >= '0' && c <= '9') || (activeFormatter.IsHex && ((c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f'))))
		{
			InsertDigit(c);
		}
		else if (c == '+' || c == '-')
		{
			ToggleSign(false, c == '-', true);
		}
		else if (!decimalKeyPressed && activeFormatter.HasDecimalPoint && activeFormatter.DecimalSeparator.Length > 0 && c == activeFormatter.DecimalSeparator[0])
		{
			BeginFraction();
		}
		else if (c == 'e' || c == 'E')
		{
			BeginExponent();
		}
		else if (c == '\b')
		{
			DeleteBackward();
		}
	}

	/// <summary>
	/// Integer and exponent digits are inserted at the offset from the right, so the offset stays
	/// valid as the text grows. Fraction digits are inserted at the offset, which then advances.
	/// Digits past MaxDigits, past FractionDigits or past two exponent digits are dropped; for
	/// example, with 2 fraction digits, a third is ignored.
	/// </summary>
	private void InsertDigit(char digit)
	{
		bool wasUpdating = base.IsUpdatingText;
		base.IsUpdatingText = true;
		DeleteSelectionIfAny();
		DetectCursorSection();
		bool flag = true;
		string text = displayState.Title;
		if ((cursorSection == CursorSection.Integer || cursorSection == CursorSection.None) && text.Length < activeFormatter.MaxDigits)
		{
			displayState.Title = text.Insert(text.Length - cursorOffset, new string(digit, 1));
		}
		else
		{
			text = displayState.Subtitle;
			if (cursorSection == CursorSection.Fraction && text.Length < activeFormatter.FractionDigits)
			{
				displayState.Subtitle = text.Insert(cursorOffset, new string(digit, 1));
				cursorOffset++;
			}
			else
			{
				text = displayState.Tooltip;
				if (cursorSection == CursorSection.Exponent && text.Length < 2)
				{
					displayState.Tooltip = text.Insert(text.Length - cursorOffset, new string(digit, 1));
				}
				else
				{
					flag = false;
				}
			}
		}
		base.IsUpdatingText = wasUpdating;
		if (flag)
		{
			number.Load(displayState, false);
			UpdateAfterEdit(null, true, false, true);
		}
	}

	/// <summary>
	/// Backspace right after a point that has no fraction digits only moves the caret into the
	/// integer part, and the point vanishes on the rebuild; an empty exponent steps back the same
	/// way. Otherwise the digit left of the caret is removed: with "1,234" and offset 2, Title
	/// index 1 goes, giving "134" with the caret before "34".
	/// </summary>
	private void DeleteBackward()
	{
		int selectionLength = EditTextBox.SelectionLength;
		if (!ClearIfAllSelected(selectionLength))
		{
			int selectionStart = EditTextBox.SelectionStart;
			DetectCursorSection();
			if (!DeleteRange(selectionStart, selectionLength) && !RemoveLeadingNegativeSign(selectionStart, -1, false, false) && !RemoveTrailingNegativeSign(selectionStart, -1, false, false))
			{
				string text = Text;
				bool flag = false;
				if (cursorSection == CursorSection.Fraction && displayState.Subtitle.Length == 0)
				{
					cursorSection = CursorSection.Integer;
					cursorOffset = 0;
				}
				else if (cursorSection == CursorSection.Exponent && displayState.Tooltip.Length == 0)
				{
					if (displayState.Subtitle.Length > 0)
					{
						cursorSection = CursorSection.Fraction;
						cursorOffset = 29;
					}
					else
					{
						cursorSection = CursorSection.Integer;
						cursorOffset = 0;
					}
				}
				else
				{
					string text2 = displayState.Title;
					if (cursorSection == CursorSection.Integer && cursorOffset < text2.Length)
					{
						displayState.Title = text2.Remove(text2.Length - cursorOffset - 1, 1);
						flag = true;
					}
					else if (cursorSection == CursorSection.Fraction && cursorOffset > 0)
					{
						cursorOffset--;
						displayState.Subtitle = displayState.Subtitle.Remove(cursorOffset, 1);
						flag = true;
					}
					else
					{
						text2 = displayState.Tooltip;
						if (cursorSection == CursorSection.Exponent && cursorOffset < text2.Length)
						{
							displayState.Tooltip = text2.Remove(text2.Length - cursorOffset - 1, 1);
							flag = true;
						}
					}
				}
				if (flag)
				{
					number.Load(displayState, true);
				}
				UpdateAfterEdit(text, true, false, flag);
			}
		}
	}

	private void OnUpButtonClick(object sender, System.EventArgs e)
	{
		SpinUp();
	}

	private void OnDownButtonClick(object sender, System.EventArgs e)
	{
		SpinDown();
	}

	private void OnTextBoxTextChanged(object sender, System.EventArgs e)
	{
		// Text written by UpdateDisplayText is ignored. Any other change is replaced by the text
		// built from the current state, except that emptying the box clears the entry.
		if (!base.IsSettingText)
		{
			if (Text.Length == 0)
			{
				IsEmpty = true;
			}
			else
			{
				UpdateDisplayText();
			}
		}
	}

	private void OnTextBoxKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// The item sees the key first, and Handled there stops all processing here. Return commits
		// a pending edit after clamping it, Escape cancels it, and both hand focus to the parent
		// control.
		NumericItem.NotifyKeyDown(e);
		if (e.Handled)
		{
			return;
		}
		decimalKeyPressed = false;
		switch (e.KeyData)
		{
		case System.Windows.Forms.Keys.Return:
			RaiseClicked();
			if (ValueEdited)
			{
				ClampCurrentValue();
				CommitEdit();
			}
			FocusParentControl(EditTextBox);
			e.Handled = true;
			break;
		case System.Windows.Forms.Keys.Escape:
			if (ValueEdited)
			{
				CancelEdit();
				NumericItem.IsAvailable();
			}
			FocusParentControl(EditTextBox);
			RaiseClicked();
			e.Handled = true;
			break;
		case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A:
			EditTextBox.SelectAll();
			e.Handled = true;
			break;
		// F9 flips the sign wherever the caret is, without deleting the selection.
		case System.Windows.Forms.Keys.F9:
			if (!IsTextLocked)
			{
				ToggleSign(true, false, false);
				e.Handled = true;
			}
			break;
		case System.Windows.Forms.Keys.Left:
			if (!IsTextLocked)
			{
				MoveCaretLeft();
				e.Handled = true;
			}
			break;
		case System.Windows.Forms.Keys.Right:
			if (!IsTextLocked)
			{
				MoveCaretRight();
				e.Handled = true;
			}
			break;
		case System.Windows.Forms.Keys.Delete:
			if (!IsTextLocked)
			{
				DeleteForward();
				e.Handled = true;
			}
			break;
		case System.Windows.Forms.Keys.X:
			if (!IsTextLocked && BeginExponent())
			{
				e.Handled = true;
			}
			break;
		case System.Windows.Forms.Keys.Decimal:
			decimalKeyPressed = true;
			if (!IsTextLocked && activeFormatter.HasDecimalPoint && BeginFraction())
			{
				e.Handled = true;
			}
			break;
		case System.Windows.Forms.Keys.Up:
			IncrementValue();
			e.Handled = true;
			break;
		case System.Windows.Forms.Keys.Down:
			DecrementValue();
			e.Handled = true;
			break;
		}
	}

	/// <summary>
	/// Every character is consumed, so nothing reaches the TextBox unfiltered, even while the text
	/// is locked. The three control characters listed are left unhandled for the text box's default
	/// handling.
	/// </summary>
	private void OnTextBoxKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		NumericItem.NotifyKeyPress(e);
		if (!e.Handled)
		{
			switch (e.KeyChar)
			{
			default:
				if (!IsTextLocked)
				{
					ProcessChar(e.KeyChar);
				}
				e.Handled = true;
				break;
			case '\u0003':
			case '\u0016':
			case '\u0018':
				break;
			}
		}
	}

	private void OnTextBoxKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		NumericItem.NotifyKeyUp(e);
	}

	private void OnTextBoxGotFocus(object sender, System.EventArgs e)
	{
		// IsEnteringFocus is set for the rest of this handler, so a nested GotFocus returns at once.
		if (base.IsEnteringFocus || EditTextBox.Parent == null)
		{
			return;
		}
		base.IsEnteringFocus = true;
		base.IsTextBoxFocused = true;
		// A pending edit keeps the committed state from its earlier focus; otherwise the current
		// entry becomes the committed state.
		if (!ValueEdited)
		{
			committedEmpty = IsEmpty;
			committedValue = Value;
		}
		SetPressed(true);
		NumericItem.RaiseMouseEnter();
		// Keyboard focus selects all at once. A left mouse press over the box defers selecting to
		// mouse-up, so the click's caret placement does not undo it. Focus sync does not select.
		if (IsFocusSyncing)
		{
			base.SelectAllOnMouseUp = false;
		}
		else if (!DisplayHelpers.IsLeftMouseOver(EditTextBox))
		{
			EditTextBox.SelectAll();
		}
		else
		{
			base.SelectAllOnMouseUp = true;
		}
		base.IsEnteringFocus = false;
	}

	private void OnTextBoxLostFocus(object sender, System.EventArgs e)
	{
		// A pending edit is clamped and committed before the selection collapses.
		if (ValueEdited)
		{
			ClampCurrentValue();
			CommitEdit();
		}
		EditTextBox.Select(0, 0);
		if (base.IsTextBoxFocused)
		{
			base.IsTextBoxFocused = false;
			SetPressed(true);
			NumericItem.RaiseMouseLeave();
		}
	}

	private void OnTextBoxMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// While SelectAllOnMouseUp is set, a left press reselects everything. The mouse-up then
		// clears the flag, so only the first click after focus selects all.
		if (e.Button == System.Windows.Forms.MouseButtons.Left && base.SelectAllOnMouseUp)
		{
			EditTextBox.SelectAll();
		}
	}

	private void OnTextBoxMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		if (e.Button == System.Windows.Forms.MouseButtons.Left && base.SelectAllOnMouseUp)
		{
			base.SelectAllOnMouseUp = false;
			EditTextBox.SelectAll();
		}
	}

	private void OnTextBoxParentChanged(object sender, System.EventArgs e)
	{
		// Moves a non-empty tooltip from the previous host view to the current one whenever the
		// TextBox gets a new parent.
		if (ToolTip.Length == 0)
		{
			return;
		}
		if (toolTipView != null)
		{
			if (toolTipView.ShowToolTips)
			{
				toolTipView.EffectiveTooltip.SetToolTipInt(EditTextBox, null);
			}
			toolTipView = null;
		}
		if (HostControl is C1.Framework.XView xView && xView.ShowToolTips)
		{
			xView.EffectiveTooltip.SetToolTipInt(EditTextBox, ToolTip);
			toolTipView = xView;
		}
	}
}
