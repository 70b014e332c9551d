namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// A report item with a text that describes it to readers that can't see it (the alternate
	/// text of a tagged PDF's figures). Written from its caller (118 FigureTagRenderer).
	/// </summary>
	public interface IAccessibleItem
	{
		string AccessibleDescription { get; }
	}
}
