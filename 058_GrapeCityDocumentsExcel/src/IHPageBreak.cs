/*
 * Page break with an extent, a location range, and Delete.
 */
namespace GrapeCity.Documents.Excel
{
	public interface IHPageBreak
	{
		void Delete();

		PageBreakExtent Extent { get; }

		IRange Location { get; }
  }
}
