using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.Formating;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Localization;

/// <summary>
/// Represents a Windows label control.
/// </summary>
[C1Description("C1Label", "Represents a Windows label control.")]
[Designer("C1.Win.Input.Design.C1LabelDesigner")]
[ToolboxBitmap(typeof(LabelControl), "C1Label.png")]
[ToolboxItem(true)]
internal class LabelControl : C1InputControl, ITextElement, IInputValidator
{
	#region Private fields

	private bool _useMnemonic;

	private readonly IconHolder2 _iconPresenter;
	private readonly ILabelElement _core;
	private ErrorProviderHolder _errorProviderSupport;
	#endregion

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="LabelControl"/> class with default settings.
	/// </summary>
	public LabelControl()
		: base(new LabelThemeProvider())
	{
		// A license is requested for every new instance.
		ProviderInfo2.RequestLicense(typeof(LabelControl), this);

		// The base class lays out and paints through Element, so it has to point at the same
		// object as Core before any size or style work below.
		Element = (Element)Core;

		SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

		//	init icon presenter
		_iconPresenter = new IconHolder2();
		// Invalidated only repaints, while IconChanged also copies the icon into Core and resizes.
		_iconPresenter.Invalidated += new EventHandler(OnIconChanged);
		_iconPresenter.IconChanged += OnIconLoaded;

		//	default settings
		this.TextAlign = ContentAlignment.TopLeft;
		this.ImageAlign = ContentAlignment.MiddleCenter;
		this.UseMnemonic = true;
		this.TabStop = false;

		FormatInfo = new FormatInfo(this, FormatTarget.ForDisplay);
		DataBindings.CollectionChanged += OnDataBindingsChanged1;
	}
	#endregion

	#region Disposing

