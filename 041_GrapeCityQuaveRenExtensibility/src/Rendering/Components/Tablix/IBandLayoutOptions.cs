/*
 * Read-only band layout: row and column counts, plus cover-flow, play-axis and tab-strip settings.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface IBandLayoutOptions
	{
		int RowCount
		{
			get;
		}

		int ColumnCount
		{
			get;
		}

		ICoverFlow CoverFlow
		{
			get;
		}

		IPlayAxis PlayAxis
		{
			get;
		}

		ITabStrip TabStrip
		{
			get;
		}
	}
}
