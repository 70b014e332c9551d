using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using C1.Win.Ribbon;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;
using C1Localization = C1.Win.Ribbon.Localization;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;
using TextImageRelation = C1.Win.Ribbon.TextImageRelation;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;

/// <summary>
/// Displays a calendar that enables users to select a date value.
/// </summary>
[DefaultEvent("ValueChanged")]
internal class DatePickerItem : DropDownBase, ISupportUiaContainer, IUiaComboBox, IExpandCollapseProvider, ISelectionProvider, IValueProvider
{
	#region Constructor

	public DatePickerItem()
	{
	}

	#endregion

	#region Overrides

	internal override void InitializeItem()
	{
		XRibbonElement = new CalendarHost(this);
	}

	internal override void InitializeEvents()
	{
		SharedItem = new SharedDatePicker(HostElement);
	}

	internal override void InitializeDefaults()
	{
	}

	internal override void ReleaseResources()
	{
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
	{ 
	}

	internal override void CopyStateFrom(RibbonItem2 source)
	{
	}

	#endregion

	#region IRibbonItem implementation

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void InitializeNew(RibbonItemCollection2 collection)
	{
		Label = Strings.MiscStrings.DatePicker;
	}

	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.DatePicker;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override RibbonItemCollectionBase GetItems(ItemListType listType)
	{
		return null;
	}

	internal override ElementList GetElements(ItemListType listType)
	{
		return RibbonHelpers.RootElements;
	}

	internal override Type[] GetEditorNewItemTypes(ItemListType listType)
	{
		return null;
	}

	internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
	{
		return false;
	}

	internal override string GetTextLabel()
	{
		return Label;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		((RibbonItem2)this).ReadXmlAttributes(node);

		// The value is read with the invariant culture to match Save, so a file written under one
		// locale loads the same date under another. A malformed date makes DateTime.Parse throw
		// and stops the load.
		string val = XmlUtil.Read(node, "value", string.Empty);
		if (val.Length > 0)
		{
			Value = DateTime.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			// An absent or empty attribute means the saved value was null, which is how Save omits
			// it.
			ResetValue();
		}
		// Each default read here must equal the default that Save skips writing, or an omitted
		// attribute would load as a different value. For example, textAreaWidth is 80 on both
		// sides.
		Label = XmlUtil.Read(node, "label", string.Empty);
		LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
		KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
		GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
		TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
		ReadOnly = XmlUtil.Read(node, "readOnly", false);
		val = XmlUtil.Read(node, "textAlign", string.Empty);
		if (val.Length > 0)
		{
			// Enum.Parse is case-sensitive here and throws on a name that is not a member, so
			// hand-edited files must use the exact member names written by Save.
			TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val);
		}
		else
		{
			// Left is the value Save omits, so an absent attribute restores it.
			TextAlign = HorizontalAlignment.Left;
		}
		val = XmlUtil.Read(node, "dropDownAlign", string.Empty);
		if (val.Length > 0)
		{
			DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), val);
		}
		else
		{
			// Default is the value Save omits, so an absent attribute restores it.
			DropDownAlign = DropDownAlignment.Default;
		}
		Format = XmlUtil.Read(node, "format", string.Empty);
		ShowToday = XmlUtil.Read(node, "showToday", true);

		// Attributes read here come after the item-specific ones, mirroring the order in Save.
		ReadXmlAttributes(node);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("datePicker");

		((RibbonItem2)this).WriteXmlAttributes(writer);

		// The date is written with the invariant culture so that Load can parse it in any locale.
		if (ShouldSerializeValue())
		{
			writer.WriteAttributeString("value", Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		XmlUtil.Write(writer, "label", Label, string.Empty);
		XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
		XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
		XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
		XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
		XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
		XmlUtil.Write(writer, "readOnly", ReadOnly, false);
		// The alignment is written only when it differs from Left, which Load assumes when the
		// attribute is absent.
		if (TextAlign != HorizontalAlignment.Left)
		{
			writer.WriteAttributeString("textAlign", TextAlign.ToString());
		}
		// The alignment is written only when it differs from Default, which Load assumes when the
		// attribute is absent.
		if (DropDownAlign != DropDownAlignment.Default)
		{
			writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
		}
		XmlUtil.Write(writer, "format", Format, string.Empty);
		XmlUtil.Write(writer, "showToday", ShowToday, true);

		WriteXmlAttributes(writer);

		writer.WriteEndElement();
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// Gets or sets a value indicating whether the item can be added to the Quick Access Toolbar.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public override bool CanBeAddedToQat
	{
		get { return base.CanBeAddedToQat; }
		set { base.CanBeAddedToQat = value; }
	}

	/// <summary>
	/// Gets or sets the label used to identify this RibbonDatePicker.
	/// </summary>
	/// <value>
	/// The string to appear next to the control. The default is an empty string "".
	/// </value>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.Label", "Gets or sets the label used to identify this RibbonDatePicker.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string Label
	{
		get { return SharedPicker.Label; }
		set { SharedPicker.Label = value; }
	}

	/// <summary>
	/// The width of the text label. Set to -1 to let the label calculate width automatically.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
	[DefaultValue(-1)]
	[Localizable(true)]
	public int LabelWidth
	{
		get { return SharedPicker.ElementIndex; }
		set { SharedPicker.ElementIndex = value; }
	}

	/// <summary>
	/// Gets or sets the KeyTip providing keyboard access to a RibbonDatePicker.
	/// </summary>
	/// <value>
	/// The string used for the picker keytip. The default is an empty string "".
	/// </value>
	[C1Localization.C1Category("Behavior")]
	[C1Localization.C1Description("RibbonDatePicker.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonDatePicker.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string KeyTip
	{
		get { return ((SharedDropDown)SharedPicker).UpperCaseText; }
		set { ((SharedDropDown)SharedPicker).UpperCaseText = value; }
	}

	/// <summary>
	/// Gets or sets the gap between the label and text area when this RibbonDatePicker appears on a RibbonGroup.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonDatePicker appears on a RibbonGroup.")]
	[DefaultValue(0)]
	[Localizable(true)]
	public int GapBeforeTextArea
	{
		get { return SharedPicker.GapBeforeTextArea; }
		set { SharedPicker.GapBeforeTextArea = value; }
	}

	/// <summary>
	/// Gets or sets the text associated with the RibbonDatePicker.
	/// </summary>
	/// <value>
	/// The string value of the RibbonDatePicker.
	/// </value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Bindable(false)]
	[Localizable(false)]
	public string Text
	{
		get { return HostElement.Text; }
		set
		{
			// Null is treated as the empty string, which clears the value.
			if (value == null)
				value = string.Empty;

			// Nothing happens when the new text equals the current text, so setting the same
			// string raises neither ValueChanged nor TextChanged.
			if (Text != value)
			{
				DateTime newValue;
				// Empty or unparsable text never reaches the stored date; it clears the value to
				// null instead, so the shown text then follows the null state and not the string
				// that was set. NoCurrentDateDefault means a string with only a time part parses
				// to a date on 1/1/0001, not on today.
				if (value.Length > 0 && DateTime.TryParse(value, DateFormat, DateTimeStyles.NoCurrentDateDefault, out newValue))
				{
					Value = newValue;
				}
				else
				{
					SetValueInternal(true, SharedPicker.Icons);
				}
			}
		}
	}

	/// <summary>
	/// The text is copied to the elements before TextChanged is raised, so handlers see the
	/// synchronized text.
	/// </summary>
	internal void AttachElement(CalendarHost host)
	{
		SharedPicker.CopyTextToSyncElements(host);
		RaiseTextChanged();
	}

	/// <summary>
	/// Gets or sets the width of RibbonDatePicker's text area.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.TextAreaWidth", "Gets or sets the width of RibbonDatePicker's text area.")]
	[DefaultValue(70)]
	[Localizable(true)]
	public int TextAreaWidth
	{
		get { return SharedPicker.IsEnabled; }
		set { SharedPicker.IsEnabled = value; }
	}

	/// <summary>
	/// Textual cue, or tip, to prompt the user for information.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string CueBanner
	{
		get { return SharedPicker.IsVisible; }
		set { SharedPicker.IsVisible = value; }
	}

	/// <summary>
	/// Gets or sets how text is aligned in the RibbonDatePicker.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.TextAlign", "Gets or sets how text is aligned in the RibbonDatePicker.")]
	[DefaultValue(HorizontalAlignment.Left)]
	[Localizable(true)]
	public HorizontalAlignment TextAlign
	{
		get { return SharedPicker.IsParentEnabled; }
		set { SharedPicker.IsParentEnabled = value; }
	}

	/// <summary>
	/// Alignment of the drop-down portion relative to this component.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
	[DefaultValue(DropDownAlignment.Default)]
	[Localizable(true)]
	public DropDownAlignment DropDownAlign
	{
		get { return ((SharedDropDown)SharedPicker).Alignment; }
		set { ((SharedDropDown)SharedPicker).Alignment = value; }
	}

	/// <summary>
	/// The date value assigned to the component.
	/// </summary>
	[C1Localization.C1Category("Data")]
	[C1Localization.C1Description("RibbonDatePicker.Value", "The date value assigned to the component.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[Bindable(true)]
	public DateTime Value
	{
		get { return SharedPicker.Icons; }
		set
		{
			// Only the date part is kept, so 2024-03-05 14:30 is stored as 2024-03-05 00:00.
			// Comparing after truncation means two times on the same day count as equal.
			DateTime newValue = value.Date;
			// A null value always takes the new date, even when the stored date is equal.
			// Otherwise an equal date does not raise ValueChanged; under the shown condition it
			// raises ChangeCanceled through IsAvailable instead.
			if (SharedPicker.UseToday || SharedPicker.Icons != newValue)
			{
				SetValueInternal(false, newValue);
			}
			else
			{
				if (SharedPicker.GetMouseLeaveHandler())
				{
					IsAvailable();
				}
			}
		}
	}

	/// <summary>
	/// When isNull is true, the stored date is left as it was and only the null flag is set.
	/// ValueChanged is raised in both cases, even if nothing changed, so callers must check before
	/// calling.
	/// </summary>
	internal void SetValueInternal(bool isNull, DateTime date)
	{
		if (isNull)
			SharedPicker.UseToday = true;
		else
			SharedPicker.Icons = date;
		RaiseValueChanged();
	}

	/// <summary>
	/// Retrieves a value indicating whether the Value has changed from its default value and needs to be persisted
	/// </summary>
	/// <returns>True if the value has been changed from its default value and needs to be persisted; otherwise, false</returns>
	protected bool ShouldSerializeValue()
	{
		// The value is written only while it is not null. Load treats a missing attribute as null,
		// so a null value round-trips with no attribute at all.
		return !ValueIsNull;
	}

	/// <summary>
	/// Resets the Value to null.
	/// </summary>
	protected void ResetValue()
	{
		ValueIsNull = true;
	}

	/// <summary>
	/// Indicates whether the selected date is null.
	/// </summary>
	[C1Localization.C1Category("Data")]
	[C1Localization.C1Description("RibbonDatePicker.ValueIsNull", "Indicates whether the selected date is null.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(true)]
	public bool ValueIsNull
	{
		get { return SharedPicker.UseToday; }
		set { SharedPicker.UseToday = value; }
	}

	/// <summary>
	/// Represents the DateTimeFormatInfo that will actually be used to provide strings as the provider when parsing the string is parsed to some DateTime value
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public DateTimeFormatInfo DateFormat
	{
		get { return HostElement.DateFormatInfo; }
	}

	/// <summary>
	/// Gets or sets the custom date format string.
	/// </summary>
	/// <value>
	/// The custom format string. The default is an empty string "".
	/// </value>
	[C1Localization.C1Category("Format")]
	[C1Localization.C1Description("RibbonDatePicker.Format", "The custom date format string.")]
	[DefaultValue("")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[Localizable(true)]
	public string Format
	{
		get { return SharedPicker.CustomFormat; }
		set
		{
			if (value == null)
				value = string.Empty;

			// FormatChanged is raised only for a real change after null is turned into the empty
			// string.
			if (Format != value)
			{
				SharedPicker.CustomFormat = value;

				RaiseFormatChanged();
			}
		}
	}

	/// <summary>
	/// Sets the standard date format.
	/// </summary>
	[C1Localization.C1Category("Format")]
	[C1Localization.C1Description("RibbonDatePicker.StandardFormat", "Sets the standard date format.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonDateFormat StandardFormat
	{
		get
		{
			string s = Format;
			// An empty format and "d" both read as ShortDate. Setting ShortDate writes the empty
			// string, so "d" reads the same but is kept as it is.
			if (s.Length == 0 || s == "d")
				return RibbonDateFormat.ShortDate;
			if (s == "D")
				return RibbonDateFormat.LongDate;
			// Lower and upper case forms map to the same value, so a Format of "M" reads as
			// MonthDay, and setting MonthDay then changes nothing because the two are already
			// equal.
			if (s == "m" || s == "M")
				return RibbonDateFormat.MonthDay;
			if (s == "y" || s == "Y")
				return RibbonDateFormat.YearMonth;
			return RibbonDateFormat.Custom;
		}
		set
		{
			// Assigning the format that is already in effect is a no-op. Custom has no branch, so
			// assigning it never changes Format.
			if (value != StandardFormat)
			{
				if (value == RibbonDateFormat.ShortDate)
				{
					Format = String.Empty;
				}
				else if (value == RibbonDateFormat.LongDate)
				{
					Format = "D";
				}
				else if (value == RibbonDateFormat.MonthDay)
				{
					Format = "m";
				}
				else if (value == RibbonDateFormat.YearMonth)
				{
					Format = "y";
				}
			}
		}
	}

	/// <summary>
	/// Indicates that the StandardFormat property is never persisted.
	/// </summary>
	/// <returns>Always false.</returns>
	protected bool ShouldSerializeStandardFormat()
	{
		// StandardFormat is derived from Format, so persisting Format alone is enough.
		return false;
	}

	/// <summary>
	/// Indicates whether the today date is displayed at the bottom of the Calendar.
	/// </summary>
	[C1Localization.C1Category("Appearance")]
	[C1Localization.C1Description("RibbonDatePicker.ShowToday", "Indicates whether the today date is displayed at the bottom of the Calendar.")]
	[DefaultValue(true)]
	public bool ShowToday
	{
		get { return SharedPicker.ShowUpDown; }
		set { SharedPicker.ShowUpDown = value; }
	}

	/// <summary>
	/// Indicates whether the contents of the component can be changed.
	/// </summary>
	[C1Localization.C1Category("Behavior")]
	[C1Localization.C1Description("RibbonDatePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")]
	[DefaultValue(false)]
	public bool ReadOnly
	{
		get { return SharedPicker.IsLocked; }
		set { SharedPicker.IsLocked = value; }
	}

	/// <summary>
	/// Gets or sets the context menu strip for the component.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public ContextMenuStrip ContextMenuStrip
	{
		get { return SharedPicker.IsEffectivelyVisible; }
		set { SharedPicker.IsEffectivelyVisible = value; }
	}

	/// <summary>
	/// Gets the text box control inside the component
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public TextBox TextBox
	{ 
		get{ return HostElement.TextBox; } 
	}
	#endregion

	#region Not supported

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override System.Drawing.Image LargeImage
	{
		get { return null; }
		set { }
	}

	/// <summary>
	/// Not supported.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonItemCollection2 Items
	{
		get{ return null; }
	}

	/// <summary>
	/// Not supported.
	/// </summary>
	/// <returns>Always false.</returns>
	protected override bool ShouldSerializeItems()
	{
		return false;
	}

	/// <summary>
	/// Not supported.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override TextImageRelation TextImageRelation
	{
		get { return TextImageRelation.Automatic; }
		set { }
	}

	#endregion

	#region Events

	#region GotFocus

	/// <summary>
	/// Occurs when the RibbonDatePicker receives focus.
	/// </summary>
	[C1Localization.C1Category("Focus")]
	[C1Localization.C1Description("RibbonDatePicker.GotFocus", "Occurs when the RibbonDatePicker receives focus.")]
	public event EventHandler GotFocus
	{
		add { SharedPicker.MouseEntered += value; }
		// Removal checks for a null shared item, so a handler can be detached safely after the
		// shared item is gone; adding has no such check.
		remove { if (SharedPicker != null) SharedPicker.MouseEntered -= value; }
	}

	/// <summary>
	/// Raises the <see cref="GotFocus"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnGotFocus(EventArgs e)
	{
		// The handler is read into a local first, so a handler that detaches itself during the
		// call does not change what is invoked.
		var onGotFocus = SharedPicker.GetFocusGainedHandler();
		if (onGotFocus != null) onGotFocus(this, e);
	}

	/// <summary>
	/// Nothing is raised once the item is disposed. The public handler runs before the ribbon-wide
	/// notification.
	/// </summary>
	internal void RaiseMouseEnter()
	{
		if (IsDisposed)
			return;

		OnGotFocus(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.GotFocus);
	}

	#endregion

	#region LostFocus

	/// <summary>
	/// Occurs when the RibbonDatePicker loses focus.
	/// </summary>
	[C1Localization.C1Category("Focus")]
	[C1Localization.C1Description("RibbonDatePicker.LostFocus", "Occurs when the RibbonDatePicker loses focus.")]
	public event EventHandler LostFocus
	{
		add { SharedPicker.MouseLeft += value; }
		remove { if (SharedPicker != null) SharedPicker.MouseLeft -= value; }
	}

	/// <summary>
	/// Raises the <see cref="LostFocus"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnLostFocus(EventArgs e)
	{
		var onLostFocus = SharedPicker.GetFocusLostHandler();
		if (onLostFocus != null) onLostFocus(this, e);
	}

	/// <summary>
	/// Nothing is raised once the item is disposed. The public handler runs before the ribbon-wide
	/// notification.
	/// </summary>
	internal void RaiseMouseLeave()
	{
		if (IsDisposed)
			return;

		OnLostFocus(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.LostFocus);
	}
	
	#endregion

	#region KeyDown

	/// <summary>
	/// Occurs when a key is first pressed.
	/// </summary>
	[C1Localization.C1Category("Key")]
	[C1Localization.C1Description("RibbonDatePicker.KeyDown", "Occurs when a key is first pressed.")]
	public event KeyEventHandler KeyDown
	{
		add { SharedPicker.Alignment += value; }
		remove { if (SharedPicker != null) SharedPicker.Alignment -= value; }
	}

	/// <summary>
	/// Raises the <see cref="KeyDown"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnKeyDown(KeyEventArgs e)
	{
		var onKeyDown = SharedPicker.GetKeyDownHandler();
		if (onKeyDown != null) onKeyDown(this, e);
	}

	/// <summary>
	/// Key events are passed to the public handler only and are not sent as ribbon-wide
	/// notifications.
	/// </summary>
	internal void RaiseKeyDown(KeyEventArgs e)
	{
		if (IsDisposed)
			return;

		OnKeyDown(e);
	}

	#endregion

	#region KeyPress

	/// <summary>
	/// Occurs when the user presses and releases a key.
	/// </summary>
	[C1Localization.C1Category("Key")]
	[C1Localization.C1Description("RibbonDatePicker.KeyPress", "Occurs when the user presses and releases a key.")]
	public event KeyPressEventHandler KeyPress
	{
		add { SharedPicker.KeyPressEvent += value; }
		remove { if (SharedPicker != null) SharedPicker.KeyPressEvent -= value; }
	}

	/// <summary>
	/// Raises the <see cref="KeyPress"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnKeyPress(KeyPressEventArgs e)
	{
		var onKeyPress = SharedPicker.GetKeyPressHandler();
		if (onKeyPress != null) onKeyPress(this, e);
	}

	internal void RaiseKeyPress(KeyPressEventArgs e)
	{
		if (IsDisposed)
			return;

		OnKeyPress(e);
	}

	#endregion

	#region KeyUp

	/// <summary>
	/// Occurs when a key is released.
	/// </summary>
	[C1Localization.C1Category("Key")]
	[C1Localization.C1Description("RibbonDatePicker.KeyUp", "Occurs when a key is released.")]
	public event KeyEventHandler KeyUp
	{
		add { SharedPicker.UpperCaseText += value; }
		remove { if (SharedPicker != null) SharedPicker.UpperCaseText -= value; }
	}

	/// <summary>
	/// Raises the <see cref="KeyUp"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnKeyUp(KeyEventArgs e)
	{
		var onKeyUp = SharedPicker.GetKeyUpHandler();
		if (onKeyUp != null) onKeyUp(this, e);
	}

	internal void RaiseKeyUp(KeyEventArgs e)
	{
		if (IsDisposed)
			return;

		OnKeyUp(e);
	}

	#endregion

	#region TextChanged

	/// <summary>
	/// Event raised when the text is changed.
	/// </summary>
	[C1Localization.C1Category("PropertyChanged", "Property Changed")]
	[C1Localization.C1Description("RibbonDatePicker.TextChanged", "Event raised when the text is changed.")]
	public event EventHandler TextChanged
	{
		add { SharedPicker.ToolTipText += value; }
		remove { if (SharedPicker != null) SharedPicker.ToolTipText -= value; }
	}

	/// <summary>
	/// Raises the <see cref="TextChanged"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnTextChanged(EventArgs e)
	{
		var onTextChanged = SharedPicker.GetTextChangedHandler();
		if (onTextChanged != null) onTextChanged(this, e);
	}

	/// <summary>
	/// TextChanged is sent both to the public handler and as a ribbon-wide notification.
	/// </summary>
	internal void RaiseTextChanged()
	{
		if (IsDisposed)
			return;

		OnTextChanged(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.TextChanged);
	}

	#endregion

	#region ChangeCommitted

	/// <summary>
	/// Occurs when the user commits changes to the RibbonDatePicker.
	/// </summary>
	[C1Localization.C1Category("Behavior")]
	[C1Localization.C1Description("RibbonDatePicker.ChangeCommitted", "Occurs when the user commits changes to the RibbonDatePicker.")]
	public event EventHandler ChangeCommitted
	{
		add { SharedPicker.ShowCaption += value; }
		remove { if (SharedPicker != null) SharedPicker.ShowCaption -= value; }
	}

	/// <summary>
	/// Raises the <see cref="ChangeCommitted"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnChangeCommitted(EventArgs e)
	{
		var onChangeCommitted = SharedPicker.GetChangeCommittedHandler();
		if (onChangeCommitted != null) onChangeCommitted(this, e);
	}

	internal void RaiseChangeCommitted()
	{
		if (IsDisposed)
			return;

		OnChangeCommitted(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.ChangeCommitted);
	}

	#endregion

	#region ChangeCanceled

	/// <summary>
	/// Occurs when the user cancels changes to the RibbonDatePicker.
	/// </summary>
	[C1Localization.C1Category("Behavior")]
	[C1Localization.C1Description("RibbonDatePicker.ChangeCanceled", "Occurs when the user cancels changes to the RibbonDatePicker.")]
	public event EventHandler ChangeCanceled
	{
		add { SharedPicker.ShowImage += value; }
		remove { if (SharedPicker != null) SharedPicker.ShowImage -= value; }
	}

	/// <summary>
	/// Raises the <see cref="ChangeCanceled" /> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnChangeCanceled(EventArgs e)
	{
		var onChangeCanceled = SharedPicker.GetChangeCanceledHandler();
		if (onChangeCanceled != null) onChangeCanceled(this, e);
	}

	/// <summary>
	/// This raises ChangeCanceled, which is used when a value assignment changes nothing.
	/// </summary>
	internal void IsAvailable()
	{
		if (IsDisposed)
			return;

		OnChangeCanceled(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.ChangeCanceled);
	}

	#endregion

	#region ValueChanged

	/// <summary>
	/// Fires when the Value property changes.
	/// </summary>
	[C1Localization.C1Category("Action")]
	[C1Localization.C1Description("RibbonDatePicker.ValueChanged", "Fires when the Value property changes.")]
	public event EventHandler ValueChanged
	{
		add { SharedPicker.ImageRelation += value; }
		remove { if (SharedPicker != null) SharedPicker.ImageRelation -= value; }
	}

	/// <summary>
	/// Raises the <see cref="ValueChanged"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnValueChanged(EventArgs e)
	{
		var onValueChanged = SharedPicker.GetValueChangedHandler();
		if (onValueChanged != null) onValueChanged(this, e);
	}

	/// <summary>
	/// ValueChanged is raised after the shared state has been updated, so handlers read the new
	/// value.
	/// </summary>
	internal void RaiseValueChanged()
	{
		if (IsDisposed)
			return;

		OnValueChanged(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.ValueChanged);
	}

	#endregion

	#region PrepareTimeFormat

	/// <summary>
	/// Fires when the DateFormat property is recreated.
	/// </summary>
	[C1Localization.C1Category("Format")]
	[C1Localization.C1Description("RibbonDatePicker.PrepareTimeFormat", "Fires when the DateFormat property is recreated.")]
	public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateFormat
	{
		add { SharedPicker.GroupSizing += value; }
		remove { if (SharedPicker != null) SharedPicker.GroupSizing -= value; }
	}

	/// <summary>
	/// Raises the <see cref="PrepareDateFormat"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnPrepareDateFormat(PrepareDateTimeFormatEventArgs e)
	{
		var onPrepareDateFormat = SharedPicker.GetDateFormatHandler(); 
		if (onPrepareDateFormat != null) onPrepareDateFormat(this, e);
	}

	/// <summary>
	/// Handlers receive the live DateFormat object, so changes they make to it affect later parsing
	/// in Text.
	/// </summary>
	internal void RaisePrepareDateFormat()
	{
		if (IsDisposed)
			return;

		OnPrepareDateFormat(new PrepareDateTimeFormatEventArgs(DateFormat));
	}

	#endregion

	#region FormatChanged

	/// <summary>
	/// Fires when the Format property changes.
	/// </summary>
	[C1Localization.C1Category("PropertyChanged", "Property Changed")]
	[C1Localization.C1Description("RibbonDatePicker.FormatChanged", "Fires when the Format property changes.")]
	public event EventHandler FormatChanged
	{
		add { SharedPicker.Tag += value; }
		remove { if (SharedPicker != null) SharedPicker.Tag -= value; }
	}

	/// <summary>
	/// Raises the <see cref="FormatChanged"/> event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnFormatChanged(EventArgs e)
	{
		var onFormatChanged = SharedPicker.GetFormatChangedHandler();
		if (onFormatChanged != null) onFormatChanged(this, e);
	}

	/// <summary>
	/// Unlike the other raisers, this sends no ribbon-wide notification.
	/// </summary>
	internal void RaiseFormatChanged()
	{
		if (IsDisposed)
			return;

		OnFormatChanged(EventArgs.Empty);
	}

	#endregion

	#endregion

	#region Handel and Native Access

	/// <summary>
	/// Gets the element object associated with this component.
	/// </summary>
	internal CalendarHost HostElement
	{
		// The cast holds because InitializeItem always assigns a CalendarHost.
		get { return (CalendarHost)XRibbonElement; }
	}

	private SharedDatePicker SharedPicker
	{
		// The cast holds because InitializeEvents always assigns a SharedDatePicker.
		get { return (SharedDatePicker)SharedItem; }
	}
	#endregion

	#region UIA API

	/// <summary>
	/// A new list and button wrapper are built on each read, so the single drop-down button never
	/// keeps an identity across calls.
	/// </summary>
	IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
	{
		get
		{
			var list = new List<UiaItem>();
			UiaButton dropDownButton = new UiaButton((C1.Win.Accessibility.UiaItemContainer)AccessibilityItem, HostElement.CheckButton, HostElement.CheckButton);
			list.Add(dropDownButton);
			return list;
		}
	}

	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
	{
		// Only two states are reported; the partial and leaf states are never used.
		get { return DroppedDown ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed; }
	}

	string IValueProvider.Value
	{
		get { return this.Text; }
	}

	bool IValueProvider.IsReadOnly
	{
		get { return this.ReadOnly; }
	}

	void IValueProvider.SetValue(string value)
	{
		// Screen-reader input goes through the same Text parsing, so unparsable text clears the
		// value.
		this.Text = value;
	}

	/// <summary>
	/// Expand and Collapse both toggle, so calling Expand while already expanded closes the
	/// drop-down. Callers should check ExpandCollapseState first.
	/// </summary>
	void IExpandCollapseProvider.Expand()
	{
		this.DropDownElement.ToggleDropDown();
	}

	void IExpandCollapseProvider.Collapse()
	{
		this.DropDownElement.ToggleDropDown();
	}

	bool ISelectionProvider.CanSelectMultiple
	{
		get { return false; }
	}

	bool ISelectionProvider.IsSelectionRequired
	{
		get { return false; }
	}

	/// <summary>
	/// The selection is always empty, which is allowed because IsSelectionRequired is false.
	/// </summary>
	IRawElementProviderSimple[] ISelectionProvider.GetSelection()
	{
		return new IRawElementProviderSimple[0];
	}

	#endregion
}
