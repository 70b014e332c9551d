/*
 * Body grid: column and row collections plus a flag for ignoring cell page breaks.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixBody
	{
		IItemCollection<ITablixColumn> ColumnCollection
		{
			get;
		}

		IItemCollection<ITablixRow> RowCollection
		{
			get;
		}

		bool IgnoreCellPageBreaks
		{
			get;
		}
	}
}
