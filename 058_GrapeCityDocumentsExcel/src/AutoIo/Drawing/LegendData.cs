/*
 * Holds only a DataPoint2 Anchor for a legend, null until set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LegendData
{
	private DataPoint2 anchor;

	public DataPoint2 Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}
}
