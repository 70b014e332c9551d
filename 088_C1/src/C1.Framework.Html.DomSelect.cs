/*
 * Models a select list and its options. SelectElement.Parse reads the opening tag, then pulls
 * tokens until a block end. Each option tag becomes an OptionElement child, and that child takes
 * the first text after it that is not empty. Layout sizes the list from the visible row count and
 * the longest option text. OptionElement.RenderContent draws either the selected option alone or,
 * for multiple lists, the options stacked at the x position recorded by the first one.
 */
using System;
using System.Collections;
using System.Drawing;
using C1.Framework;
using C1.Framework.Html;
using TextElement = C1.Framework.TextElement;

#nullable enable

internal class SelectElement : HtmlDiv
{
	private bool _multiple;
	private int _size;
	private string? _name;
	private int _contentX;

	#region ** rendering

	/// <summary>
	/// Each visible child is drawn at its own bounds shifted by the list's origin, with no clip
	/// set; each OptionElement decides for itself whether and where to draw.
	/// </summary>
	public override void RenderChildren(Graphics graphics, Rectangle bounds)
	{
		if (!HasChildren)
			return;

		for (int i = 0; i < Children.Count; i++)
		{
			Element e = Children[i];
			if (!e.Visible)
				continue;
			Rectangle r = e.Bounds;
			r.Offset(bounds.Location);
			e.Render(graphics, r);
		}
	}

	public override void Layout(Graphics graphics)
	{
		base.Layout(graphics);
		// Only multiple lists take a fixed height: size rows times the line height, so size 3 at
		// 16 pixels gives 48.
		if (_multiple && _size > 0)
			this.SetHeight((int)Math.Round(_size * Style.Font.GetHeight(graphics)));

		// assume maxWidth is 10 chars
		string maxString = new string('X', 10);
		foreach (OptionElement el in Children)
		{
			// Options are compared by character count, not measured width, and a text replaces the
			// current one only when strictly longer.
			if (el.Text.Length > maxString.Length)
				maxString = el.Text;
		}
		// Width fits the longest option text, never less than ten 'X' characters, plus 12 extra
		// pixels.
		this.SetWidth(Measure(Style, graphics, maxString).Width + 12);
		this.SetDirty(false);
	}

	protected override void ParseOpenTag(HtmlParser parser)
	{
		base.ParseOpenTag(parser);
		Hashtable ht = parser.Attributes;
		// The multiple attribute counts as set whenever it appears, with or without a value.
		_multiple = ht.ContainsKey("multiple");
		int value;
		string? text;
		if ((text = ht["size"] as string) != null && int.TryParse(text, out value))
			_size = value;
		_name = ht["name"] as string;

		if (Style == null)
		{
			Style = new Style();
			Style.Font = FormElement.CreateMonospaceFont();
			Style.Border = new Thickness(1);
		}
	}

	#endregion

	#region ** parsing

	public override void Parse(HtmlParser parser)
	{
		parser.StartBlock("select");

		ParseOpenTag(parser);

		parser.Read();
		OptionElement? current = null;
		while (!parser.EndOfFile())
		{
			if (parser.Tag == string.Empty)
			{
				string text = parser.DecodeText(false);
				// Only an option still without text takes a text token, so later text chunks in or
				// after it are dropped.
				if (current != null && current.Text.Length == 0)
					current.Text = text;
				parser.Read();
			}
			else if (parser.Tag == "/option")
			{
				parser.Read();
				parser.SkipWhitespace();
			}
			else
			{
				if (parser.Tag == "option")
				{
					current = new OptionElement();
					current.ParseAttributes(parser);
					Children.Add(current);
				}

				// Any block end stops the loop. The token is consumed only when it is this
				// element's own closing tag, matched without case after the leading slash, so
				// other block ends are left for the caller.
				if (parser.IsDivEnd)
				{
					if (string.Compare(parser.Tag, 1, Tag, 0, Tag.Length, true) == 0)
						parser.Read();
					break;
				}

				// Every other tag, including the option tag just handled, is stepped over here.
				parser.Read();
			}
		}

		parser.FinishBlock("select");
	}

	#endregion parsing

	public bool Multiple
	{
		get { return _multiple; }
		set { _multiple = value; }
	}

	public int Size4
	{
		get { return _size; }
		set { _size = value; }
	}

	public string? Name
	{
		get { return _name; }
		set { _name = value; }
	}

	internal int ContentX
	{
		get { return _contentX; }
		set { _contentX = value; }
	}

	public override string Tag
	{
		get { return "select"; }
	}
}

internal class OptionElement : TextElement
{
	public override void RenderContent(Graphics graphics, Rectangle bounds)
	{
		Style style = this.RenderStyle.Clone();
		var parent = Parent as SelectElement;
		// Single lists draw only the selected option; multiple lists draw every option up to the
		// visible count.
		if (parent != null && (parent.Multiple || this.Selected))
		{
			if (parent.Multiple)
			{
				int idx = parent.Children.IndexOf(this);
				// Options at index Size4 or beyond are not drawn, so with size 3 only indices 0 to
				// 2 appear.
				if (idx >= parent.Size4)
					return; // beyond visible range

				// The first option records its x position in the parent and later ones reuse it so
				// all rows align, which relies on option 0 rendering first.
				if (idx == 0)
					parent.ContentX = bounds.X;
				float lh = parent.Style.Font.GetHeight(graphics);
				bounds.X = parent.ContentX;
				// Each row moves down by its index times the line height; index 2 at 16 pixels
				// lands 32 pixels lower.
				bounds.Y += (int)Math.Round(idx*lh);
			}
			else
			{
				// The background is cleared only on the cloned style, so the option's stored
				// highlight stays unchanged.
				style.BackColor = Color.Transparent;
			}
			RenderContent(style, graphics, Text, bounds);
		}

	}

	public void ParseAttributes(HtmlParser parser)
	{
		// do basic parsing
		Hashtable ht = parser.Attributes;
		Selected = ht.ContainsKey("selected");

		// Only selected options without a style get a monospace font and a light blue background,
		// which marks them in multiple lists.
		if (Style == null && Selected)
		{
			Style = new Style();
			Style.Font = FormElement.CreateMonospaceFont();
			Style.BackColor = Color.LightBlue;
		}
	}

	public bool Selected
	{
		get { return _selected; }
		set { _selected = value; }
	}

	private bool _selected;
}
