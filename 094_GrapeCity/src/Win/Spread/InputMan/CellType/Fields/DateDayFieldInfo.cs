namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the day part of the DateTime object in an editing control.
	/// The DateDayField object might be instantiated directly to add to the field collection
	/// and might be handled in the editing control.
	/// </summary>
	[Serializable]
	public class DateDayFieldInfo : DateInputFieldInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateDayFieldInfo" /> class.
		/// </summary>
		public DateDayFieldInfo()
		{
		}

		/// <summary>
		/// Adds no settings of its own; prompt and spin step come from DateInputFieldInfo.
		/// </summary>
		internal override Field CreateEditingControlObject()
		{
			return new DateDayField();
		}
	}
}
