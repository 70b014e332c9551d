namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the hour part of the DateTime object in an editing control.
	/// The DateHourField type has no public constructor and can be accessed from the field collection
	/// object of the editing control.
	/// </summary>
	[Serializable]
	public class DateHourFieldInfo : DateInputFieldInfo
	{
		private bool _midnightAs24;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateHourFieldInfo" /> class.
		/// </summary>
		public DateHourFieldInfo()
		{
		}

		/// <summary>
		/// Gets or sets a value that indicates whether to use 24:00 click ("11 PM" to "24") for midnight.
		/// </summary>
		[DefaultValue(false)]
		[SRDescription("DateHourField.MidnightAs24")]
		public bool MidnightAs24
		{
			get { return _midnightAs24; }
			set { _midnightAs24 = value; }
		}

		/// <summary>
		/// MidnightAs24 is copied unconditionally; false is both the default and the unset state.
		/// </summary>
		internal override void InitializeEditingControl(object dateHourFieldValue)
		{
			base.InitializeEditingControl(dateHourFieldValue);
			((DateHourField)dateHourFieldValue).MidnightAs24 = _midnightAs24;
		}

		internal override void InitializePaintHelper(object dateHourFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateHourFieldValue, forText, isGrayScale);
			((DateHourField)dateHourFieldValue).MidnightAs24 = _midnightAs24;
		}

		internal override Field CreateEditingControlObject()
		{
			return new DateHourField();
		}
	}
}
