namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the minute part of the DateTime object in an editing control.
	/// The DateMinuteField type has no public constructor and can be accessed from the
	/// field collection object of the editing control.
	/// </summary>
	[Serializable]
	public class DateMinuteFieldInfo : DateInputFieldInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateMinuteFieldInfo" /> class.
		/// </summary>
		public DateMinuteFieldInfo()
		{
		}

		/// <summary>
		/// Carries only the inherited prompt and spin settings; minute formatting is left to the
		/// created field.
		/// </summary>
		internal override Field CreateEditingControlObject()
		{
			return new DateMinuteField();
		}
	}
}
