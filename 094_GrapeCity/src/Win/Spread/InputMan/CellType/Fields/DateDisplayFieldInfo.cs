namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Serves as a base class for serializing classes that inherit from the DateInputDisplayField class.
	/// </summary>
	[Serializable]
	public abstract class DateDisplayFieldInfo : DisplayFieldInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateDisplayFieldInfo" /> class.
		/// </summary>
		protected DateDisplayFieldInfo()
		{
		}
	}
}
