namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Page orientation
	/// </summary>
	public enum PageOrientation
	{
		/// <summary>
		/// Default comes first so that an uninitialised value means no explicit orientation.
		/// </summary>
		Default,
		Portrait,
		Landscape
	}
}
