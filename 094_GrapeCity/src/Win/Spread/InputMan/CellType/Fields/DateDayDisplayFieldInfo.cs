namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the day part of the DateTime object that displayed in the editing control.
	/// The DateDayDisplayField type supports the InputMan infrastracture and is not intended
	/// to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateDayDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		private bool _showLeadingZero;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateDayDisplayFieldInfo" /> class.
		/// </summary>
		public DateDayDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateDayDisplayFieldInfo" /> class with a value that
		/// indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateDayDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateDayDisplayField/ShowLeadingZero/*'/>
		[DefaultValue(false)]
		[SRDescription("DateDayDisplayField.ShowLeadingZero")]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <summary>
		/// Base first so the prompt character is applied before this class's leading-zero flag.
		/// </summary>
		internal override void InitializeEditingControl(object dateDayDisplayFieldValue)
		{
			base.InitializeEditingControl(dateDayDisplayFieldValue);
			((DateDayDisplayField)dateDayDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override void InitializePaintHelper(object dateInputDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateInputDisplayFieldValue, forText, isGrayScale);
			((DateDayDisplayField)dateInputDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		/// <summary>
		/// Display fields build a DisplayField, not an editable Field, so they take no input.
		/// </summary>
		internal override DisplayField CreateEditingControlObject()
		{
			return new DateDayDisplayField();
		}
	}
}
