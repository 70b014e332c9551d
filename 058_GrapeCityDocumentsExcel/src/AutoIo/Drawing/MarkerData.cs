namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// All four members are Brush2, including Size, and each starts null.
/// </summary>
internal class MarkerData
{
	private Brush2 symbol;

	private Brush2 size;

	private Brush2 fillColor;

	private Brush2 borderColor;

	public Brush2 Symbol
	{
		get
		{
			return symbol;
		}
		set
		{
			symbol = value;
		}
	}

	public Brush2 Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public Brush2 FillColor
	{
		get
		{
			return fillColor;
		}
		set
		{
			fillColor = value;
		}
	}

	public Brush2 BorderColor
	{
		get
		{
			return borderColor;
		}
		set
		{
			borderColor = value;
		}
	}
}
