namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the Era part of the Date displayed in an editing control.
	/// The DateEraField type has no public constructor and can be accessed from the
	/// field collection object of the editing control.
	/// </summary>
	[Serializable]
	public class DateEraFieldInfo : DateInputFieldInfo
	{
		private EraPattern _pattern;
		/// <summary>
		/// AutoDropDown and DropDownEnabled both default to false, so no era list appears unless
		/// DropDownEnabled is set.
		/// </summary>
		private bool _autoDropDown;
		private bool _dropDownEnabled;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraFieldInfo" /> class.
		/// </summary>
		public DateEraFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraFieldInfo" /> class
		/// with a value indicating whether this field display the era abbreviations.
		/// </summary>
		/// <param name="pattern">Value of the EraPattern enumerated type.</param>
		public DateEraFieldInfo(EraPattern pattern)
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
		/// Gets or sets pattern of this DateEraField.
		/// This property takes the value from the EraPattern enumerated type.
		/// </summary>
		[DefaultValue(EraPattern.EraName)]
		[SRDescription("DateEraField.Pattern")]
		public EraPattern Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		/// <summary>
		/// All three values are copied every time, with no unset state, so the editor always
		/// matches this object exactly.
		/// </summary>
		internal override void InitializeEditingControl(object dateEraFieldValue)
		{
			base.InitializeEditingControl(dateEraFieldValue);
			((DateEraField)dateEraFieldValue).AutoDropDown = _autoDropDown;
			((DateEraField)dateEraFieldValue).DropDownEnabled = _dropDownEnabled;
			((DateEraField)dateEraFieldValue).Pattern = _pattern;
		}

		/// <summary>
		/// Same values as the editor path; the painter receives the drop-down flags even though
		/// painting shows no list.
		/// </summary>
		internal override void InitializePaintHelper(object dateEraFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateEraFieldValue, forText, isGrayScale);
			((DateEraField)dateEraFieldValue).AutoDropDown = _autoDropDown;
			((DateEraField)dateEraFieldValue).DropDownEnabled = _dropDownEnabled;
			((DateEraField)dateEraFieldValue).Pattern = _pattern;
		}

		internal override Field CreateEditingControlObject()
		{
			return new DateEraField();
		}
	}
}
