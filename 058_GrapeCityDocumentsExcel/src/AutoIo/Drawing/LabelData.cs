namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Four independent Brush2 slots; unset ones stay null with no default.
/// </summary>
internal class LabelData
{
	private Brush2 font;

	private Brush2 background;

	private Brush2 border;

	private Brush2 padding;

	public Brush2 Font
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

	public Brush2 Background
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

	public Brush2 Border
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

	public Brush2 Padding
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
