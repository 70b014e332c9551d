namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Represents and handles the year part of the Era in an editing control.
	/// The DateEraYearField class cannot be instantiated directly, 
	/// but developers can access DateEraYearField information from the DateEraYearField property
	/// of the FieldInfoCollection class.
	/// See the FieldInfoCollection class reference for more information and example.
	/// </summary>
	/// <remarks>
	/// This class will be exposed year part of Era.
	/// This will be calculated using year part of date and formatted according to regional settings.
	/// Era contains one or two digit in year field.
	/// </remarks>
	[Serializable]
	public class DateEraYearFieldInfo: DateInputFieldInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateEraYearFieldInfo" /> class.
		/// </summary>
		public DateEraYearFieldInfo()
		{
		}

		/// <summary>
		/// Carries only the inherited prompt and spin settings; the year value itself is computed
		/// by the created field.
		/// </summary>
		internal override Field CreateEditingControlObject()
		{
			return new DateEraYearField();
		}
	}
}
