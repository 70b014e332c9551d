namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Specifies border line style.
	/// </summary>
	public enum BorderLineStyle : byte
	{
		/// <summary>
		/// No border.
		/// </summary>
		None = 0,
		/// <summary>
		/// Solid
		/// </summary>
		Solid,
		/// <summary>
		/// Dashed
		/// </summary>
		Dash,
		/// <summary>
		/// Dotted
		/// </summary>
		Dot,
		/// <summary>
		/// Dash-Dot
		/// </summary>
		DashDot,
		/// <summary>
		/// Dash-Dash-Dot
		/// </summary>
		DashDotDot,
		/// <summary>
		/// Double-line
		/// </summary>
		Double,
		/// <summary>
		/// Solid, thick
		/// </summary>
		ThickSolid,
		/// <summary>
		/// Dashed, thick
		/// </summary>
		ThickDash,
		/// <summary>
		/// Dotted, thick
		/// </summary>
		ThickDot,
		/// <summary>
		/// Dash-Dot, thick
		/// </summary>
		ThickDashDot,
		/// <summary>
		/// Dash-Dash-Dot, thick
		/// </summary>
		ThickDashDotDot,
		/// <summary>
		/// Double-line, thick
		/// </summary>
		ThickDouble,
		/// <summary>
		/// Solid, extra thick
		/// </summary>
		ExtraThickSolid,
	}
}
