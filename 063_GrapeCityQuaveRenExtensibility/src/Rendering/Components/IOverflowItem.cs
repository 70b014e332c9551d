namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines family of report itemss having capability to continue contents onto new page/area they originally produced during layout pagination process.
	/// </summary>
	public interface IOverflowItem : IReportItem
	{
		//Name of parenti overflow item whose contents will be continued on this item at the next area.
		string OverflowName { get; }
	}
}
