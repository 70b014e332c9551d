/*
 * Holds a series marker's symbol, size and two colors as plain slots. The setters store whatever
 * they receive with no range or consistency check, so a size without a symbol is accepted.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// All four members are IntegerValue, including Size, and each starts null.
/// </summary>
internal class MarkerData
{
	private IntegerValue symbol;

	private IntegerValue size;

	private IntegerValue fillColor;

	private IntegerValue borderColor;

	public IntegerValue Symbol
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

	public IntegerValue Size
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

	public IntegerValue FillColor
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

	public IntegerValue BorderColor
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
