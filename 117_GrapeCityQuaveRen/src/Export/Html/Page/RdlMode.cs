namespace GrapeCity.QuaveRen.Export.Html.Page
{
	/// <summary>
	/// Determines the behavior of page break elements in Rdl in <see cref="RenderingEngine.Html"/>.
	/// <see cref="RenderingEngine.Mixed"/> rendering engine always uses <see cref="RenderMode.Paginated"/>
	/// </summary>
	public enum RenderMode
	{
		///<summary>
		/// In this mode, physical page breaks are ignored, pages are appended into one endless flow with a narrow horizontal lines where page breaks happened.
		/// This is typically the most user-friendly option, however some reports don't work correctly in this mode.
		/// This mode additionally ignores CanGrow/CanShrink properties and by default makes width of the report equal to the width of the current window.
		/// </summary>
		Galley,
		///<summary>
		/// In this mode, each page is represented as a separate div-block to emulate physical pages.
		/// This is typically the mode that works well with most reports.
		/// </summary>
		Paginated,
	}

	/// <summary>
	/// Determines which rendering engine to use.
	/// </summary>
	public enum RenderingEngine
	{
		/// <summary>
		/// Native Html rendering engine.
		/// </summary>
		Html,
		/// <summary>
		/// Mixed rendering engine. This option allows to use image rendering for isolated parts of the report.
		/// This option uses <see cref="RenderMode.Paginated"/> render mode.
		/// </summary>
		Mixed,
	}
}
