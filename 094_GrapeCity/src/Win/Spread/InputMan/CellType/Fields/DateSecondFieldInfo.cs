namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the second part of the DateTime object in an editing control.
	/// The DateSecondField type has no public constructor and can be accessed from the
	/// field collection object of the editing control.
	/// </summary>
	[Serializable]
	public class DateSecondFieldInfo : DateInputFieldInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateSecondFieldInfo" /> class.
		/// </summary>
		public DateSecondFieldInfo()
		{
		}

		/// <summary>
		/// Carries only the inherited prompt and spin settings; second formatting is left to the
		/// created field.
		/// </summary>
		internal override Field CreateEditingControlObject()
		{
			return new DateSecondField();
		}
	}
}
