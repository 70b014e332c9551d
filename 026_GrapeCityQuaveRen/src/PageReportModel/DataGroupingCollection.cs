/*
 * An ItemCollection of data groupings with no added members.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class DataGroupingCollection : ItemCollection<DataGrouping>
	{
	}
}
