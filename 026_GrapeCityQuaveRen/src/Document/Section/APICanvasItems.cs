namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Alignment of text horizontally.
	/// </summary>
	public enum AlignmentTypes
	{
		/// <summary>
		/// Aligns text to left.
		/// <remarks>
		/// For <b>Group</b> in tables if <see cref="CellAlignmentTypes.Near"/> is same as <see cref="AlignmentTypes.Near"/>.
		/// </remarks>
		/// <seealso cref="ExCanvasDrawTextBegin.Align"/>
		/// <seealso cref="ExCanvasDrawTextBegin.AlignHorz"/>
		/// </summary>
		Near = 0,
		/// <summary>Aligns text to center.</summary>
		/// <seealso cref="ExCanvasDrawTextBegin.Align"/>
		/// <seealso cref="ExCanvasDrawTextBegin.AlignHorz"/>
		Center = 1,
		/// <summary>Aligns text to right.</summary>
		/// <seealso cref="ExCanvasDrawTextBegin.Align"/>
		/// <seealso cref="ExCanvasDrawTextBegin.AlignHorz"/>
		Far = 2
	};

	/// <summary>
	/// BackgroundStyle of text.
	/// </summary>
	public enum BackgroundStyle
	{
		/// <summary>
		/// transparent background.
		/// </summary>
		Transparent = 0, 
		/// <summary>
		/// opaque background.
		/// </summary>
		Opaque
	};
}
