namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the hour part of the DateTime object that displayed in an editing control.
	/// The DateHourDisplayField type supports the InputMan infrastracture and
	/// is not intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateHourDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		/// <summary>
		/// When set, midnight is shown as 24 instead of 0.
		/// </summary>
		private bool _midnightAs24;
		private bool _showLeadingZero;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateHourDisplayFieldInfo" /> class.
		/// </summary>
		public DateHourDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateHourDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateHourDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateHourDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero and a value that
		/// indicates whether to midnight as 24.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		/// <param name="midnightAs24">
		/// true to use 24:00 click ("11 PM to 24:00") for midnight; otherwise, false.
		/// </param>
		public DateHourDisplayFieldInfo(bool showLeadingZero, bool midnightAs24)
		{
			_showLeadingZero = showLeadingZero;
			_midnightAs24 = midnightAs24;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether to use 24:00 click ("11 PM" to "24") for midnight.
		/// </summary>
		[DefaultValue(false)]
		[SRDescription("DateHourDisplayField.MidnightAs24")]
		public bool MidnightAs24
		{
			get { return _midnightAs24; }
			set { _midnightAs24 = value; }
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateHourDisplayField/ShowLeadingZero/*'/>
		[SRDescription("DateHourDisplayField.ShowLeadingZero")]
		[DefaultValue(false)]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <summary>
		/// The base call applies the prompt character before the hour flags are copied.
		/// </summary>
		internal override void InitializeEditingControl(object dateHourDisplayFieldValue)
		{
			base.InitializeEditingControl(dateHourDisplayFieldValue);
			((DateHourDisplayField)dateHourDisplayFieldValue).MidnightAs24 = _midnightAs24;
			((DateHourDisplayField)dateHourDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override void InitializePaintHelper(object dateHourDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateHourDisplayFieldValue, forText, isGrayScale);
			((DateHourDisplayField)dateHourDisplayFieldValue).MidnightAs24 = _midnightAs24;
			((DateHourDisplayField)dateHourDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateHourDisplayField();
		}
	}
}
