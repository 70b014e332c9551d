using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Input.Localization;
using C1.Util.Licensing;
using C1.Win.Input.UIAutomation;

/// <summary>
/// Represents a Windows checkbox control.
/// </summary>
[C1Description("C1CheckBox", "Represents a Windows checkbox control.")]
[DefaultProperty("Checked")]
[DefaultEvent("CheckedChanged")]
[DefaultBindingProperty("CheckState")]
[EditorBrowsable(EditorBrowsableState.Always)]
[ToolboxItem(true)]
[ToolboxBitmap(typeof(C1CheckBox), "C1CheckBox.png")]
[Designer("C1.Win.Input.Design.C1CheckBoxDesigner")]
class C1CheckBox : C1.Win.Input.Base.C1ButtonBase, ICheckBoxControl
{
	#region class/static members and constructors
	#endregion class/static members and constructors

	#region ** fields

	CheckState _checkState;
	ICheckableButton _style;

	// Data binding
	object _dataSource = null;
	string _dataMember = "";

	bool _disabledNoData = true;
	object _cachedValue = false;
	Type _dataType = typeof(bool);
	C1.Win.Input.Utils.TranslateValues _translate;
	object _cachedDataValue;

	bool _suppressValueChanged;
	bool _active;
	bool _autoCheckOrig;

	#endregion ** fields

	#region ** constructor


	/// <summary>
	/// Initializes a new instance of the <see cref="C1CheckBox"/> class.
	/// </summary>
	public C1CheckBox()
		: base(new CheckBoxThemeProvider())
	{
		ProviderInfo2.RequestLicense(typeof(C1CheckBox), this);
		SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);
		SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

		// This reaches _style, which is non-null only because the base constructor already went
		// through Visual.
		_style.SetCheckState(this.CheckState);
		Appearance = Appearance.Normal;
		CheckAlign = TextAlign = ContentAlignment.MiddleLeft;
		// When the "Value" binding is removed, the item and position handlers on its manager are
		// detached; when one is added, its source and member are recorded and handlers attached.
		DataBindings.CollectionChanged += delegate(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Remove)
			{
				System.Windows.Forms.Binding b = e.Element as Binding;
				if (b != null)
				{
					System.Windows.Forms.BindingManagerBase bmb = b.BindingManagerBase;
					if (!DesignMode && bmb != null)
					{
						System.Windows.Forms.CurrencyManager cm = bmb as System.Windows.Forms.CurrencyManager;
						if (cm != null)
							cm.ItemChanged -= new System.Windows.Forms.ItemChangedEventHandler(cm_ItemChanged);
						else
							bmb.PositionChanged -= new EventHandler(bmb_PositionChanged);
					}
				}
			}

