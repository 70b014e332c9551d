/// <summary>
/// Panel laid out by StripLayout, with a strip ruler attached to each child element through
/// StripLayout's static accessors.
/// </summary>
internal class StripRulerPanel : LayoutPanel
{
	protected override ElementLayout LayoutEngine => new StripLayout();

	public StripRulerBase GetStripRuler(GrapeCity.Framework.Views.IElement element)
	{
		return StripLayout.GetStripRuler(element);
	}

	public void SetStripRuler(GrapeCity.Framework.Views.IElement element, StripRulerBase value)
	{
		StripLayout.SetStripRuler(element, value);
	}
}
