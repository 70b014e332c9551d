/*
 * A cell's report item with its column and row span.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ICellContents
	{
		int ColSpan
		{
			get;
		}

		int RowSpan
		{
			get;
		}

		IReportItem ReportItem
		{
			get;
		}
	}
}
