namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Marks a report item whose content is laid out as one static range (image, chart, map).
	/// </summary>
	public interface IStaticItem : IReportItem
	{
	}
}
