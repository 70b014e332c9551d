namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Both coordinates are Brush2 and may be null independently.
/// </summary>
internal class DataPoint2
{
	private Brush2 xValue;

	private Brush2 yValue;

	public Brush2 XValue
	{
		get
		{
			return xValue;
		}
		set
		{
			xValue = value;
		}
	}

	public Brush2 YValue
	{
		get
		{
			return yValue;
		}
		set
		{
			yValue = value;
		}
	}
}
