using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a time picker item on a <see cref="RibbonGroup"/>.
	/// </summary>
	/// <remarks>
	/// The <see cref="RibbonTimePicker"/> consists of a <see cref="TextBox"/> and a 
	/// up/down spin button control. Its value is a <b>TimeSpan</b> value.
	/// </remarks>
	[DefaultEvent("ValueChanged")]
	internal class RibbonTimePicker : RibbonIconItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonTimePicker"/> class.
		/// </summary>
		public RibbonTimePicker()
			: base(null, null)
		{
		}
        internal override void CreateVisualElement()
        {
            XRibbonElement = new TimePickerElement(this);
        }
        internal override void CreateSharedItem()
		{
			base.SharedItem = new SharedTimePicker(VisualElement);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Required by design.")]
		public override void InitializeNew(RibbonItemCollection collection)
		{
			Label = Strings.MiscStrings.TimePicker;
		}
        internal override RibbonItemTypeCode GetItemTypeCode()
		{
			return RibbonItemTypeCode.TimePicker;
		}
        internal override string GetAccessibleNameInternal()
		{
			return Label;
		}
		#region Serialization
		#region ** Load
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Required by design.")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Required by design.")]
		public override void Load(XmlNode node, ISupportDeserialization rc)
		{
			base.Load(node);
			// Load RibbonTimePicker specific properties
			string val = XmlUtil.Read(node, "value", String.Empty);
			// A missing or empty "value" attribute means the saved item had no time; Save writes
			// the attribute only when the value is non-null.
			if (val.Length > 0)
			{
				// TimeSpan.Parse throws on malformed text, which aborts the rest of the load.
				Value = System.TimeSpan.Parse(val);
			}
			else
			{
				ResetValue();
			}

			// Every attribute default here matches the default passed to XmlUtil.Write in Save, so
			// an attribute omitted at its default reads back the same.
			Label = XmlUtil.Read(node, "label", String.Empty);
			LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
			KeyTip = XmlUtil.Read(node, "keyTip", String.Empty);
			CueBanner = XmlUtil.Read(node, "cueBanner", String.Empty);
			GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
			TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 70);
			ReadOnly = XmlUtil.Read(node, "readOnly", false);
			val = XmlUtil.Read(node, "textAlign", String.Empty);
			if (val.Length > 0)
			{
				// Enum.Parse is case-sensitive and throws on a name that is not a
				// HorizontalAlignment member.
				TextAlign = (System.Windows.Forms.HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val);
			}
			else
			{
				TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			}
			Format = XmlUtil.Read(node, "format", String.Empty);
			SpinButtonPressDelay = XmlUtil.Read(node, "spinButtonPressDelay", 500);
			SpinButtonPressInterval = XmlUtil.Read(node, "spinButtonPressInterval", 150);
			// Load common RibbonItem properties
			LoadItemProps(node);
		}
		#endregion
		#region ** Save
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Required by design.")]
		public override void Save(XmlWriter writer)
		{
			// Common item properties are written before the time picker attributes, and
			// SaveToWriterFinal must come after them while the element is still open.
			writer.WriteStartElement("timePicker");
			// Save common RibbonItem properties
			base.SaveToWriter(writer);
			// Save RibbonTimePicker specific properties
			if (ShouldSerializeValue())
			{
                // TimeSpan.ToString gives the invariant "c" form, e.g. 14:30:00, which
                // TimeSpan.Parse in Load reads back.
                writer.WriteAttributeString("value", Value.ToString());
			}
            XmlUtil.Write(writer, "label", Label, String.Empty);
			XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "keyTip", KeyTip, String.Empty);
			XmlUtil.Write(writer, "cueBanner", CueBanner, String.Empty);
			XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
			XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 70);
			XmlUtil.Write(writer, "readOnly", ReadOnly, false);
			// Left is the default, so it is not written; Load falls back to Left when the
			// attribute is absent.
			if (TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
			{
                writer.WriteAttributeString("textAlign", TextAlign.ToString());
			}
            XmlUtil.Write(writer, "format", Format, String.Empty);
			XmlUtil.Write(writer, "spinButtonPressDelay", SpinButtonPressDelay, 500);
			XmlUtil.Write(writer, "spinButtonPressInterval", SpinButtonPressInterval, 150);
			// Save common RibbonItem properties and backstage view info
			base.SaveToWriterFinal(writer);
			writer.WriteEndElement();
		}
    #endregion
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets a value indicating whether the item can be added to 
		/// the Quick Access Toolbar.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool CanBeAddedToQat
		{
			get
			{
				return base.CanBeAddedToQat;
			}
			set
			{
				base.CanBeAddedToQat = value;
			}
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
			get { return SharedItem.Label; }
			set { SharedItem.Label = value; }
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
			get { return SharedItem.LabelWidth; }
			set { SharedItem.LabelWidth = value; }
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
			get { return SharedItem.KeyTip; }
			set { SharedItem.KeyTip = value; }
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
			get { return SharedItem.GapBeforeTextArea; }
			set { SharedItem.GapBeforeTextArea = value; }
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Localizable(false)]
		public new string Text
		{
			get { return VisualElement.Text; }
			set
			{
				// Null is treated as an empty string, which clears the value.
				if (value == null)
				{
					value = String.Empty;
				}
				// Assigning the text already shown does nothing, so no value or null-state change
				// is raised for it.
				if (Text != value)
				{
					DateTime dt;
					// An empty string never reaches TryParse and clears the value.
					// NoCurrentDateDefault keeps a time-only string from picking up today's date,
					// so only TimeOfDay is taken from the result; unparsable text also clears the
					// value instead of throwing.
					if (value.Length > 0 && DateTime.TryParse(
						value, TimeFormat, DateTimeStyles.NoCurrentDateDefault, out dt))
					{
						Value = dt.TimeOfDay;
					}
					else
					{
						ValueIsNull = true;
					}
				}
			}
		}
		/// <summary>
		/// Copies the text from the given element into the shared item, then raises TextChanged for
		/// this item.
		/// </summary>
		internal void SetText(TimePickerElement input)
		{
			SharedItem.SetText(input);
			OnTextChanged(); 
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
			get { return SharedItem.TextAreaWidth; }
			set { SharedItem.TextAreaWidth = value; }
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
			get { return SharedItem.CueBanner; }
			set { SharedItem.CueBanner = value; }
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
			get { return SharedItem.TextAlign; }
			set { SharedItem.TextAlign = value; }
		}
		/// <summary>
		/// The time value assigned to the component.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonTimePicker.Value", "The time value assigned to the component.")]
		[Bindable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public TimeSpan Value
		{
			get { return SharedItem.Value.TimeOfDay; }
			set
			{
				// The time is stored as a DateTime on a fixed zero date, and the getter returns
				// only TimeOfDay. A span of a day or more therefore rolls onto a later date, and
				// the getter gives back only the part within the day, e.g. 1.02:30:00 reads back
				// as 02:30:00.
				DateTime dt = DateUtil.GetZeroDate().Add(value);
				// A null value is always replaced, even when the stored date equals the new one,
				// because only SetValue clears the null state.
				if (SharedItem.ValueIsNull || SharedItem.Value != dt)
				{
					SetValue(false, dt);
				}
				else
				{
					// Setting the same value while the typed text differs is treated as the user's
					// edit being thrown away, so ChangeCanceled is raised instead of ValueChanged.
					if (SharedItem.HasTextChanged())
						OnChangeCanceled();
				}
			}
		}
		/// <summary>
		/// Raises ValueChanged on every call, whether or not the stored value or null state
		/// actually differs; callers make that check themselves.
		/// </summary>
		internal void SetValue(bool isNull, DateTime dt)
		{
			if (isNull)
			{
				// The stored DateTime is left as it was; only the null flag changes.
				SharedItem.ValueIsNull = true;				
			}
			else
			{
				SharedItem.Value = dt;
			}
			OnValueChanged();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the current <see cref="Value"/> is null.
		/// </summary>
		[C1Category("Data")]
		[C1Description("RibbonTimePicker.ValueIsNull", "Indicates whether the selected time is null.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(true)]
		public bool ValueIsNull
		{
			get { return SharedItem.ValueIsNull; }
			set
			{
				// Raises ValueChanged only on a real change of the flag, so ResetValue on an
				// already null item is silent.
				if (SharedItem.ValueIsNull != value)
				{
					SharedItem.ValueIsNull = value;
					OnValueChanged();
				}
			}
		}

        /// <summary>
        /// Gets the time format information, which will be used by <see cref="Text"/> property.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTimeFormatInfo TimeFormat
        {
            get
            {
                return VisualElement.TimeFormat;
            }
        }

        /// <summary>
        /// Gets or sets the custom output format for the <see cref="Text"/> property.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonTimePicker.Format", "The custom time format string.")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Localizable(true)]
        public string Format
        {
            get { return SharedItem.Format; }
            set
            {
                // Null is stored as an empty string, which StandardFormat reads as ShortTime.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (Format != value)
                {
                    SharedItem.Format = value;
                    OnFormatChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the standard output format used by the <see cref="Text"/> property.
        /// </summary>
        [C1Category("Format")]
        [C1Description("RibbonTimePicker.StandardFormat", "Sets the standard time format.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTimeFormat StandardFormat
        {
            get
            {
                string s = Format;
                // An empty Format and "t" both count as ShortTime, so ShortTime has two equivalent
                // stored forms.
                if (s.Length == 0 || s == "t")
                {
                    return RibbonTimeFormat.ShortTime;
                }
                if (s == "T")
                {
                    return RibbonTimeFormat.LongTime;
                }
                return RibbonTimeFormat.Custom;
            }
            set
            {
                switch (value)
                {
                    case RibbonTimeFormat.ShortTime:
                        // Keeps an explicit "t" rather than clearing it, so choosing ShortTime
                        // does not raise FormatChanged when the format is already short time.
                        if (Format != "t")
                        {
                            Format = String.Empty;
                        }
                        break;
                    case RibbonTimeFormat.LongTime:
                        // Custom has no case here: picking it leaves Format unchanged, and
                        // StandardFormat stays Custom only once Format holds some other string.
                        Format = "T";
                        break;
                }
            }
        }

        /// <summary>
        /// Determines whether the <see cref="StandardFormat"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// Always returns false.
        /// </returns>
        protected bool ShouldSerializeStandardFormat()
        {
            // StandardFormat is derived entirely from Format, which is persisted on its own, so
            // saving both would be redundant.
            return false;
        }
        /// <summary>
        /// Gets or sets the interval before the spin buttons start firing click events, in milliseconds.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTimePicker.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
        [DefaultValue(500)]
        public int SpinButtonPressDelay
        {
            get { return SharedItem.SpinButtonPressDelay; }
            set
            {
                // Negative delays are clamped to 0 rather than rejected.
                if (value < 0)
                    value = 0;
                SharedItem.SpinButtonPressDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets the interval between clicks when the spin buttons are kept pressed, in milliseconds.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTimePicker.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
        [DefaultValue(150)]
        public int SpinButtonPressInterval
        {
            get { return SharedItem.SpinButtonPressInterval; }
            set
            {
                // Negative intervals are clamped to 0 rather than rejected.
                if (value < 0)
                    value = 0;
                SharedItem.SpinButtonPressInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the contents of the component can be changed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTimePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return SharedItem.ReadOnly; }
            set { SharedItem.ReadOnly = value; }
        }
		#region Added in v2
		/// <summary>
		/// Gets or sets the <see cref="ContextMenuStrip"/> associated with this RibbonTimePicker.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ContextMenuStrip ContextMenuStrip
		{
			get { return SharedItem.ContextMenuStrip; }
			set { SharedItem.ContextMenuStrip = value; }
		}
		/// <summary>
        /// Gets the <see cref="System.Windows.Forms.TextBox"/> control in the <see cref="RibbonTimePicker"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get { return VisualElement.TextBox; }
		}
		#endregion
		#region Properties - Item Specific
		/// <summary>
		/// Gets or sets large image displayed on a RibbonGroup.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image LargeImage
		{
			// This item has no large image; assignments are ignored and the getter always returns
			// null.
			get { return null; }
			set { }
		}
		/// <summary>
		/// Gets or sets the position of the image and text relative to each other.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			// The layout is fixed; assignments are ignored.
			get { return TextImageRelation.Automatic; }
			set {  }
		} 
		#endregion
		#endregion

        #region Conditional serialization

        /// <summary>
        /// This method is called by the serializer every time it needs to check whether to serialize the <see cref="Value"/> property.
        /// </summary>
        /// <returns>A value that indicates whether the <see cref="Value"/> property must be serialized.</returns>
        /// <remarks>
        /// This method is not meant to be called in user code.
        /// </remarks>
        protected bool ShouldSerializeValue()
        {
            // A null value is left out of saved output, so loading it runs ResetValue and restores
            // the null state.
            return !ValueIsNull;
        }

        /// <summary>
        /// Resets the <see cref="Value"/> property, forcing it to be null.
        /// </summary>
        /// <remarks>
        /// This method is not meant to be called in user code.
        /// </remarks>
        protected void ResetValue()
        {
            ValueIsNull = true;
        }

        #endregion

		#region Events

		#region Focus Events
		#region GotFocus

		/// <summary>
		/// Occurs when the RibbonTimePicker receives focus.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonTimePicker.GotFocus", "Occurs when the RibbonTimePicker receives focus.")]
		public event EventHandler GotFocus
		{
			add
			{
				SharedItem.GotFocus += value;
			}
			remove
			{
				// Guarded because removal may happen after the shared item is gone; add has no
				// such guard and needs a shared item.
				if (SharedItem != null)
					SharedItem.GotFocus -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="GotFocus"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnGotFocus(EventArgs e)
		{
			EventHandler handler = SharedItem.GetGotFocusHandler();
			if (handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Nothing is raised once the item is disposed. The public event goes first, then the
		/// ribbon-wide item notification.
		/// </summary>
		internal void OnGotFocus()
		{
			if (!IsDisposed)
			{
                OnGotFocus(EventArgs.Empty);
				NotifyItemEvent(RibbonEventType.GotFocus);
			}
		}
		#endregion
		#region LostFocus

		/// <summary>
		/// Occurs when the RibbonTimePicker loses focus.
		/// </summary>
		[C1Category("Focus")]
		[C1Description("RibbonTimePicker.LostFocus", "Occurs when the RibbonTimePicker loses focus.")]
		public event EventHandler LostFocus
		{
			add
			{
				SharedItem.LostFocus += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.LostFocus -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="LostFocus"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnLostFocus(EventArgs e)
		{
			EventHandler handler = SharedItem.GetLostFocusHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void OnLostFocus()
		{
			if (!IsDisposed)
			{
                OnLostFocus(EventArgs.Empty);
				NotifyItemEvent(RibbonEventType.LostFocus);
			}
		}
		#endregion 
		#endregion
		#region Key Events
		#region KeyDown

		/// <summary>
		/// Occurs when a key is first pressed.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTimePicker.KeyDown", "Occurs when a key is first pressed.")]
		public event KeyEventHandler KeyDown
		{
			add
			{
				SharedItem.KeyDown += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.KeyDown -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			KeyEventHandler handler = SharedItem.GetKeyDownHandler();
			if (handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Key events only go to this item's handlers; unlike focus and change events, no
		/// ribbon-wide notification is sent.
		/// </summary>
		internal void RaiseKeyDown(KeyEventArgs e)
		{
			if (!IsDisposed)
			{
                OnKeyDown(e);
			}
		}
		#endregion
		#region KeyPress

		/// <summary>
		/// Occurs when the user presses and releases a key.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTimePicker.KeyPress", "Occurs when the user presses and releases a key.")]
		public event KeyPressEventHandler KeyPress
		{
			add
			{
				SharedItem.KeyPress += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.KeyPress -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyPress"/> event.
		/// </summary>
		/// <param name="e">A <see cref="KeyPressEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			KeyPressEventHandler handler = SharedItem.GetKeyPressHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			if (!IsDisposed)
			{
                OnKeyPress(e);
			}
		}
		#endregion
		#region KeyUp

		/// <summary>
		/// Occurs when a key is released.
		/// </summary>
		[C1Category("Key")]
		[C1Description("RibbonTimePicker.KeyUp", "Occurs when a key is released.")]
		public event KeyEventHandler KeyUp
		{
			add
			{
				SharedItem.KeyUp += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.KeyUp -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			KeyEventHandler handler = SharedItem.GetKeyUpHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void RaiseKeyUp(KeyEventArgs e)
		{
			if (!IsDisposed)
			{
                OnKeyUp(e);
			}
		}
		#endregion 
		#endregion
		#region PropertyChanged Events

		#region TextChanged
		/// <summary>
		/// Event raised when the text is changed.
		/// </summary>
		/// <remarks>
		/// Fires after the time entered in the text area changes.
		/// </remarks>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonTimePicker.TextChanged", "Event raised when the text is changed.")]
		public event EventHandler TextChanged
		{
			add
			{
				SharedItem.TextChanged += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.TextChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="TextChanged"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnTextChanged(EventArgs e)
		{
			EventHandler handler = SharedItem.GetTextChangedHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void OnTextChanged()
		{
			if (!IsDisposed)
			{
                OnTextChanged(EventArgs.Empty);
                NotifyItemEvent(RibbonEventType.TextChanged);
			}
		}
		#endregion
		#region ChangeCommitted
		/// <summary>
		/// Occurs when the user commits changes to the RibbonTimePicker.
		/// </summary>
		/// <remarks>
		/// Fires when the value or text is changed by the user using the spin buttons or the keyboard.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.ChangeCommitted", "Occurs when the user commits changes to the RibbonTimePicker.")]
		public event EventHandler ChangeCommitted
		{
			add
			{
				SharedItem.ChangeCommitted += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.ChangeCommitted -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ChangeCommitted"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnChangeCommitted(EventArgs e)
		{
			EventHandler handler = SharedItem.GetChangeCommittedHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void OnChangeCommitted()
		{
			if (!IsDisposed)
			{
                OnChangeCommitted(EventArgs.Empty);
                NotifyItemEvent(RibbonEventType.ChangeCommitted);
			}
		}
		#endregion
		#region ChangeCanceled
		/// <summary>
		/// Occurs when the user cancels changes to the RibbonTimePicker.
		/// </summary>
		/// <remarks>
		/// Fires when the user erases the input in the text area.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.ChangeCanceled", "Occurs when the user cancels changes to the RibbonTimePicker.")]
		public event EventHandler ChangeCanceled
		{
			add
			{
				SharedItem.ChangeCanceled += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.ChangeCanceled -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ChangeCanceled"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnChangeCanceled(EventArgs e)
		{
			EventHandler handler = SharedItem.GetChangeCanceledHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void OnChangeCanceled()
		{
			if (!IsDisposed)
			{
                OnChangeCanceled(EventArgs.Empty);
                NotifyItemEvent(RibbonEventType.ChangeCanceled);
			}
		}
		#endregion
		#region ValueChanged
		/// <summary>
		/// Fires when the Value property changes.
		/// </summary>
		/// <remarks>
		/// This occurs when the user picks a time on the spin buttons and the keyboard,
		/// when a new time is programmatically set or erases the input in the text area,
		/// and when the format property changes and a time is set.
		/// </remarks>
		[C1Category("Action")]
		[C1Description("RibbonTimePicker.ValueChanged", "Fires when the Value property changes.")]
		public event EventHandler ValueChanged
		{
			add
			{
				SharedItem.ValueChanged += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.ValueChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			EventHandler handler = SharedItem.GetValueChangedHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void OnValueChanged()
		{
			if (!IsDisposed)
			{
                OnValueChanged(EventArgs.Empty);
                NotifyItemEvent(RibbonEventType.ValueChanged);
			}
		}
		#endregion
		#region PrepareTimeFormat
		/// <summary>
		/// Fires when the TimeFormat property is recreated.
		/// </summary>
		/// <remarks>
		/// Has no affect if the <see cref="Format"/> property is not empty.
		/// </remarks>
		[C1Category("Format")]
		[C1Description("RibbonTimePicker.PrepareTimeFormat", "Fires when the TimeFormat property is recreated.")]
		public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareTimeFormat
		{
			add
			{
				SharedItem.PrepareTimeFormat += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.PrepareTimeFormat -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PrepareTimeFormat"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PrepareDateTimeFormatEventArgs"/> that contains the event data.</param>
		protected virtual void OnPrepareTimeFormat(PrepareDateTimeFormatEventArgs e)
		{
			EventHandler<PrepareDateTimeFormatEventArgs> handler = SharedItem.GetPrepareTimeFormatHandler();
			if (handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Handlers get the live TimeFormat object, so changes they make to it take effect in the
		/// format used for Text.
		/// </summary>
		internal void OnPrepareTimeFormat()
		{
			if (!IsDisposed)
			{
				OnPrepareTimeFormat(new PrepareDateTimeFormatEventArgs(TimeFormat));
			}
		}
		#endregion
		#region FormatChanged
		/// <summary>
		/// Fires when the Format property changes.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonTimePicker.FormatChanged", "Fires when the Format property changes.")]
		public event EventHandler FormatChanged
		{
			add
			{
				SharedItem.FormatChanged += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.FormatChanged -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="FormatChanged"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		protected virtual void OnFormatChanged(EventArgs e)
		{
			EventHandler handler = SharedItem.GetFormatChangedHandler();
			if (handler != null)
				handler(this, e);
		}
		/// <summary>
		/// Unlike ValueChanged, a format change sends no ribbon-wide item notification.
		/// </summary>
		internal void OnFormatChanged()
		{
			if (!IsDisposed)
			{
                OnFormatChanged(EventArgs.Empty);
			}
		}
		#endregion
		#region SpinButtonClick
		/// <summary>
		/// Fires when the up/down buttons are clicked, before their built-in processing.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTimePicker.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
		public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick
		{
			add
			{
				SharedItem.SpinButtonClick += value;
			}
			remove
			{
				if (SharedItem != null)
					SharedItem.SpinButtonClick -= value;
			}
		}

		/// <summary>
		/// Raises the <see cref="SpinButtonClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="SpinButtonClickEventArgs"/> that contains the event data.</param>
		protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
		{
			EventHandler<SpinButtonClickEventArgs> handler = SharedItem.GetSpinButtonClickHandler();
			if (handler != null)
				handler(this, e);
		}
		internal void RaiseSpinButtonClick(SpinButtonClickEventArgs e)
		{
			if (!IsDisposed)
			{
                OnSpinButtonClick(e);
			}
		}
		#endregion
		#endregion  
		#endregion

		#region Public Methods
		/// <summary>
		/// Increments the time by one unit.
		/// </summary>
		public void UpButton()
		{
            // Spinning is skipped when the element cannot currently act, so these calls may
            // silently do nothing.
            if (RibbonUtil.CanPerformAction(this.XRibbonElement))
            {
                VisualElement.Up();
            }
		}
		/// <summary>
		/// Decrements the time by one unit.
		/// </summary>
		public void DownButton()
		{
            if (RibbonUtil.CanPerformAction(this.XRibbonElement))
            {
                VisualElement.Down();
            }
		}
        #endregion

        #region Private utilities

        TimePickerElement VisualElement
        {
            get
            {
                return ((TimePickerElement)this.XRibbonElement);
            }
        }

        /// <summary>
        /// Hides the base SharedItem with the typed shared time picker; the cast assumes
        /// CreateSharedItem has produced a SharedTimePicker.
        /// </summary>
        new SharedTimePicker SharedItem
        {
            get
            {
                return (SharedTimePicker)base.SharedItem;
            }
        }

        #endregion
    }
}
