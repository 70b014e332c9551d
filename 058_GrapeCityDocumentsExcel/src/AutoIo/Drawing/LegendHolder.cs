/*
 * Wraps one LegendData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LegendHolder
{
	private LegendData legend;

	public LegendData Legend
	{
		get
		{
			return legend;
		}
		set
		{
			legend = value;
		}
	}
}
