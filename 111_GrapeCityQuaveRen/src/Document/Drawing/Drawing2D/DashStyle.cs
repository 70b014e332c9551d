namespace GrapeCity.QuaveRen.Document.Drawing.Drawing2D
{
	/// <summary>
	/// Line dash style of the document's drawing model. The GDI+ back end casts it to
	/// System.Drawing.Drawing2D.DashStyle, so the shared members keep GDI+'s values; Unknown marks a
	/// style that none of them describes.
	/// </summary>
	public enum DashStyle
	{
		Solid = 0,
		Dash = 1,
		Dot = 2,
		DashDot = 3,
		DashDotDot = 4,
		Custom = 5,
		Unknown = 6
	}
}
