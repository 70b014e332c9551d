using C1.Framework;
using C1.Framework.Html;

#nullable enable

/// <summary>
/// The factory class that actually creates the parsed elements
/// </summary>
internal class InlineSpanParser
{
	/// <summary>
	/// The current style being built up
	/// </summary>
	protected Style style;
	/// <summary>
	/// The parent container for the current element collection being process onto
	/// </summary>
	protected HtmlDiv container;

	/// <summary>
	/// Initializes a new instance of the InlineSpanParser class.
	/// </summary>
	/// <param name="parent">The parent container that the parsed tags will be added to</param>
	/// <param name="style">the current inherited style that will be expanded by tag styles</param>
	public InlineSpanParser(HtmlDiv parent, Style style)
	{
		container = parent;
		this.style = style;
	}

	/// <summary>
	/// Calls and returns the correct factory object for the given tag type.
	/// </summary>
	/// <param name="tag">tag type</param>
	/// <param name="parent">the current container</param>
	/// <param name="style">the current style</param>
	/// <returns>The factory object which is match for the given tag</returns>
	public static InlineSpanParser Create(string tag, HtmlDiv parent, Style style)
	{
		// Tags with no handler of their own fall back to the plain handler, which applies only the
		// tag style.
		switch(tag)
		{
			case "font":
			case "sub":
			case "sup":
				return new ScriptTagHandler(parent, style);
			case "img":
				return new ImageTagHandler(parent, style);
			case "a":
				return new AnchorTagHandler(parent, style);
			case "em":
				return new EmphasisSpanParser(parent, style);
			default:
				return new InlineSpanParser(parent, style);
		}
	}

	/// <summary>
	/// Produces the tags from the given Html parser object
	/// </summary>
	/// <param name="parser">the Html parser object</param>
	public virtual void ParseContent(HtmlParser parser)
	{
		parser.StartBlock("span");
		// The baseline offset is saved and restored so sub or sup changes inside this span end
		// with it.
		int offset = container.CurrentBaseLineOffset;
		if (parser.IsSpanStart)
		{
			this.ApplyTagStyle(parser);
			parser.Read();
		}
		while (!parser.EndOfFile())
		{
			if (parser.Tag == string.Empty)
			{
				// White space is kept in pre blocks and in containers that do not wrap.
				bool preserveWhitespace = (container is PreformattedElement || (container.Style!=null && !container.Style.WordWrap));
				string text = parser.DecodeText(preserveWhitespace);
				if (text.Length > 0) container.AddText(text, this.style);
				parser.Read();
			}
			else if (parser.Tag == "br")
			{
				container.AddText("\r\n");
				parser.SkipWhitespace();
				container.TrailingWrappable = true;
				parser.Read();
			}
			else if (parser.Tag == "hr")
			{
				// A rule after existing content opens a new sibling paragraph with a copy of the
				// parent style, so the rule and what follows begin below.
				if (container.Children.Count > 0 && !(container is DivContainerElement))
				{
					Element oldContainer = container.Parent;
					ParagraphElement2 block = new ParagraphElement2();
					block.Style = oldContainer.Style?.Clone();
					oldContainer.Children.Add(block);
					container = block;
				}
				container.Children.Add(new HorizontalRule(parser));
				parser.SkipWhitespace();
				container.TrailingWrappable = true;
				parser.Read();
			}
			else if (parser.IsSpanStart)
			{
				InlineSpanParser ef = Create(parser.Tag, container, this.style);
				ef.ParseContent(parser);
			}
			else if (parser.IsSpanEnd)
			{
				parser.Read();
				break;
			}
			else if (parser.IsDivStart || parser.IsDivEnd)
			{
				// Div tags are left unread so the block parser handles them.
				break;	// bail out on divs
			}
			else
			{
				// Unknown tags are dropped, but white space after them still allows a wrap.
				container.TrailingWrappable |= parser.SkipWhitespace() ;
				parser.Read();
				continue;
			}
		}
		container.CurrentBaseLineOffset = offset;
		parser.FinishBlock("span");
	}

	/// <summary>
	/// A function that parses the style attribute into a usefull style class
	/// </summary>
	/// <param name="parser">the html parse object</param>
	protected virtual void ApplyTagStyle(HtmlParser parser)
	{
		style = parser.ParseTagStyle(style, container);
	}

	/// <summary>
	/// The list of parsable tag types in this Dom library
	/// </summary>
	internal static string[] InlineTags = new string[]
	{
		"span","font","b","i","u","em","strong","sub","sup","code","tt","small",
		"big","s","strike","img","a","address","q","cite", "del","ins","dfn",
		"kbd","samp","var","abbr","acronym"
	};
}

#region ** EmFactory

/// <summary>
/// The factory class for processing Em elements
/// </summary>
internal class EmphasisSpanParser : InlineSpanParser
{
	/// <summary>
	/// Initializes a new instance of the EmphasisSpanParser object
	/// </summary>
	/// <param name="parent">the parent container object</param>
	/// <param name="style">the currently built up style</param>
	public EmphasisSpanParser(HtmlDiv parent, Style style) : base(parent, style)
	{
	}

	/// <summary>
	/// A function that processes an actual parsed Html tag
	/// </summary>
	/// <param name="parser">the Html parser object</param>
	public override void ParseContent(HtmlParser parser)
	{
		int count = container.Children.Count;
		base.ParseContent(parser);
		int count2 = container.Children.Count;

		// When the span yields more than one element, all become hit-testable, with the first,
		// middle and last elements marked apart so they act as one.
		if (count2 - count > 1)
		{
			for (int i = count; i < count2; i++)
			{
				Element e = container.Children[i];
				e.HitTestable = true;
				if (i == count)
					e.EdgeMode = PickerLayout.List;
				else if (i == count2 - 1)
					e.EdgeMode = PickerLayout.Custom;
				else
					e.EdgeMode = PickerLayout.Wheel;
			}
		}
	}
}

#endregion
