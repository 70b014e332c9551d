/*
 * Defines a textarea block element that reads rows, cols and name from its opening tag. After the
 * base layout, it resizes itself to that many font lines high and that many characters wide. A
 * missing style gets a monospace font and a one-pixel border.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Html;
using ItemCheckEventArgs= System.Windows.Forms.ItemCheckEventArgs;
using ListViewItem= System.Windows.Forms.ListViewItem;
using LinkLabel= System.Windows.Forms.LinkLabel;
using TextElement = C1.Framework.TextElement;

#nullable enable

internal class TextAreaElement : HtmlDiv
{
	private int _rows;
	private int _cols;
	private string? _name;

	#region rendering
	public override void Layout(Graphics graphics)
	{
		base.Layout(graphics);
		// Height is rows times the font line height, rounded; 4 rows at 15.5 pixels gives 62. Zero
		// or negative rows keep the base height.
		if (_rows > 0)
			this.SetHeight((int)Math.Round(_rows*Style.Font.GetHeight(graphics)));
		// Width is the measured width of cols copies of 'X', which equals cols characters of text
		// only with a monospace font.
		if (_cols > 0)
			this.SetWidth(Measure(Style, graphics, new string('X', _cols)).Width);

		this.SetDirty(false);
	}

	protected override void ParseOpenTag(HtmlParser parser)
	{
		base.ParseOpenTag(parser);
		Hashtable ht = parser.Attributes;
		int value = 0;
		int value2 = 0;

		string? text;
		// A missing or non-integer attribute leaves the field as it was, which is zero on a new
		// element.
		if ((text = ht["rows"] as string) != null && int.TryParse(text, out value))
			_rows = value;
		if ((text = ht["cols"] as string) != null && int.TryParse(text, out value2))
			_cols = value2;

		_name = ht["name"] as string;

		if (Style == null)
		{
			Style = new Style();
			Style.Font = FormElement.CreateMonospaceFont();
			Style.Border = new Thickness(1);
		}
	}

	#endregion rendering

	public int Rows
	{
		get { return _rows; }
		set { _rows = value; }
	}

	public int Columns
	{
		get { return _cols; }
		set { _cols = value; }
	}
	public string? Name
	{
		get { return _name; }
		set { _name = value; }
	}

	public override string Tag
	{
		get { return "textarea"; }
	}
}
