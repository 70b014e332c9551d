/*
 * Holds a text body's Caption string with IntegerValue Padding and Spacing; TextBodyWrapper2
 * creates it on the first set of any of the three.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TextBodyData
{
	private string caption;

	private IntegerValue padding;

	private IntegerValue spacing;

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

	public IntegerValue Spacing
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
