namespace GrapeCity.SpreadBuilder
{
	/// <summary>Parameters for measuring a string.</summary>
	public struct StringMeasurementParams
	{
		/// <summary>Name of the font.</summary>
		public string FontName;
		/// <summary>Size of the font.</summary>
		public float FontSize;
		/// <summary>Whether the font is italic.</summary>
		public bool FontItalic;
		/// <summary>Whether the font is bold.</summary>
		public bool FontBold;
		/// <summary>Maximum width of the string.</summary>
		public float MaxWidth;
	}
}
