namespace GrapeCity.QuaveRen.Export .Excel .Page 
{
	/// <summary>
	/// The layout mode of the exported PageDocument.
	/// </summary>
	public enum LayoutMode
	{
		/// <summary>
		/// The layout of the exported document will be exactly as it is in the source document. Content is allowed 
		/// to span across side by side, however the content will be only exported once and only span across the pages.
		/// </summary>
		Galley,
		/// <summary>
		/// The layout of the exported document make will be done so that you would print it out. Content may be exported
		/// more than once (when allowed to span pages horizontally) and content will be wrapped to avoid horizontal 
		/// overflow.
		/// </summary>
		Paginated
	}
}
