namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Serves as a base class for serializing classes that inherit from the DateField class.
	/// </summary>
	[Serializable]
	public abstract class DateFieldInfo : FieldInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateFieldInfo" /> class.
		/// </summary>
		protected DateFieldInfo()
		{
		}
	}
}
