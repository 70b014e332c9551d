namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Flat store behind TextBodyWrapper2; every member starts null.
/// </summary>
internal class TextBodyData
{
	private string caption;

	private Brush2 padding;

	private Brush2 spacing;

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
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

	public Brush2 Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}
}
