namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the minute part of the DateTime
	/// object that displayed in an editing control.
	/// The DateMinuteDisplayField type supports the InputMan infrastracture and is not
	/// intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateMinuteDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		private bool _showLeadingZero;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMinuteDisplayFieldInfo" /> class.
		/// </summary>
		public DateMinuteDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateMinuteDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateMinuteDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateMinuteDisplayField/ShowLeadingZero/*'/>
		[SRDescription("DateMinuteDisplayField.ShowLeadingZero")]
		[DefaultValue(false)]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <summary>
		/// Base first, then the leading-zero flag; the flag has no unset state and is always
		/// copied.
		/// </summary>
		internal override void InitializeEditingControl(object dateMinuteDisplayFieldValue)
		{
			base.InitializeEditingControl(dateMinuteDisplayFieldValue);
			((DateMinuteDisplayField)dateMinuteDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override void InitializePaintHelper(object dateMinuteDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateMinuteDisplayFieldValue, forText, isGrayScale);
			((DateMinuteDisplayField)dateMinuteDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateMinuteDisplayField();
		}
	}
}
