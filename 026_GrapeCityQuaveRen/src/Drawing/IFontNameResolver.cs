namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Gives the name of the installed font that stands for a requested family (written from its
	/// callers and implementers).
	/// </summary>
	public interface IFontNameResolver
	{
		string ResolveFontName(string fontFamily);
	}
}