			Binding bnd = DataBindings["Value"];
			if (bnd != null)
			{
				// Collection changes for other bindings are ignored, so only the "Value" binding
				// updates the data source and member.
				if (e.Element != null && !e.Element.Equals(bnd))
					return;
				_dataSource = bnd.DataSource;
				_dataMember = bnd.BindingMemberInfo.BindingMember;
				BindingManagerBase bm = FindBindingManagerBase();
				if (bm != null && !DesignMode)
					AddBindingManagerHandlers(bm);
			}
			else
				_dataMember = "";
		};
	}

	#endregion

	#region ** properties

	#region AutoCheck

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="C1CheckBox.Checked"/> or <see cref="C1CheckBox.CheckState"/> values and the <see cref="C1CheckBox"/>'s appearance are automatically changed when the <see cref="C1CheckBox"/> is clicked.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1CheckBox.AutoCheck", "A value indicating whether the Checked or CheckState values and the C1CheckBox's appearance are automatically changed when the C1CheckBox is clicked.")]
	[DefaultValue(true)]
	public bool AutoCheck { get; set; } = true;

	#endregion

	#region Styles

	/// <summary>
	/// Provides access to the <see cref="C1CheckBox"/> style classes.
	/// </summary>
	/// <remarks>
	/// This property is a convenience accessor to the <see cref="ThemeProvider.CurrentTheme"/>
	/// Using this object you can modify the style properties of the entire C1CheckBox control.
	/// </remarks>
	[C1Description("C1CheckBox.Styles", "The C1CheckBox styles.")]
	[C1Category("Appearance")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public C1.Win.Input.Styles.CheckBoxStyles Styles
	{
		get
		{
			return ThemeProvider.CurrentTheme as CheckBoxStyles;
		}
		set
		{
			if (ThemeProvider.CurrentTheme != value)
			{
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}

	#endregion


	/// <summary>
	/// Raises the <see cref="E:System.Windows.Forms.ButtonBase.Click"></see> event when the C1CheckBox is clicked.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
	protected override void OnClick(EventArgs e)
	{
		if (this.AutoCheck)
		{
			switch (this.CheckState)
			{
				//
				// If the current state is unchecked, then set it to checked
				// 
				case CheckState.Unchecked:
					// The cycle is Unchecked, Checked, Indeterminate when ThreeState is set; with
					// two states Checked returns to Unchecked.
					this.CheckState = CheckState.Checked;
					break;
				//
				// If the control is checked, then set it to either Indeterminate or Unchecked 
				// 
				case CheckState.Checked:
					if (this.ThreeState)
					{
						this.CheckState = CheckState.Indeterminate;
					}
					else
					{
						this.CheckState = CheckState.Unchecked;
					}
					break;
				default:
					//
					// If the control is set to Indeterminate, then Set it to Unchecked, 
					// as long as the end-user didn't specifically set Indeterminate as
					// the Checked state.
					//
					this.CheckState = CheckState.Unchecked;
					break;
			}
		}
		// The click event is raised after the state changes, so handlers already see the new
		// state.
		base.OnClick(e);
	}

	/// <summary>
	/// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"></see> event when the mouse pointer is over the control and a mouse button is released.
	/// </summary>
	/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
	protected override void OnMouseUp(MouseEventArgs e)
	{
		// When theme styles are used, a left-button release raises Click and MouseClick here,
		// because the standard click styles are turned off in the constructor.
		if (e.Button == MouseButtons.Left && ((IStyledComponent)Visual).UseThemeStyles)
		{
			this.OnClick(e);
			this.OnMouseClick(e);
		}
		base.OnMouseUp(e);
	}

	#region ThreeState

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="C1CheckBox"/> can have three check states rather than two.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1CheckBox.ThreeState", "A value indicating whether the C1CheckBox will allow three check states rather than two.")]
	[DefaultValue(false)]
	public bool ThreeState { get; set; }

	#endregion

	#region CheckState

	/// <summary>
	/// Gets or sets a value indicating the state of the <see cref="C1CheckBox"/>.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1CheckBox.CheckState", "The state of the C1CheckBox.")]
	[DefaultValue(CheckState.Unchecked)]
	public CheckState CheckState
	{
		get
		{
			return _checkState;
		}
		set
		{
			if (_checkState != value)
			{
				// Checked is read before the field changes so CheckedChanged fires only when the
				// state crosses Unchecked. Going from Checked to Indeterminate raises
				// CheckStateChanged but not CheckedChanged.
				bool chg = Checked;
				_checkState = value;
				_style.SetCheckState(value);
				if (chg != Checked)
					OnCheckedChanged(EventArgs.Empty);
				OnCheckStateChanged(EventArgs.Empty);
				// A change made by the user pushes a translated value into Value. _active stops
				// Value from translating that value back into a state. When ValueUpdated is the
				// caller, _suppressValueChanged blocks the push entirely.
				if (!_suppressValueChanged)
				{
					_active = true;
					Value = TranslateValues.FromCheckState(CheckState, DataType);
					_active = false;
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="C1CheckBox"/> is in the checked state.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1CheckBox.Checked", "A value indicating whether the C1CheckBox is in the checked state.")]
	[DefaultValue(false)]
	public bool Checked
	{
		get
		{
			return _checkState != CheckState.Unchecked;
		}
		set
		{
			if (value != Checked)
				CheckState = value ? CheckState.Checked : CheckState.Unchecked;
		}
	}

	#endregion

	#region CheckAlign

	/// <summary>
	/// Gets or sets the horizontal and vertical alignment of the check mark on a <see cref="C1CheckBox"/> control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1CheckBox.CheckAlign", "The horizontal and vertical alignment of the check mark on a C1CheckBox control.")]
	[DefaultValue(ContentAlignment.MiddleLeft)]
	public ContentAlignment CheckAlign
	{
		get
		{
			return _style.ContentAlign;
		}
		set
		{
			_style.ContentAlign = value;
		}
	}

	#endregion

	#region TextAlign

	/// <summary>
	/// Gets or sets a value indicating the alignment of the text on the button control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1ButtonBase.TextAlign", "The alignment of the text on the button control.")]
	[DefaultValue(ContentAlignment.MiddleLeft)]
	public override ContentAlignment TextAlign
	{
		get
		{
			return base.TextAlign;
		}
		set
		{
			base.TextAlign = value;
		}
	}

	#endregion

	#region Appearance

	/// <summary>
	/// Gets or sets a value that determines the appearance of a <see cref="C1CheckBox"/> control.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1CheckBox.Appearance", "A value that determines the appearance of a C1CheckBox control.")]
	[DefaultValue(Appearance.Normal)]
	public Appearance Appearance
	{
		get
		{
			return _style.ButtonAppearance;
		}
		set
		{
			if (_style.ButtonAppearance != value)
			{
				_style.ButtonAppearance = value;
				ApplyStyle();
				OnAppearanceChanged(EventArgs.Empty);
			}
		}
	}

	#endregion

	#endregion

	#region ** Data binding properties

	#region properties (binding)

	/// <summary>
	/// Gets or sets the data source object to which the control is bound.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound.")]
	[DefaultValue(null)]
	[TypeConverter(typeof(C1.Win.Input.DataSourceConverter))]
	[MergableProperty(false)]
	public object DataSource
	{
		get
		{
			return _dataSource;
		}
		set
		{
			if (!Object.Equals(value, _dataSource))
			{
				try
				{
					// If binding fails, the source is still stored with an empty member, so the
					// property keeps the value it was given.
					UpdateDataBindings(value, _dataMember);
					if (value == null)
						_dataMember = "";
				}
				catch (Exception e)
				{
					_dataSource = value;
					_dataMember = "";
					GC.KeepAlive(e);
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the member of the data source object to which the control is bound.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound.")]
	[DefaultValue("")]
	[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
	[MergableProperty(false)]
	public string DataMember
	{
		get
		{
			return _dataMember;
		}
		set
		{
			if (_dataSource == null)
				_dataMember = value;
			else
			{
				string oldDataMember = _dataMember;
				try
				{
					UpdateDataBindings(_dataSource, value);
				}
				catch (Exception e)
				{
					// If the new member cannot be bound, the previous binding is rebuilt and the
					// exception is swallowed.
					UpdateDataBindings(_dataSource, oldDataMember);
					GC.KeepAlive(e);
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets a type of the <see cref="C1CheckBox.Value"/> property.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1CheckBox.DataType", "The type of the Value property.")]
	[TypeConverter(typeof(C1.Win.Input.DataTypeConverter))]
	[DefaultValue(typeof(bool))]
	public Type DataType 
	{
		get
		{
			return _dataType;
		}
		set
		{
			if (value != _dataType)
			{
				// A value that came from data and already has the new type is restored unchanged.
				// Otherwise a non-null value is converted, using the invariant culture, unless the
				// target type is object.
				if (_cachedDataValue != null && value.Equals(_cachedDataValue.GetType()))
					_cachedValue = _cachedDataValue;
				if (!ValueHelper.IsNullOrDBNull(_cachedValue) && !value.Equals(typeof(object)))
					_cachedValue = ObjectExtensions.ConvertValue(_cachedValue, value, CultureInfo.InvariantCulture);
				_dataType = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="C1CheckBox"/> should be disabled when it is bound to an empty data source, i.e. <see cref="P:System.Windows.Forms.CurrencyManager.Count"/> = 0.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1CheckBox.DisableOnNoData", "The checkbox should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.")]
	[DefaultValue(true)]
	public bool DisableOnNoData 
	{
		get
		{
			return _disabledNoData;
		}
		set
		{
			if (_disabledNoData != value)
			{
				_disabledNoData = value;
				// The enabled state is re-evaluated right away, but only at run time and only when
				// the control is visible.
				if (Visible && !DesignMode)
					FindBindingManagerBase();
			}
		}
	}

	#endregion

	#region properties

	/// <summary>
	/// The value of the checkbox derived from the <see cref="C1CheckBox.TranslateValues"/> property.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1CheckBox.Value", "The current DataType representation of the visual information contained in the control.")]
	[Bindable(true)]
	[DefaultValue(false)]
	[Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
	[TypeConverter(typeof(MultitypeValueConverter))]
	public object Value
	{
		get
		{
			return _cachedValue;
		}
		set
		{
			// ValueChanged fires only when the value actually differs, yet the check state is
			// always re-derived unless the set comes from CheckState.
			if (!Object.Equals(_cachedValue, value))
			{
				_cachedValue = value;
				_cachedDataValue = value;
				OnValueChanged(EventArgs.Empty);
			}
			if (!_active)
				ValueUpdated();
		}
	}

	#endregion

	#region properties (translate)

       #region ** TranslateValues

       /// <summary>
       /// Gets or sets the options for translating between the value of the
       /// value property and the checkbox states.
       /// </summary>
       [C1Category("Data")]
	[C1Description("C1CheckBox.TranslateValues", "The options for translating between the value of the Value property and the checkbox states.")]
       [MergableProperty(true)]
       [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
       public C1.Win.Input.Utils.TranslateValues TranslateValues
       {
           get
           {
               // The translation options are created on first access, and any change to them
               // re-derives the check state from the current value.
               if (_translate == null)
               {
                   _translate = new C1.Win.Input.Utils.TranslateValues();
                   _translate.PropertyChanged += new PropertyChangedEventHandler(hTranslateValues);
               }
               return _translate;
           }
       }

	#endregion

	#endregion

	#endregion

	#region ** Icons

	/// <summary>
	/// Gets or sets <see cref="C1Icon"/> image that displays when <see cref="C1CheckBox"/> is checked.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public C1Icon CheckedIcon
	{
		// Checked, unchecked and indeterminate icons are stored in the style's normal, hover and
		// pressed icon slots.
		get 
		{
			return _style.NormalIcon;
		}
		set 
		{
			if (_style.NormalIcon != value)
			{
				_style.NormalIcon = value;
				UpdateAutoSize(); // a new icon can change the automatic size (as RadioButtonControl)
			}
		}
	}

	/// <summary>
	/// Gets or sets <see cref="C1Icon"/> image that displays when <see cref="C1CheckBox"/> is not checked.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public C1Icon UncheckedIcon
	{
		get 
		{
			return _style.HoverIcon;
		}
		set 
		{
			if (_style.HoverIcon != value)
			{
				_style.HoverIcon = value;
				UpdateAutoSize(); // a new icon can change the automatic size (as RadioButtonControl)
			}
		}
	}
			
	/// <summary>
	/// Gets or sets <see cref="C1Icon"/> image that displays when <see cref="C1CheckBox"/> value is indeterminate.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public C1Icon IndeterminateIcon
	{
		get 
		{
			return _style.PressedIcon;
		}
		set 
		{
			if (_style.PressedIcon != value)
			{
				_style.PressedIcon = value;
				UpdateAutoSize(); // a new icon can change the automatic size (as RadioButtonControl)
			}
		}
	}

	#endregion

	#region ** Property Changed

	/// <summary>
	/// Occurs when the value of the <see cref="C1CheckBox.Checked"/> property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1CheckBox.CheckedChanged", "Occurs when the value of the Checked property changes.")]
	public event EventHandler CheckedChanged;
	/// <summary>
	/// Raises the <see cref="C1CheckBox.CheckedChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnCheckedChanged(EventArgs e)
	{
		if (CheckedChanged != null)
			CheckedChanged(this, e);
	}

	/// <summary>
	/// Occurs when the value of the <see cref="C1CheckBox.CheckState"/> property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1CheckBox.CheckStateChanged", "Occurs when the value of the CheckState property changes.")]
	public event EventHandler CheckStateChanged;
	/// <summary>
	/// Raises the <see cref="C1CheckBox.CheckStateChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnCheckStateChanged(EventArgs e)
	{
		if (CheckStateChanged != null)
			CheckStateChanged(this, e);
	}

	/// <summary>
	/// Occurs when the value of the <see cref="C1CheckBox.Appearance"/> property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1CheckBox.AppearanceChanged", "Occurs when the value of the Appearance property changes.")]
	public event EventHandler AppearanceChanged;
	/// <summary>
	/// Raises the <see cref="C1CheckBox.AppearanceChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnAppearanceChanged(EventArgs e)
	{
		if (AppearanceChanged != null)
			AppearanceChanged(this, e);
	}

	/// <summary>
	/// Occurs when the <see cref="C1CheckBox.Value"/> property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1CheckBox.ValueChanged", "Occurs when the Value property changes.")]
	public event EventHandler ValueChanged;
	/// <summary>
	/// Raises the <see cref="C1CheckBox.ValueChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected virtual void OnValueChanged(EventArgs e)
	{
		if (ValueChanged != null)
			ValueChanged(this, e);
	}
	
	#endregion

	#region ** event handling methods

	// Handle position changed events
	void bmb_PositionChanged(object sender, EventArgs e)
	{
		FindBindingManagerBase();
	}

	void cm_ItemChanged(object sender, ItemChangedEventArgs e)
	{
		FindBindingManagerBase();
	}

	#endregion

	#region ** methods (support)

	private void hTranslateValues(object sender, PropertyChangedEventArgs e)
	{
		ValueUpdated();
	}
	private void ValueUpdated()
	{
		_suppressValueChanged = true;
		try
		{
			// The flag is cleared in finally, so a throwing translation cannot leave later user
			// changes unable to reach Value.
			CheckState = TranslateValues.ToCheckState(_cachedValue, ThreeState);
		}
		finally
		{
			_suppressValueChanged = false;
		}
	}

	private void AddBindingManagerHandlers(System.Windows.Forms.BindingManagerBase bm)
	{
		System.Windows.Forms.CurrencyManager cm = bm as System.Windows.Forms.CurrencyManager;
		if (cm != null)
		{
			// The handler is removed before it is added, so repeated calls never attach it twice.
			cm.ItemChanged -= new System.Windows.Forms.ItemChangedEventHandler(cm_ItemChanged);
			cm.ItemChanged += new System.Windows.Forms.ItemChangedEventHandler(cm_ItemChanged);
		}
		else
		{
			bm.PositionChanged -= new EventHandler(bmb_PositionChanged);
			bm.PositionChanged += new EventHandler(bmb_PositionChanged);
		}
	}

	// Enable/Disable the control based on whether there is data in the data source
	private BindingManagerBase FindBindingManagerBase()
	{
		// Using BindingManagerBase from data binding derived from the above methods
		Binding b = DataBindings["Value"];
		if (b != null)
		{
			BindingManagerBase bm = b.BindingManagerBase;
			if (bm != null)
			{
				bool oldEn = Enabled;
				// An empty list, or a position of -1, disables the control when DisableOnNoData is
				// set. _autoCheckOrig records that the disabling came from here, so only this
				// method ever re-enables it.
				if (_disabledNoData && (bm.Count == 0 || bm.Position == -1))
				{
					if (!DesignMode)
					{
						if (oldEn)
						{
							_autoCheckOrig = true;
							Enabled = false;
						}
						return bm;
					}
				}
				if (!oldEn && _autoCheckOrig)
				{
					_autoCheckOrig = false;
					Enabled = true;
				}
				return bm;
			}
		}
		return null;
	}

	private void UpdateDataBindings(object dataSource, string dataMember)
	{
		Binding bnd = DataBindings["Value"];
		if (bnd != null)
			DataBindings.Remove(bnd);

		// A binding is created only when there is both a non-null, non-DBNull source and a
		// non-empty member. Otherwise only the source is stored.
		if (!ValueHelper.IsNullOrDBNull(dataSource) && !String.IsNullOrEmpty(dataMember))
		{
			DataBindings.Add(new System.Windows.Forms.Binding("Value", dataSource, dataMember));
			FindBindingManagerBase();
		}
		else
			_dataSource = dataSource;
	}

	#endregion

	#region ** internal overrides

	#region Renderer

	internal override StyledInputPanel Visual
	{
		get
		{
			if (_style == null)
			{
				_style = new CheckBoxElement();
			}
			return (StyledInputPanel)_style;
		}
	}

	#endregion

	protected override Size DefaultSize
	{
		// The default size is the wide-button metric, not the standard check box size.
		get { return UiMetrics.WideButtonSize; }
	}

	#endregion

	#region Overrides

	public override string ToString()
	{
		return base.ToString() + ", CheckState: " + ((int)CheckState).ToString(CultureInfo.InvariantCulture);
	}

	protected override bool ProcessMnemonic(char charCode)
	{
		if (UseMnemonic && Control.IsMnemonic(charCode, Text) && CanSelect)
		{
			// Clicking happens only when focus succeeds, but the mnemonic still counts as handled.
			if (Focus())
				OnClick(EventArgs.Empty);
			return true;
		}

		return false;
	}

	#endregion

	#region ** ThemeChangeable

	/// <summary>
	/// Occurs immediately after using new value of theme property.
	/// </summary>
	/// <param name="newTheme">New value of theme.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void ThemeChanged(object newTheme)
	{
		base.ThemeChanged(newTheme);
		// A null theme is passed to the base class, and after that no icons are read.
		if (newTheme == null)
			return;
		ThemeValueReader res = new ThemeValueReader(newTheme);

		string treesPath = "C1Input\\C1CheckBox\\";
		string key1 = treesPath + "CheckedIcon";
		// Only icons the theme defines are replaced; any icon the theme leaves out keeps its
		// current image.
		if (res.HasValue(key1))
			this.CheckedIcon = res.GetC1Icon(key1) as C1Icon;
		string key2 = treesPath + "UncheckedIcon";
		if (res.HasValue(key2))
			this.UncheckedIcon = res.GetC1Icon(key2) as C1Icon;
		string key3 = treesPath + "IndeterminateIcon";
		if (res.HasValue(key3))
			this.IndeterminateIcon = res.GetC1Icon(key3) as C1Icon;
	}

	#endregion

	#region ** events

	/// <summary>
	/// Double-click events are hidden from the designer because standard double-click handling is
	/// turned off in the constructor.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public new event System.EventHandler DoubleClick
	{
		add
		{
			base.DoubleClick += value;
		}
		remove
		{
			base.DoubleClick -= value;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public new event System.Windows.Forms.MouseEventHandler MouseDoubleClick
	{
		add
		{
			base.MouseDoubleClick += value;
		}
		remove
		{
			base.MouseDoubleClick -= value;
		}
	}

	#endregion

	#region ** UIAutomation

	/// <summary>
	/// Creates an instance of UiaControl.
	/// </summary>
	/// <returns>A new UiaControl.</returns>
	protected override UiaControl CreateUiaControl()
	{
		return new CheckBoxProvider(this);
	}

	#endregion

}
