namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the month part of the DateTime object in an editing control.
	/// The DateMonthField type has no public constructor and can be accessed from the
	/// field collection object of the editing control.
	/// </summary>
	[Serializable]
	public class DateMonthFieldInfo : DateInputFieldInfo
	{
		/// <summary>
		/// The default is Number, matching DefaultValue; the drop-down flags default to false.
		/// </summary>
		private MonthPattern _pattern = MonthPattern.Number;
		private bool _autoDropDown;
		private bool _dropDownEnabled;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMonthFieldInfo" /> class.
		/// </summary>
		public DateMonthFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMonthFieldInfo" />
		/// class with a value that indicates the MonthPattern.
		/// </summary>
		/// <param name="pattern">
		/// One of the enumeration values specifying the month pattern. This might be MonthNames,
		/// MonthAbbreviatedNames, or Number.
		/// </param>
		public DateMonthFieldInfo(MonthPattern pattern)
		{
			_pattern = pattern;
		}

		/// <summary>
		/// Gets or sets the value that determine whether this editing object
		/// drop down the list when the textbox get the focus.
		/// </summary>
		[DefaultValue(false)]
		[SRDescription("IDropDown.AutoDropDown")]
		public virtual bool AutoDropDown
		{
			get { return _autoDropDown; }
			set { _autoDropDown = value; }
		}

		/// <summary>Gets or sets a value indicating whether the Input control will display a list button a drop-down button.
		/// The drop-down list is only displayed if this property is setted to true. </summary>
		/// <value>
		/// A value indicating whether the Input control will display a list button.
		/// If true, the control will display the list button, otherwise, the list button is hidden and no list is displayed.
		/// The default is false.
		/// </value>
		[SRDescription("IDropDown.DropDownEnabled")]
		[DefaultValue(false)]
		public virtual bool DropDownEnabled
		{
			get { return _dropDownEnabled; }
			set { _dropDownEnabled = value; }
		}
		
		/// <summary>
		/// Gets or sets pattern of this DateMonthField.
		/// This property takes the value from the MonthPattern enumerated type.
		/// </summary>
		[SRDescription("DateMonthField.Pattern")]
		[DefaultValue(MonthPattern.Number)]
		public MonthPattern Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		/// <summary>
		/// The drop-down flags and pattern are copied after the base sets the prompt and spin step.
		/// </summary>
		internal override void InitializeEditingControl(object dateMonthFieldValue)
		{
			base.InitializeEditingControl(dateMonthFieldValue);
			((DateMonthField)dateMonthFieldValue).AutoDropDown = _autoDropDown;
			((DateMonthField)dateMonthFieldValue).DropDownEnabled = _dropDownEnabled;
			((DateMonthField)dateMonthFieldValue).Pattern = _pattern;
		}

		/// <summary>
		/// The painter receives the same three values as the editor, so both render the month the
		/// same way.
		/// </summary>
		internal override void InitializePaintHelper(object dateMonthFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateMonthFieldValue, forText, isGrayScale);
			((DateMonthField)dateMonthFieldValue).AutoDropDown = _autoDropDown;
			((DateMonthField)dateMonthFieldValue).DropDownEnabled = _dropDownEnabled;
			((DateMonthField)dateMonthFieldValue).Pattern = _pattern;
		}

		internal override Field CreateEditingControlObject()
		{
			return new DateMonthField();
		}
	}
}
