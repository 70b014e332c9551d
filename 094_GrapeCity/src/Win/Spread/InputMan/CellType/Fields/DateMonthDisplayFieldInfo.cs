namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the month part of the DateTime
	/// object that displayed in an editing control.
	/// The DateMonthDisplayField type supports the InputMan infrastracture and is not
	/// intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateMonthDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		/// <summary>
		/// The default is Number, matching DefaultValue; constructors that take no pattern keep it.
		/// </summary>
		private MonthPattern _pattern = MonthPattern.Number;
		private bool _showLeadingZero;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMonthDisplayFieldInfo" /> class.
		/// </summary>
		public DateMonthDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMonthDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateMonthDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMonthDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero and a MonthPattern.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		/// <param name="pattern">
		/// One of the enumeration values specifying the month pattern. This might be MonthNames,
		/// MonthAbbreviatedNames, or Number.
		/// </param>
		public DateMonthDisplayFieldInfo(bool showLeadingZero, MonthPattern pattern)
		{
			_showLeadingZero = showLeadingZero;
			_pattern = pattern;
		}
		
		/// <summary>
		/// Gets or sets pattern of this DateMonthDisplayField.
		/// This property takes the value from the MonthPattern enumerated type.
		/// </summary>
		[DefaultValue(MonthPattern.Number)]
		[SRDescription("DateMonthDisplayField.Pattern")]
		public MonthPattern Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateMonthDisplayField/ShowLeadingZero/*'/>
		[SRDescription("DateMonthDisplayField.ShowLeadingZero")]
		[DefaultValue(false)]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <summary>
		/// Pattern and leading-zero are both always copied, so a reused field takes this cell's
		/// values in full.
		/// </summary>
		internal override void InitializeEditingControl(object dateMonthDisplayFieldValue)
		{
			base.InitializeEditingControl(dateMonthDisplayFieldValue);
			((DateMonthDisplayField)dateMonthDisplayFieldValue).Pattern = _pattern;
			((DateMonthDisplayField)dateMonthDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override void InitializePaintHelper(object dateMonthDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateMonthDisplayFieldValue, forText, isGrayScale);
			((DateMonthDisplayField)dateMonthDisplayFieldValue).Pattern = _pattern;
			((DateMonthDisplayField)dateMonthDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateMonthDisplayField();
		}
	}
}
