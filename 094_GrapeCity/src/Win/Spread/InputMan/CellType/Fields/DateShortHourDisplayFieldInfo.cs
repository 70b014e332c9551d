namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the hour information of DateTime object in 12 hour system.
	/// The DateShortHourDisplayField type supports the InputMan infrastracture and is not
	/// intended to be used directly from your code.
	/// </summary>
	[Serializable]
	public class DateShortHourDisplayFieldInfo : DateInputDisplayFieldInfo
	{
		private bool _showLeadingZero;
		/// <summary>
		/// Defaults to Hour0As12, matching DefaultValue; the single-argument constructor keeps it.
		/// </summary>
		private Hour12Mode _hour12Mode = Hour12Mode.Hour0As12;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateShortHourDisplayFieldInfo" /> class.
		/// </summary>
		public DateShortHourDisplayFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateShortHourDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		public DateShortHourDisplayFieldInfo(bool showLeadingZero)
		{
			_showLeadingZero = showLeadingZero;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateShortHourDisplayFieldInfo" /> class
		/// with a value that indicates whether to show leading zero and Hour12Mode.
		/// </summary>
		/// <param name="showLeadingZero">true to show leading zero; otherwise, false.</param>
		/// <param name="hour12Mode">Hour12Mode to display Hour(12 hour system).</param>
		public DateShortHourDisplayFieldInfo(bool showLeadingZero, Hour12Mode hour12Mode)
		{
			_showLeadingZero = showLeadingZero;
			_hour12Mode = hour12Mode;
		}

		/// <summary>
		/// Gets or sets Hour12Mode of this DateShortHourDisplayField.
		/// </summary>
		[SRDescription("DateShortHourDisplayField.Hour12Mode")]
		[DefaultValue(Hour12Mode.Hour0As12)]
		public Hour12Mode Hour12Mode
		{
			get { return _hour12Mode; }
			set { _hour12Mode = value; }
		}

		/// <include file='../../RES/ACDoc.xml' path='InputMan/!defaults/DateShortHourDisplayField/ShowLeadingZero/*'/>
		[DefaultValue(false)]
		[SRDescription("DateShortHourDisplayField.ShowLeadingZero")]
		public bool ShowLeadingZero
		{
			get { return _showLeadingZero; }
			set { _showLeadingZero = value; }
		}

		/// <summary>
		/// Hour12Mode and leading-zero are always copied after the base sets the prompt character.
		/// </summary>
		internal override void InitializeEditingControl(object dateShortHourDisplayFieldValue)
		{
			base.InitializeEditingControl(dateShortHourDisplayFieldValue);
			((DateShortHourDisplayField)dateShortHourDisplayFieldValue).Hour12Mode = _hour12Mode;
			((DateShortHourDisplayField)dateShortHourDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		/// <summary>
		/// Same copy as the editor path so painted and edited hours agree.
		/// </summary>
		internal override void InitializePaintHelper(object dateShortHourDisplayFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateShortHourDisplayFieldValue, forText, isGrayScale);
			((DateShortHourDisplayField)dateShortHourDisplayFieldValue).Hour12Mode = _hour12Mode;
			((DateShortHourDisplayField)dateShortHourDisplayFieldValue).ShowLeadingZero = _showLeadingZero;
		}

		internal override DisplayField CreateEditingControlObject()
		{
			return new DateShortHourDisplayField();
		}
	}
}
