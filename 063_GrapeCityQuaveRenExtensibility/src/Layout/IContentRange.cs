namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Describes part of report item rendered within well defined boundaries.
	/// </summary>
	public interface IContentRange
	{
		/// <summary>
		/// Gets report item that produced this range of content to be processed.
		/// </summary>
		IReportItem Owner { get; }
	}
}
