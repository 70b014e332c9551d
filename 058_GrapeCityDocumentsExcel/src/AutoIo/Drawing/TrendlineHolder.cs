/*
 * Wraps one TrendlineData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TrendlineHolder
{
	private TrendlineData trendline;

	public TrendlineData Trendline
	{
		get
		{
			return trendline;
		}
		set
		{
			trendline = value;
		}
	}
}
