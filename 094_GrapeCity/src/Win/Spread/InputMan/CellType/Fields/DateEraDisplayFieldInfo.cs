namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the Era part of the Date displayed in an editing control.
	/// The DateEraDisplayField type supports the InputMan infrastracture and is not intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateEraDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		private EraPattern _pattern;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraDisplayFieldInfo" /> class.
		/// </summary>
		public DateEraDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraDisplayFieldInfo" />
		/// class with a value that indicates whether to use the era abbreviations.
		/// </summary>
		/// <param name="pattern">EraPattern to use when displaying Era.</param>
		public DateEraDisplayFieldInfo(EraPattern pattern)
		{
			_pattern = pattern;
		}

		/// <summary>
		/// Gets or sets pattern of this DateEraDisplayField.
		/// This property takes the value from the EraPattern enumerated type.
		/// </summary>
		[DefaultValue(EraPattern.EraName)]
		[SRDescription("DateEraDisplayField.Pattern")]
		public EraPattern Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		/// <summary>
		/// The cast throws InvalidCastException if the field is not a DateEraDisplayField, unlike
		/// the "as" casts in the base classes.
		/// </summary>
		internal override void InitializeEditingControl(object dateEraDisplayFieldValue)
		{
			base.InitializeEditingControl(dateEraDisplayFieldValue);
			((DateEraDisplayField)dateEraDisplayFieldValue).Pattern = _pattern;
		}

		internal override void InitializePaintHelper(object dateEraDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateEraDisplayFieldValue, forText, isGrayScale);
			((DateEraDisplayField)dateEraDisplayFieldValue).Pattern = _pattern;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateEraDisplayField();
		}
	}
}
