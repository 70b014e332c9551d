/*
 * Holds text formatting with two IntegerValue slots, Color and Background, and three string slots,
 * Font, Language and Alignment. ChartSeriesEntry shares one instance across its five matching
 * properties and creates it on the first set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ParagraphData
{
	private IntegerValue color;

	private IntegerValue background;

	private string font;

	private string language;

	private string alignment;

	public IntegerValue Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public IntegerValue Background
	{
		get
		{
			return background;
		}
		set
		{
			background = value;
		}
	}

	public string Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	public string Language
	{
		get
		{
			return language;
		}
		set
		{
			language = value;
		}
	}

	public string Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}
}
