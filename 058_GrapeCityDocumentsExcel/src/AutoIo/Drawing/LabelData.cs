/*
 * Holds label styling in which font, background, border and padding are all IntegerValue rather
 * than strings, so any lookup or conversion of those values happens outside this type.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Four independent IntegerValue slots; unset ones stay null with no default.
/// </summary>
internal class LabelData
{
	private IntegerValue font;

	private IntegerValue background;

	private IntegerValue border;

	private IntegerValue padding;

	public IntegerValue Font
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

	public IntegerValue Border
	{
		get
		{
			return border;
		}
		set
		{
			border = value;
		}
	}

	public IntegerValue Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}
}
