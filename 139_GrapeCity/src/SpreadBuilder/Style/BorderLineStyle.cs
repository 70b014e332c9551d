namespace GrapeCity.SpreadBuilder.Style
{
	/// <summary>
	/// Line styles of a cell border, numbered as the XF record stores them (4 bits per side,
	/// 0 to 13). Excel 95 files know only 0 to 7 (see SpreadUtility.BorderStyleToBiff7BorderStyle).
	/// </summary>
	public enum BorderLineStyle : short
	{
		/// <summary>No border.</summary>
		None = 0,
		/// <summary>Thin line.</summary>
		Thin = 1,
		/// <summary>Medium line.</summary>
		Medium = 2,
		/// <summary>Dashed line.</summary>
		Dashed = 3,
		/// <summary>Dotted line.</summary>
		Dotted = 4,
		/// <summary>Thick line.</summary>
		Thick = 5,
		/// <summary>Double line.</summary>
		Double = 6,
		/// <summary>Hair line, the last style Excel 95 knows.</summary>
		Hair = 7,
		/// <summary>Same as Hair: the widely spaced dots of the hair line.</summary>
		DotDot = Hair,
		/// <summary>Medium dashed line.</summary>
		MediumDashed = 8,
		/// <summary>Dash-dot line.</summary>
		DashDot = 9,
		/// <summary>Medium dash-dot line.</summary>
		MediumDashDot = 10,
		/// <summary>Dash-dot-dot line.</summary>
		DashDotDot = 11,
		/// <summary>Medium dash-dot-dot line.</summary>
		MediumDashDotDot = 12,
		/// <summary>Slanted dash-dot line.</summary>
		SlantedDashDot = 13
	}
}