	protected override void Dispose(bool disposing)
	{
		// Dispose can run more than once; the early return keeps Core and the icon holder from
		// being disposed twice.
		if (IsDisposed)
		{
			return;
		}
		if (disposing)
		{
			Core.Dispose();
			_iconPresenter.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Styles

	/// <summary>
	/// Gets or sets the label styles.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Label.Styles", "The C1Label styles.")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public LabelStyles Styles
	{
		get
		{
			// This is null when the current theme is not a LabelStyles.
			return ThemeProvider.CurrentTheme as LabelStyles;
		}

		set
		{
			if (ThemeProvider.CurrentTheme != value)
			{
				// The given styles are copied into the current theme object and the theme
				// reference itself stays the same, so a null value reaches Copy unchecked.
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}

	protected override void ApplyStyle()
	{
		Core.ApplyStyle(ThemeProvider.CurrentTheme);
	}

	protected override void OnStyleChanged(EventArgs e)
	{
		base.OnStyleChanged(e);
		UpdateAutoSize();
	}
	#endregion

	#region LabelViewElement

	internal ILabelElement Core
	{
		get { return _core; }
	}
	#endregion

	#region Icon

	void OnIconLoaded(object sender, IconHolder e)
	{
		Core.Icon = e.Icon;
		UpdateAutoSize();
	}

	/// <summary>
	/// Gets or sets the <see cref="C1Icon"/> that is displayed on
	/// a label control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Label.Icon", "The C1Icon that is displayed on a label control.")]
	[DefaultValue(null)]
	public C1Icon Icon
	{
		get { return _iconPresenter.Icon; }
		set
		{
			this._iconPresenter.Icon = value;
		}
	}


	/// <summary>
	/// Gets or sets the default icon size of control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control.")]
	[DefaultValue(typeof(Size), "16, 16")]
	public Size DefaultIconSize
	{
		get { return _iconPresenter.IconSize; }
		set
		{
			this._iconPresenter.IconSize = value;
		}
	}

	void OnIconChanged(object sender, EventArgs e)
	{
		Invalidate();
	}

	#endregion

	#region Overrides

	/// <summary>
	/// Gets or sets a value indicating whether the user can give the focus to
	/// this control using the TAB key.
	/// </summary>
	/// <value>Always false.</value>
	[DefaultValue(false)]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new bool TabStop
	{
		get { return base.TabStop; }
		set { base.TabStop = value; }
	}
	/// <summary>
	/// Occurs when the value of the TabStop property changes.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler TabStopChanged
	{
		add { base.TabStopChanged += value; }
		remove { base.TabStopChanged -= value; }
	}

	/// <summary>
	/// Gets or sets the foreground color of the control.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public override Color ForeColor
	{
		get
		{
			return base.ForeColor;
		}
		set
		{
			base.ForeColor = value;
			// The colour is also written to the default style; otherwise the next ApplyStyle would
			// bring back the theme colour.
			LabelStyles style = ThemeProvider.CurrentTheme as LabelStyles;
			if (style != null)
			{
				style.Default.ForeColor = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets the background color of the control.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public override Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			base.BackColor = value;
			LabelStyles style = ThemeProvider.CurrentTheme as LabelStyles;
			if (style != null)
			{
				style.Default.BackColor = value;
			}
		}
	}

	/// <summary>
	/// Retrieves the size of a rectangular area into which a control can be fitted.
	/// </summary>
	/// <param name="proposedSize">The custom-sized area for a control.</param>
	/// <returns>
	/// An ordered pair of type <see cref="T:System.Drawing.Size"/> representing the width and height of a rectangle.
	/// </returns>
	public override Size GetPreferredSize(Size proposedSize)
	{
		if (this.AutoSize)
		{
			// Lay out again only when the element is dirty or the control size differs from the
			// last laid-out size; otherwise the cached element size is returned without a layout
			// pass.
			if (Element.IsDirty || !_oldSizeAvailable.Equals(this.Size))
			{
				// Start from MinimumSize so that automatic widths measure the content afresh
				// instead of keeping the width from the last pass.
				Element.Size = this.MinimumSize; //Make this work for Automatic widths so we can get a real preferred size.

				// ApplyStyle can lead back into GetPreferredSize, and this flag stops that
				// re-entry from recursing.
				if (!_creatingHandle)
				{
					_creatingHandle = true;
					this.ApplyStyle();
					_creatingHandle = false;
				}

				// The first layout runs with the fixed starting size; auto height and width are
				// switched on only after it, and a second dirty layout then measures the content.
				Element.SetDirty(true, false);
				Element.Layout();
				Element.AutoHeight = true;
				Element.AutoWidth = true;
				Element.SetDirty(true, false);

				Element.Layout();
				// The laid-out size is stored so that the next call can skip layout while the
				// control keeps that size.
				_oldSizeAvailable = Element.Size;
			}
			return Element.Size;
		}
		return base.GetPreferredSize(proposedSize);
	}

	private bool _creatingHandle;
	private Size _oldSizeAvailable;

	/// <summary>
	/// Gets the default size of the control.
	/// </summary>
	/// <returns>The default <see cref="Size"/> of the control.</returns>
	protected override Size DefaultSize
	{
		get
		{
			// Width always comes from UiMetrics; the height comes from the preferred size only
			// when AutoSize is on, and this property can be read during base construction.
			return new Size(UiMetrics.ComboBoxSize.Width, AutoSize ? GetPreferredSize(UiMetrics.ComboBoxSize).Height : UiMetrics.ComboBoxSize.Height);
		}
	}

	#endregion

	#region Additional properties

	/// <summary>
	/// Gets or sets a value indicating how to trim characters
	/// that do not fit in the space available.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Label.Trimming", "A value indicating how to trim characters that do not fit in the space available.")]
	[DefaultValue(StringTrimming.None)]
	public StringTrimming Trimming
	{
		get { return Core.Trimming; }
		set { Core.Trimming = value; }
	}

	/// <summary>
	/// Gets or sets the text associated with this control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.Text", "The text associated with this control.")]
	[DefaultValue("")]
	[SettingsBindableAttribute(true)]
	[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(UITypeEditor))]
	public override string Text
	{
		get
		{
			return Core.Text;
		}
		set
		{
			// Nothing is raised when the text is unchanged, so the FormatView call after each
			// property change does not fire TextChanged or resize when the formatted text stays
			// the same.
			if (Core.Text != value)
			{
				Core.Text = value;
				OnTextChanged(EventArgs.Empty);
				UpdateAutoSize();
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the first character that is
	/// preceded by an ampersand (&amp;) is used as the mnemonic key of the control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.UseMnemonic", "A value indicating whether the first character that is preceded by an ampersand (&) is used as the mnemonic key of the control.")]
	[DefaultValue(true)]
	public bool UseMnemonic
	{
		get { return _useMnemonic; }
		set
		{
			if (_useMnemonic != value)
			{
				_useMnemonic = value;
				// With UseMnemonic true the ampersand prefix is shown as an underlined key; with
				// false it is drawn as literal text.
				this.Core.HotkeyPrefix = (value) ? HotkeyPrefix.Show : HotkeyPrefix.None;
			}
		}
	}

	/// <summary>
	/// Gets or sets the position of text and image relative to each other.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.TextImageRelation", "The position of text and image relative to each other.")]
	[DefaultValue(TextImageRelation.Overlay)]
	public TextImageRelation TextImageRelation
	{
		get { return this.Core.TextImageRelation; }
		set
		{
			this.Core.TextImageRelation = value;
			UpdateAutoSize();
		}
	}


	/// <summary>
	/// Gets or sets the alignment of the text on the button control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control.")]
	[DefaultValue(ContentAlignment.TopLeft)]
	public virtual ContentAlignment TextAlign
	{
		get { return Core.TextAlign; }
		set  { Core.TextAlign = value; }
	}

	/// <summary>
	/// Gets or sets the alignment of the image on the button control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.ImageAlign", "The alignment of the image on the button control.")]
	[DefaultValue(ContentAlignment.MiddleCenter)]
	public ContentAlignment ImageAlign
	{
		get { return this.Core.ImageAlign; }
		set  { this.Core.ImageAlign = value; }
	}

	/// <summary>
	/// Gets or sets the image that is displayed on a button control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.Image", "The image that is displayed on a button control.")]
	[DefaultValue(null)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Image Image
	{
		get { return this._iconPresenter.Image; }
		set { this._iconPresenter.Image = value; }
	}


	/// <summary>
	/// Gets or sets the image list index value of the image displayed on the button control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.Image", "The image list index value of the image displayed on the button control.")]
	[DefaultValue(-1)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.Repaint)]
	[TypeConverterAttribute(typeof(ImageIndexConverter))]
	public int ImageIndex
	{
		get { return this._iconPresenter.ImageIndex; }
		set { this._iconPresenter.ImageIndex = value; }
	}

	/// <summary>
	/// Gets or sets the key accessor for the image in the ImageList property.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property.")]
	[DefaultValue("")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.Repaint)]
	[TypeConverterAttribute(typeof(ImageKeyConverter))]
	public string ImageKey
	{
		get { return this._iconPresenter.ImageKey; }
		set
		{
			this._iconPresenter.ImageKey = value;
		}
	}

	/// <summary>
	/// Gets or sets the ImageList that contains the
	/// Imagedisplayed on a button control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.ImageList", "The ImageList that contains the Imagedisplayed on a button control.")]
	[DefaultValue(null)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[RefreshProperties(RefreshProperties.Repaint)]
	public ImageList ImageList
	{
		get { return this._iconPresenter.ImageList; }
		set { this._iconPresenter.ImageList = value; }
	}

	/// <summary>
	/// A value that indicates whether the control resizes
	/// based on its contents.
	/// </summary>
	[C1Category("Layout")]
	[C1Description("C1ButtonBase.AutoSize", "A value that indicates whether the control resizes based on its contents.")]
	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[DefaultValue(false)]
	public override bool AutoSize
	{
		get
		{
			return base.AutoSize;
		}
		set
		{
			base.AutoSize = value;
			if (value)
			{
				// Turning AutoSize on clears trimming, because the control grows to fit the text
				// and there is nothing to trim. Turning it off leaves Trimming as it is.
				this.Trimming = StringTrimming.None;
			}
		}
	}


	/// <summary>
	/// Gets or sets the <see cref="ErrorProvider"/> object used to indicate error state of the control.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Label.ErrorProvider", "The ErrorProvider object used to indicate error state of the control.")]
	[DefaultValue(null)]
	public ErrorProvider ErrorProvider
	{
		get { return this._errorProviderSupport.GetErrorProvider(this); }
		set { this._errorProviderSupport.SetErrorProvider(value); }
	}

	/// <summary>
	/// Gets the height of the control (in pixels), assuming a single line of text is displayed.
	/// </summary>
	[C1Category("Layout")]
	[C1Description("C1Label.PreferredHeight", "The height of the control (in pixels), assuming a single line of text is displayed.")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual int PreferredHeight
	{
		get { return PreferredSize.Height; }
	}

	/// <summary>
	/// Gets the width of the control (in pixels), assuming a single line of text is displayed.
	/// </summary>
	[C1Category("Layout")]
	[C1Description("C1Label.PreferredWidth", "The width of the control (in pixels), assuming a single line of text is displayed.")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual int PreferredWidth
	{
		get { return PreferredSize.Width; }
	}

	#endregion

	#region Additional events

	/// <summary>
	/// Occurs when the value of the AutoSize property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1Label.AutoSizeChanged", "Occurs when the value of the AutoSize property changes.")]
	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	public new event EventHandler AutoSizeChanged
	{
		add { base.AutoSizeChanged += value; }
		remove { base.AutoSizeChanged -= value; }
	}

	protected override void OnAutoSizeChanged(EventArgs e)
	{
		// Core has to know the auto-size mode before UpdateAutoSize measures it.
		Core.UseAutoHeightWidth(AutoSize);
		UpdateAutoSize();
		base.OnAutoSizeChanged(e);
	}

	/// <summary>
	/// Occurs when the value of the TextAlign property has changed.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1Label.TextAlignChanged", "Occurs when the value of the TextAlign property has changed.")]
	public event EventHandler TextAlignChanged;

	/// <summary>
	/// Raises the <see cref="TextAlignChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnTextAlignChanged(EventArgs e)
	{
		if (TextAlignChanged != null)
		{
			TextAlignChanged(this, e);
		}
		UpdateAutoSize();
	}
	#endregion

	#region Formating

	private bool _trimStart;
	private bool _trimEnd = true;
	private string _nullText = string.Empty;
	private string _customFormat;
	private FormatType _formatType;
	private CultureInfo _cultureInfo;

	/// <summary>
	/// Gets or sets the format used to display the <see cref="Value"/> property.
	/// </summary>
	[C1Category("Format")]
	[C1Description("C1Label.FormatInfo", "The format used to display the Value property.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public FormatInfo FormatInfo { get; private set; }

	/// <summary>
	/// Determines if the FormatInfo property should be serialized
	/// </summary>
	/// <returns>False if FormatInfo contains only default settings, otherwise true.</returns>
	/// <seealso cref="ResetFormatInfo"/>
	protected bool ShouldSerializeFormatInfo()
	{
		return ObjectExtensions.ShouldSerializeAny(FormatInfo);
	}

	/// <summary>
	/// Resets the settings of FormatInfo property.
	/// </summary>
	/// <seealso cref="ShouldSerializeFormatInfo"/>
	protected void ResetFormatInfo()
	{
		this.FormatInfo.Reset();
	}

	private void FormatView()
	{
		// Every formatting setter calls this, so changing any format option rewrites Text at once.
		Text = FormatInfo.Format(_value);
	}

	/// <summary>
	/// Gets or sets the <see cref="CultureInfo"/> used to format and convert values.
	/// </summary>
	/// <value>
	/// The culture information. The default is current culture.
	/// </value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public CultureInfo CultureInfo
	{
		get { return _cultureInfo ?? CultureInfo.CurrentCulture; }
		set
		{
			if (_cultureInfo != value)
			{
                // Null is refused only when it differs from the stored culture; while nothing has
                // been set, the stored field is already null and null is ignored.
                _cultureInfo = value ?? throw new ArgumentNullException("CultureInfo");
                FormatView();
			}
		}
	}

	/// <summary>
	/// Gets or sets the type of the standard format specifier used in formatting.
	/// </summary>
	/// <value>
	/// The enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting.
	/// The default is <see cref="F:C1.Win.Input.FormatType.DefaultFormat"/>.
	/// </value>
	[C1Category("Format")]
	[C1Description("C1Label.FormatType", "The enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting.")]
	[DefaultValue(FormatType.DefaultFormat)]
	[TypeConverter(typeof(FormatTypeConverter))]
	public FormatType FormatType
	{
		get { return _formatType; }
		set
		{
			_formatType = value;
			FormatView();
		}
	}

	/// <summary>
	/// Gets or sets the custom format specifier used if <see cref="FormatType"/>
	/// property is <see cref="F:C1.Win.Input.FormatType.CustomFormat"/>.
	/// </summary>
	/// <value>
	/// Custom format specifier used if FormatType property is <see cref="F:C1.Win.Input.FormatType.CustomFormat"/>.
	/// The default is an empty string.
	/// </value>
	[C1Category("Format")]
	[C1Description("C1Label.CustomFormat", "Custom format specifier used if FormatType property is FormatType.CustomFormat.")]
	[DefaultValue("")]
	public string CustomFormat
	{
		get
		{
			return _customFormat;
		}
		set
		{
			_customFormat = value ?? string.Empty;
			FormatView();
		}
	}

	/// <summary>
	/// Gets or sets a string representing a DbNull value.
	/// </summary>
	/// <value>
	/// The string representing a DbNull value.
	/// The default is an empty string.
	/// </value>
	[C1Category("Format")]
	[C1Description("C1Label.NullText", "The string representing a DbNull value.")]
	[DefaultValue("")]
	public string NullText
	{
		get
		{
			return _nullText;
		}
		set
		{
			_nullText = value ?? string.Empty;
			FormatView();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether empty strings are interpreted as null values (<see cref="DBNull"/>).
	/// </summary>
	/// <value>
	/// Indicates whether empty strings are interpreted as null values (<see cref="DBNull"/>)
	/// The default is <see langword="False"/>.
	/// </value>
	[C1Category("Format")]
	[C1Description("C1Label.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull).")]
	[DefaultValue(false)]
	public bool EmptyAsNull { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether leading spaces are removed.
	/// </summary>
	/// <value>Indicates whether leading spaces are removed. The default is <see langword="False"/>.</value>
	[C1Category("Format")]
	[C1Description("C1Label.TrimStart", "Indicates whether leading spaces are removed.")]
	[DefaultValue(false)]
	public bool TrimStart
	{
		get { return _trimStart; }
		set
		{
			_trimStart = value;
			FormatView();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether trailing spaces are removed.
	/// </summary>
	/// <value>Indicates whether trailing spaces are removed. The default is <see langword="True"/>.</value>
	[C1Category("Format")]
	[C1Description("C1Label.TrimEnd", "Indicates whether trailing spaces are removed.")]
	[DefaultValue(true)]
	public bool TrimEnd
	{
		get { return _trimEnd; }
		set
		{
			_trimEnd = value;
			FormatView();
		}
	}

	#endregion

	#region IInputValidator

	MaskInfo IInputValidator.MaskInfo
	{
		// The label has no edit mask, and Validate always reports false.
		get { return null; }
	}

	bool IInputValidator.Validate()
	{
		return false;
	}

	ErrorProvider IInputValidator.GetErrorProvider()
	{
		return ErrorProvider;
	}

	Control IInputValidator.GetOwnerControl2()
	{
		return this;
	}

	void IInputValidator.Update()
	{
		FormatView();
	}
	#endregion

	#region DataBindings

	private object _dataSource;
	private string _dataMember;
	private Type _dataType = typeof(string);
	private object _value;
	private PropertyDescriptor _dataBindingsCache;

	/// <summary>
	/// Gets or sets the data source object to which the control is bound.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1Label.DataSource", "The data source object to which the control is bound.")]
	[DefaultValue((string)null)]
	[TypeConverter(typeof(DataSourceConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[MergableProperty(false)]
	public object DataSource
	{
		get { return _dataSource; }
		set
		{
			// OnBindingsChanged stores the source only when there is no member to bind. With a
			// member, _dataSource is set by the DataBindings.CollectionChanged handler.
			if (!Equals(value, _dataSource))
			{
				try
				{
					OnBindingsChanged(value, _dataMember);
					if (value == null)
					{
						_dataMember = "";
					}
				}
				catch (Exception) //bindable exception should be collected only
				{
					_dataSource = value;
					_dataMember = "";
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the field of the data source object
	/// to which the control is bound.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1Label.DataMember", "The field of the data source object to which the control is bound.")]
	[DefaultValue("")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
	[MergableProperty(false)]
	public string DataMember
	{
		get { return _dataMember; }
		set
		{
			if (_dataSource == null)
			{
				_dataMember = value;
			}
			else
			{
				string undoValue = _dataMember;

				try
				{
					OnBindingsChanged(_dataSource, value);
				}
				catch (Exception) //bindable exception should be collected only
				{
					// When the new member fails, the previous member is bound again.
					OnBindingsChanged(_dataSource, undoValue);
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the type of the Value property.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1Label.DataType", "The type of the Value property.")]
	[TypeConverter(typeof(DataTypeConverter))]
	[DefaultValue(typeof(string))]
	public Type DataType
	{
		get { return _dataType; }
		set
		{
			if (value != _dataType)
			{
				// Non-null values are converted to the new type with CultureInfo before it is
				// stored. Object accepts any value, so nothing is converted for it, and a
				// conversion failure leaves DataType as it was.
				if (!ValueHelper.IsNullOrDBNull(_value) && !value.Equals(typeof(object)))
				{
					_value = ObjectExtensions.ConvertValue(_value, value, CultureInfo);
				}

				_dataType = value;
				OnDataTypeChanged(EventArgs.Empty);

				FormatView();
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether the value of the control
	/// is a DbNull value.
	/// </summary>
	/// <value>Indicates whether the value of the control
	/// is DbNull.</value>
	[Browsable(false)]
	public bool ValueIsDbNull
	{
		get { return ValueHelper.IsNullOrDBNull(_value); }
	}

	/// <summary>
	/// Gets or sets the current <see cref="DataType"/> representation
	/// of the visual information contained in the control.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1Label.Value", "The current DataType representation of the visual information contained in the control.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[Bindable(true), TypeConverter(typeof(MultitypeValueConverter))]
	[Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
	public object Value
	{
		get
		{
			return this._value;
		}
		set
		{
			// ValueChanged is raised only for a real change, but the view is formatted again on
			// every assignment.
			if (value == null && _value != null ||
				value != null && !value.Equals(_value))
			{
				if (!ValueHelper.IsNullOrDBNull(value))
				{
					// Values that already have the data type, or any value when the type is
					// object, are stored as given. Other values are converted with CultureInfo.
					// Null becomes DBNull.Value.
					if (value.GetType().Equals(_dataType) || _dataType.Equals(typeof(object)))
					{
						_value = value;
					}
					else
					{
						_value = ObjectExtensions.ConvertValue(value, _dataType, CultureInfo);
					}
				}
				else
				{
					_value = DBNull.Value;
				}

				OnValueChanged(EventArgs.Empty);
			}

			FormatView();
		}
	}

	/// <summary>
	/// Determines if the Value property should be serialized
	/// </summary>
	/// <returns>False if Value contains only default settings, otherwise true.</returns>
	/// <seealso cref="ResetValue"/>
	protected bool ShouldSerializeValue()
	{
		return !ValueHelper.IsNullOrDBNull(_value);
	}

	/// <summary>
	/// Resets the settings of Value property.
	/// </summary>
	/// <seealso cref="ShouldSerializeValue"/>
	protected void ResetValue()
	{
		Value = DBNull.Value;
	}

	/// <summary>
	/// Rebinds the Value property to the given data source and data member.
	/// </summary>
	/// <param name="dataSource">The data source.</param>
	/// <param name="dataMember">The data member.</param>
	private void OnBindingsChanged(object dataSource, string dataMember)
	{
		Binding binding = DataBindings["Value"];

		//	Remove the existing value binding
		if (binding != null)
		{
			DataBindings.Remove(binding);
		}

		//	Add value binding if Data source is assigned
		if (!ValueHelper.IsNullOrDBNull(dataSource) && !string.IsNullOrEmpty(dataMember))
		{
			DataBindings.Add(new Binding("Value", dataSource, dataMember));
		}
		else
		{
			_dataSource = dataSource;
		}
	}

	PropertyDescriptor PropertyDescriptor
	{
		get
		{
			// The descriptor is looked up once and then kept in _dataBindingsCache; the cache is
			// never cleared here.
			if (_dataBindingsCache == null)
			{
				var textbinding = DataBindings["Value"];
				var currencyManager = textbinding.BindingManagerBase as CurrencyManager;
				if (textbinding != null && currencyManager != null)
				{
					PropertyDescriptorCollection coll = currencyManager.GetItemProperties();
					_dataBindingsCache = coll[textbinding.BindingMemberInfo.BindingField];
				}
			}
			return _dataBindingsCache;
		}
	}

	void OnDataBindingsChanged1(object sender, CollectionChangeEventArgs e)
	{
		Binding textbinding = DataBindings["Value"];
		if (textbinding != null)
		{
			// Changes to other bindings are ignored; only the Value binding updates the source,
			// the member and the design-time data type.
			if (e.Element != null && !e.Element.Equals(textbinding))
			{
				return;
			}
			_dataSource = textbinding.DataSource;
			_dataMember = textbinding.BindingMemberInfo.BindingMember;

			// At design time the data type follows the type of the bound field.
			if (DesignMode && textbinding.BindingManagerBase != null && PropertyDescriptor != null)
			{
				try
				{
					DataType = PropertyDescriptor.PropertyType;
				}
				catch (Exception) //bindable exception should be collected only
				{
					Value = DBNull.Value;
					DataType = PropertyDescriptor.PropertyType;
				}
			}
		}
		else
		{
			// With no Value binding left, the member is cleared but the data source is kept.
			_dataMember = "";
		}
	}

	/// <summary>
	/// Occurs when the value of the DataType property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1Label.DataTypeChanged", "Occurs when the value of the DataType property changes.")]
	public event EventHandler DataTypeChanged;

	/// <summary>
	/// Raises the <see cref="DataTypeChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnDataTypeChanged(EventArgs e)
	{
		if (DataTypeChanged != null)
		{
			DataTypeChanged(this, e);
		}
	}

	/// <summary>
	/// Occurs when the value of the Value property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1Label.ValueChanged", "Occurs when the value of the Value property changes.")]
	public event EventHandler ValueChanged;

	/// <summary>
	/// Raises the <see cref="ValueChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnValueChanged(EventArgs e)
	{
		if (ValueChanged != null)
		{
			ValueChanged(this, e);
		}
	}
	#endregion

	#region UIA
	protected override UiaControl CreateUiaControl()
	{
		// The label reports itself to UI Automation through the text box provider.
		return new TextBoxProvider(this);
	}
	#endregion
}
