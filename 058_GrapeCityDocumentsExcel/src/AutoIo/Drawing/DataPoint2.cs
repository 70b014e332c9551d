namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Both coordinates are IntegerValue and may be null independently.
/// </summary>
internal class DataPoint2
{
	private IntegerValue xValue;

	private IntegerValue yValue;

	public IntegerValue XValue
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

	public IntegerValue YValue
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
