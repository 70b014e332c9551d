/*
 * Pairs an IntegerValue Text with a DataPoint2 Point; both are plain slots that start null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataLabel
{
	private IntegerValue text;

	private DataPoint2 point;

	public IntegerValue Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public DataPoint2 Point
	{
		get
		{
			return point;
		}
		set
		{
			point = value;
		}
	}
}
