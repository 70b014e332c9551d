using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

using TextImageRelation = C1.Win.Ribbon.TextImageRelation;

/// <summary>
/// Provides a text box that enables a user to select time, and to display time, in an individual, specified style.
/// </summary>
[DefaultEvent("ValueChanged")]
internal class RibbonTimePicker : ImageRibbonItem
{
	#region ** constructor & destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTimePicker"/> class.
	/// </summary>
	public RibbonTimePicker() : base(null, null)
	{
	}

	#endregion end of ** constructor & destructor

	#region ** methods

	/// <summary>
	/// Creates the element that displays this item.
	/// </summary>
	internal override void InitializeItem()
	{
		// InitializeItem creates the display element and InitializeEvents creates the shared state
		// from it. _ui and _value cast these base-class slots, so both must exist before any
		// property or event accessor is used.
		XRibbonElement = new ActivatedLicense(this);
	}

	internal override void InitializeEvents()
	{
		// The shared state is built around the element created in InitializeItem.
		SharedItem = new SharedTimePicker(_ui);
	}

	/// <summary>
	/// Initializes a new <see cref="RibbonTimePicker"/> control.
	///   <para><b>InitializeNew</b> sets the initial values for properties .</para>
	/// </summary>
	/// <param name="collection">The parent collection.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void InitializeNew(RibbonItemCollection2 collection)
	{
		Label = Strings.MiscStrings.TimePicker;
	}

	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.TimePicker;
	}

	internal override string GetTextLabel()
	{
		return Label;
	}

	/// <summary>
	///  Loads the ribbon item information(properties) from the previously serialized state.
	/// </summary>
	/// <param name="node">The state information.</param>
	/// <param name="rc">Object resolving ids to real references when reading from XmlDocument.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		((RibbonItem2)this).ReadXmlAttributes(node);

		string val = XmlUtil.Read(node, "value", string.Empty);
		// An absent or empty value attribute resets to null rather than to midnight. A present but
		// malformed value makes TimeSpan.Parse throw.
		if (val.Length > 0)
			Value = TimeSpan.Parse(val);
		else
			ResetValue();
		Label = XmlUtil.Read(node, "label", string.Empty);
		// Each default here matches the default passed to XmlUtil.Write in Save, so attributes
		// omitted at save time come back as the same values: -1 label width, 0 gap, 70 text width,
		// 500 and 150 ms spin timings.
		LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
		KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
		CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
		GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
		TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 70);
		ReadOnly = XmlUtil.Read(node, "readOnly", false);
		// Left alignment is never written by Save, so a missing attribute means Left. A name that
		// is not a HorizontalAlignment member makes Enum.Parse throw.
		val = XmlUtil.Read(node, "textAlign", string.Empty);
		if (val.Length > 0)
			TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val);
		else
			TextAlign = HorizontalAlignment.Left;
		Format = XmlUtil.Read(node, "format", string.Empty);
		SpinButtonPressDelay = XmlUtil.Read(node, "spinButtonPressDelay", 500);
		SpinButtonPressInterval = XmlUtil.Read(node, "spinButtonPressInterval", 150);

		// The type-specific attributes are read after the base ones, so the later call works on
		// the item with its values already restored. Save follows the same order.
		ReadXmlAttributes(node);
	}

	/// <summary>
	///  Saves the ribbon item information(properties) to the specified XmlWriter.
	/// </summary>
	/// <param name="writer">Used to write XML data to a stream, file, or text reader.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("timePicker");
		((RibbonItem2)this).WriteXmlAttributes(writer);

		if (ShouldSerializeValue())
			writer.WriteAttributeString("value", Value.ToString());
		XmlUtil.Write(writer, "label", Label, string.Empty);
		XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
		XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
		XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
		XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
		XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 70);
		XmlUtil.Write(writer, "readOnly", ReadOnly, false);
		// Left is the default and is omitted, which matches the fallback in Load.
		if (TextAlign != HorizontalAlignment.Left)
			writer.WriteAttributeString("textAlign", TextAlign.ToString());
		XmlUtil.Write(writer, "format", Format, string.Empty);
		XmlUtil.Write(writer, "spinButtonPressDelay", SpinButtonPressDelay, 500);
		XmlUtil.Write(writer, "spinButtonPressInterval", SpinButtonPressInterval, 150);

		WriteXmlAttributes(writer);
		writer.WriteEndElement();
	}

	#endregion end of ** methods.

	#region ** properties

	/// <summary>
	/// Gets or sets a value indicating whether the item should be displayed in the
	/// quick access toolbar. This property can be useful if user can redefine it
	/// himself in run-time.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public override bool CanBeAddedToQat
	{
		get { return base.CanBeAddedToQat; }
		set { base.CanBeAddedToQat = value; }
	}

	/// <summary>
	/// Gets or sets the label used to identify this RibbonTimePicker.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonTimePicker.Label", "Gets or sets the label used to identify this RibbonTimePicker.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string Label
	{
		get { return _value.Label; }
		set { _value.Label = value; }
	}

	/// <summary>
	/// The width of the text label. Set to -1 to let the label calculate width automatically.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonTimePicker.LabelWidth", "The width of the text label. Set to -1 to let the label calculate width automatically.")]
	[DefaultValue(-1)]
	[Localizable(true)]
	public int LabelWidth
	{
		get { return _value.Index2; }
		set { _value.Index2 = value; }
	}

	/// <summary>
	/// Gets or sets the KeyTip providing keyboard access to a RibbonTimePicker.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonTimePicker.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string KeyTip
	{
		get { return _value.UpperText; }
		set { _value.UpperText = value; }
	}

	/// <summary>
	/// Gets or sets the gap between the label and text area when this RibbonTimePicker appears on a RibbonGroup.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonTimePicker.GapBeforeTextArea", "Gets or sets the gap between the label and text area when this RibbonTimePicker appears on a RibbonGroup.")]
	[DefaultValue(0)]
	[Localizable(true)]
	public int GapBeforeTextArea
	{
		get { return _value.IsVisible; }
		set { _value.IsVisible = value; }
	}

	/// <summary>
	/// Gets or sets the text stored in this RibbonTimePicker.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Bindable(false)]
	[Localizable(false)]
	public string Text
	{
		get { return _ui.Text; }
		set
		{
			// Null is treated as an empty string, which makes the value null.
			if (value == null) value = string.Empty;
			// Assigning the current text does nothing, so no ValueChanged is raised for a no-op;
			// null has already been turned into an empty string and compares as such.
			if (Text != value)
			{
				DateTime dt;
				// NoCurrentDateDefault makes a time-only string parse onto 0001-01-01 instead of
				// today, and only TimeOfDay is kept. An empty or unparsable string sets
				// ValueIsNull rather than throwing, so Text never raises a format error.
				if (value.Length > 0 && DateTime.TryParse(value, TimeFormat, DateTimeStyles.NoCurrentDateDefault, out dt))
				{
					this.Value = dt.TimeOfDay;
				}
				else
				{
					this.ValueIsNull = true;
				}
			}
		}
	}

	/// <summary>
	/// The text held in shared state is copied onto the newly bound element, and TextChanged is
	/// then raised so listeners pick up the text now shown.
	/// </summary>
	internal void BindElement(ActivatedLicense element)
	{
		_value.CopyTextToOthers(element);
		RaiseTextChanged();
	}

	/// <summary>
	/// Gets or sets the width of RibbonTimePicker's text area.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonTimePicker.TextAreaWidth", "Gets or sets the width of RibbonTimePicker's text area.")]
	[DefaultValue(70)]
	[Localizable(true)]
	public int TextAreaWidth
	{
		get { return _value.IsParentEnabled; }
		set { _value.IsParentEnabled = value; }
	}

	/// <summary>
	/// Textual cue, or tip, to prompt the user for information.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonTimePicker.CueBanner", "Textual cue, or tip, to prompt the user for information.")]
	[DefaultValue("")]
	[Localizable(true)]
	public string CueBanner
	{
		get { return _value.IsEffectivelyVisible; }
		set { _value.IsEffectivelyVisible = value; }
	}

	/// <summary>
	/// Gets or sets how text is aligned in the RibbonTimePicker.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("RibbonTimePicker.TextAlign", "Gets or sets how text is aligned in the RibbonTimePicker.")]
        [DefaultValue(HorizontalAlignment.Left)]
	[Localizable(true)]
	public HorizontalAlignment TextAlign
	{
		get { return _value.IsLocked; }
		set { _value.IsLocked = value; }
	}

	/// <summary>
	/// The time value assigned to the component.
	/// </summary>
	/// <remarks>
	/// Value ignores the date part of a DateTime instance if it is assigned, so that Value.Ticks is always the time (TimeOfDay).
	/// </remarks>
	[C1Category("Data")]
	[C1Description("RibbonTimePicker.Value", "The time value assigned to the component.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[Bindable(true)]
	public TimeSpan Value
	{
		get
		{
			return _value.Time.TimeOfDay;
		}
		set
		{
			// The TimeSpan is added to the earliest supported date, so the stored DateTime always
			// carries a fixed date part and Value reads it back through TimeOfDay. Assigning
			// 1.02:30:00 rolls into the next day, and the getter then returns 02:30:00.
			var date = DisplayHelpers.GetMinSupportedDate().Add(value);
			// A change is applied when the value is null or the stored time differs. Assigning the
			// same time again raises no ValueChanged; instead, when the shared state's check
			// returns true, ChangeCanceled is raised through IsAvailable.
			if (_value.UseCurrentTime || _value.Time != date)
				ApplyValue(false, date);
                else if (_value.GetMouseLeaveHandler())
                    IsAvailable();
		}
	}

	internal void ApplyValue(bool valueIsNull, DateTime value)
	{
		// A null value only sets the null flag and keeps the previous time in storage.
		// ValueChanged is raised in both branches, after the state is updated, so handlers see the
		// new value.
		if (valueIsNull)
			_value.UseCurrentTime = true;
		else
			_value.Time = value;
		RaiseValueChanged();
	}

	/// <summary>
	/// Indicates whether the value was never set which is how RibbonTimePicker's null value is indicated.
	/// </summary>
	[C1Category("Data")]
	[C1Description("RibbonTimePicker.ValueIsNull", "Indicates whether the selected time is null.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[DefaultValue(true)]
	public bool ValueIsNull
	{
		get
		{
			return _value.UseCurrentTime;
		}
		set
		{
			// ValueChanged is raised only on a real transition of the null flag; setting it to its
			// current state is silent.
			if (_value.UseCurrentTime != value)
			{
				_value.UseCurrentTime = value;
				RaiseValueChanged();
			}
		}
	}

	protected bool ShouldSerializeValue()
	{
		// Value is written only when it is not null, and Load treats a missing attribute as null,
		// so a null value round-trips through XML.
		return !ValueIsNull;
	}

	protected void ResetValue()
	{
		ValueIsNull = true;
	}

	/// <summary>
	/// Gets a DateTimeFormatInfo instance containing the formatting information for displaying time instances.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public DateTimeFormatInfo TimeFormat
	{
		get
		{
			return _ui.DateFormatInfo;
		}
	}

	/// <summary>
	/// Gets or sets the custom time format string.
	/// </summary>
	[C1Category("Format")]
	[C1Description("RibbonTimePicker.Format", "The custom time format string.")]
	[DefaultValue("")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[Localizable(true)]
	public string Format
	{
		get { return _value.Tooltip; }
		set
		{
			// Null is stored as empty, so Format never returns null and the length checks in
			// StandardFormat cannot fail. FormatChanged is raised only when the text actually
			// changes.
			if (value == null) value = string.Empty;
			if (Format != value)
			{
				_value.Tooltip = value;
				RaiseFormatChanged();
			}
		}
	}

	/// <summary>
	/// Sets the standard time format.
	/// </summary>
	[C1Category("Format")]
	[C1Description("RibbonTimePicker.StandardFormat", "Sets the standard time format.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonTimeFormat StandardFormat
	{
		get
		{
			string format = Format;
			// An empty format and "t" both count as ShortTime, so a ShortTime picker can store
			// either form; StandardFormat reports ShortTime in both cases.
			if (format.Length == 0 || format == "t")
				return RibbonTimeFormat.ShortTime;
			if (format == "T")
				return RibbonTimeFormat.LongTime;
			return RibbonTimeFormat.Custom;
		}
		set
		{
			switch (value)
			{
			// Choosing ShortTime keeps an existing "t" and otherwise clears the format to empty,
			// so no FormatChanged is raised when the format already means short time.
			case RibbonTimeFormat.ShortTime:
				if (Format != "t")
					Format = string.Empty;
				break;
			// Setting Custom matches no case and leaves Format unchanged; a custom pattern has to
			// be set through Format.
			case RibbonTimeFormat.LongTime:
				Format = "T";
				break;
			}
		}
	}

	/// <summary>
	/// StandardFormat is derived from Format, which is already serialized, so writing it too would
	/// store the same setting twice.
	/// </summary>
	protected bool ShouldSerializeStandardFormat()
	{
		return false;
	}

	/// <summary>
	/// The interval before the spin buttons start firing click events, in milliseconds.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
	[DefaultValue(500)]
	public int SpinButtonPressDelay
	{
		get { return _value.ListWidth; }
		set
		{
			// Negative delays are clamped to zero, so a value read back from XML can never be
			// below zero.
			if (value < 0) value = 0;
			_value.ListWidth = value;
		}
	}

	/// <summary>
	/// The interval between clicks when the spin buttons are kept pressed, in milliseconds.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
	[DefaultValue(150)]
	public int SpinButtonPressInterval
	{
		get { return _value.ListHeight; }
		set
		{
			// Negative intervals are clamped to zero, as for the press delay.
			if (value < 0) value = 0;
			_value.ListHeight = value;
		}
	}

	/// <summary>
	/// Indicates whether the contents of the component can be changed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")]
	[DefaultValue(false)]
	public bool ReadOnly
	{
		get { return _value.ShowDropDown; }
		set { _value.ShowDropDown = value; }
	}

	/// <summary>
	/// Gets or sets the Windows ContextMenuStrip associated with this control.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public ContextMenuStrip ContextMenuStrip
	{
		get { return _value.Icons; }
		set { _value.Icons = value; }
	}

	/// <summary>
	/// Provides access to the inner TextBox instance.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public TextBox TextBox
	{
		get { return _ui.TextBox; }
	}

	/// <summary>
	/// Not supported.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Image LargeImage
	{
		// An image is not supported: the getter always returns null and assignments are discarded.
		get { return null; }
		set { }
	}

	/// <summary>
	/// Not supported.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override TextImageRelation TextImageRelation
	{
		// The setter discards the value, so the relation is always reported as Automatic.
		get { return TextImageRelation.Automatic; }
		set { }
	}

	private ActivatedLicense _ui
	{
		get { return (ActivatedLicense)XRibbonElement; }
	}

	private SharedTimePicker _value
	{
		get { return (SharedTimePicker)SharedItem; }
	}

	#endregion end of ** properties.

	#region ** events

	#region focus
	/// <summary>
	/// Occurs when the RibbonTimePicker receives focus.
	/// </summary>
	[C1Category("Focus")]
	[C1Description("RibbonTimePicker.GotFocus", "Occurs when the RibbonTimePicker receives focus.")]
	public event EventHandler GotFocus
	{
		add
		{
			_value.MouseEntered += value;
		}
		remove
		{
			// Removal tolerates a missing shared state and does nothing; adding has no such check.
			// The same pattern holds for every event below.
			if (_value != null)
				_value.MouseEntered -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="GotFocus"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnGotFocus(EventArgs e)
	{
		EventHandler handler = _value.GetGotFocusHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseMouseEnter()
	{
		// Every Raise method does nothing once the item is disposed, so late UI callbacks cannot
		// reach handlers of a disposed item.
		if (IsDisposed)
			return;
		OnGotFocus(EventArgs.Empty);
		// The local handler runs before the ribbon-level notification. The key, format and
		// spin-button events raise no ribbon notification.
		NotifyRibbonEvent(RibbonEventType.GotFocus);
	}

	/// <summary>
	/// Occurs when the RibbonTimePicker loses focus.
	/// </summary>
	[C1Category("Focus")]
	[C1Description("RibbonTimePicker.LostFocus", "Occurs when the RibbonTimePicker loses focus.")]
	public event EventHandler LostFocus
	{
		add
		{
			_value.MouseLeft += value;
		}
		remove
		{
			if (_value != null)
				_value.MouseLeft -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="LostFocus"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnLostFocus(EventArgs e)
	{
		EventHandler handler = _value.GetLostFocusHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseMouseLeave()
	{
		if (IsDisposed)
			return;
		OnLostFocus(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.LostFocus);
	}
	#endregion focus

	#region key
	/// <summary>
	/// Occurs when a key is first pressed.
	/// </summary>
	[C1Category("Key")]
	[C1Description("RibbonTimePicker.KeyDown", "Occurs when a key is first pressed.")]
	public event KeyEventHandler KeyDown
	{
		add
		{
			_value.KeyDownRaised += value;
		}
		remove
		{
			if (_value != null)
				_value.KeyDownRaised -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="KeyDown"/> event.
	/// </summary>
	/// <param name="e">The <see cref="KeyEventArgs"/> object containing event data.</param>
	protected virtual void OnKeyDown(KeyEventArgs e)
	{
		KeyEventHandler handler = _value.GetKeyDownHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseKeyDown(KeyEventArgs e)
	{
		if (IsDisposed)
			return;
		OnKeyDown(e);
	}

	/// <summary>Occurs when the user presses and releases a key.</summary>
	[C1Category("Key")]
	[C1Description("RibbonTimePicker.KeyPress", "Occurs when the user presses and releases a key.")]
	public event KeyPressEventHandler KeyPress
	{
		add
		{
			_value.KeyPressRaised += value;
		}
		remove
		{
			if (_value != null)
				_value.KeyPressRaised -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="KeyPress"/> event.
	/// </summary>
	/// <param name="e">The <see cref="KeyPressEventArgs"/> object containing event data.</param>
	protected virtual void OnKeyPress(KeyPressEventArgs e)
	{
		KeyPressEventHandler handler = _value.GetKeyPressHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseKeyPress(KeyPressEventArgs e)
	{
		if (IsDisposed)
			return;
		OnKeyPress(e);
	}

	/// <summary>
	/// Occurs when a key is released.
	/// </summary>
	[C1Category("Key")]
	[C1Description("RibbonTimePicker.KeyUp", "Occurs when a key is released.")]
	public event KeyEventHandler KeyUp
	{
		add
		{
			_value.KeyUpRaised += value;
		}
		remove
		{
			if (_value != null)
				_value.KeyUpRaised -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="KeyUp"/> event.
	/// </summary>
	/// <param name="e">The <see cref="KeyEventArgs"/> object containing event data.</param>
	protected virtual void OnKeyUp(KeyEventArgs e)
	{
		KeyEventHandler handler = _value.GetKeyUpHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseKeyUp(KeyEventArgs e)
	{
		if (IsDisposed)
			return;
		OnKeyUp(e);
	}
	#endregion key

	#region propertychanged

	/// <summary>
	/// Occurs when the Text Property value changes.
	/// </summary>
	[C1Category("PropertyChanged", "Property Changed")]
	[C1Description("RibbonTimePicker.TextChanged", "Event raised when the text is changed.")]
	public event EventHandler TextChanged
	{
		add
		{
			_value.ToolTipText += value;
		}
		remove
		{
			if (_value != null)
				_value.ToolTipText -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="TextChanged"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnTextChanged(EventArgs e)
	{
		EventHandler handler = _value.GetTextChangedHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseTextChanged()
	{
		if (IsDisposed)
			return;
		OnTextChanged(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.TextChanged);
	}
	#endregion propertychanged

	#region action

	/// <summary>
	/// Occurs when a chosen RibbonTimePicker commits changes to the Value.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.ChangeCommitted", "Occurs when the user commits changes to the RibbonTimePicker.")]
	public event EventHandler ChangeCommitted
	{
		add
		{
			_value.ShowCaption += value;
		}
		remove
		{
			if (_value != null)
				_value.ShowCaption -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="ChangeCommitted"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnChangeCommitted(EventArgs e)
	{
		EventHandler handler = _value.GetChangeCommittedHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseChangeCommitted()
	{
		if (IsDisposed)
			return;
		OnChangeCommitted(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.ChangeCommitted);
	}

	/// <summary>
	/// Occurs when a chosen RibbonTimePicker cancels changes to the Value.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.ChangeCanceled", "Occurs when the user cancels changes to the RibbonTimePicker.")]
	public event EventHandler ChangeCanceled
	{
		add
		{
			_value.ShowImage += value;
		}
		remove
		{
			if (_value != null)
				_value.ShowImage -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="ChangeCanceled"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnChangeCanceled(EventArgs e)
	{
		EventHandler handler = _value.GetChangeCanceledHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void IsAvailable()
	{
		if (IsDisposed)
			return;
		OnChangeCanceled(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.ChangeCanceled);
	}

	/// <summary>
	/// Fires when the Value property changes.
	/// </summary>
	[C1Category("Action")]
	[C1Description("RibbonTimePicker.ValueChanged", "Fires when the Value property changes.")]
	public event EventHandler ValueChanged
	{
		add
		{
			_value.ImageRelation += value;
		}
		remove
		{
			if (_value != null)
				_value.ImageRelation -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="ValueChanged"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnValueChanged(EventArgs e)
	{
		EventHandler handler = _value.GetValueChangedHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseValueChanged()
	{
		if (IsDisposed)
			return;
		OnValueChanged(EventArgs.Empty);
		NotifyRibbonEvent(RibbonEventType.ValueChanged);
	}
	#endregion action

	#region format

	/// <summary>
	/// Fires when the TimeFormat property is recreated.
	/// </summary>
	[C1Category("Format")]
	[C1Description("RibbonTimePicker.PrepareTimeFormat", "Fires when the TimeFormat property is recreated.")]
	public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareTimeFormat
	{
		add
		{
			_value.GroupSizing += value;
		}
		remove
		{
			if (_value != null)
				_value.GroupSizing -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="PrepareTimeFormat"/> event.
	/// </summary>
	/// <param name="e">The <see cref="PrepareDateTimeFormatEventArgs"/> object containing event data.</param>
	protected virtual void OnPrepareTimeFormat(PrepareDateTimeFormatEventArgs e)
	{
		EventHandler<PrepareDateTimeFormatEventArgs> handler = _value.GetPrepareTimeFormatHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaisePrepareTimeFormat()
	{
		if (IsDisposed)
			return;
		// The event arguments wrap the live TimeFormat instance, so changes a handler makes to it
		// apply to this picker's formatting.
		OnPrepareTimeFormat(new PrepareDateTimeFormatEventArgs(TimeFormat));
	}

	/// <summary>
	/// Fires when the Format property changes.
	/// </summary>
	[C1Category("PropertyChanged", "Property Changed")]
	[C1Description("RibbonTimePicker.FormatChanged", "Fires when the Format property changes.")]
	public event EventHandler FormatChanged
	{
		add
		{
			_value.Tag += value;
		}
		remove
		{
			if (_value != null)
				_value.Tag -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="FormatChanged"/> event.
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> object containing event data.</param>
	protected virtual void OnFormatChanged(EventArgs e)
	{
		EventHandler handler = _value.GetFormatChangedHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseFormatChanged()
	{
		if (IsDisposed)
			return;
		OnFormatChanged(EventArgs.Empty);
	}
	#endregion format

	#region others

	/// <summary>
	/// Occurs when the up/down buttons are clicked but before their built-in processing.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("RibbonTimePicker.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
	public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick
	{
		add
		{
			_value.Index += value;
		}
		remove
		{
			if (_value != null)
				_value.Index -= value;
		}
	}

	/// <summary>
	/// Raises the <see cref="SpinButtonClick"/> event.
	/// </summary>
	/// <param name="e">The <see cref="SpinButtonClickEventArgs"/> object containing event data.</param>
	protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
	{
		EventHandler<SpinButtonClickEventArgs> handler = _value.GetSpinButtonClickHandler();
		if (handler != null)
			handler(this, e);
	}

	internal void RaiseSpinButtonClick(SpinButtonClickEventArgs e)
	{
		if (IsDisposed)
			return;
		OnSpinButtonClick(e);
	}

	/// <summary>
	/// Increment the selected time unit by one.
	/// </summary>
	public void UpButton()
	{
		// The call is ignored while the element is not effectively enabled, so calling it from
		// code cannot change the time of a disabled picker.
		if (RibbonHelpers.IsEffectivelyEnabled(XRibbonElement))
			_ui.SpinUp();
	}

	/// <summary>
	/// Decrement the selected time unit by one.
	/// </summary>
	public void DownButton()
	{
		// Ignored while the element is not effectively enabled, as for UpButton.
		if (RibbonHelpers.IsEffectivelyEnabled(XRibbonElement))
			_ui.SpinDown();
	}

	#endregion others
	#endregion end of ** events.
}
