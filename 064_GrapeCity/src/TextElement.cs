/*
 * Models an SVG text element that owns a generated text node holding its string, plus at most one
 * extra child. Text reads and writes go straight to that node. Children yields the node first and
 * then the extra child if one is set. x and y are always written, while textLength and clip-path
 * are written only when set.
 */
using System.Collections.Generic;

internal sealed class TextElement : AttributedElement, ITextContent
{
    private ITreeChild _child;
    private readonly SvgTextNode _text;

    public TextElement(string id, string s, float x, float y)
        : base(id)
    {
        // The node id is derived from the element id; for example, "t1" gives "t1_text".
        this._text = new SvgTextNode(id + "_text", s);
        // The float coordinates are converted to Length up front, so the x and y attributes are
        // always emitted.
        this.X = (Length) x;
        this.Y = (Length) y;
    }

    public override string Name => "text";

    public Length X { get; set; }

    public Length Y { get; set; }

    public Length? TextLength { get; set; }

    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (KeyValuePair<string, string> keyValuePair in base.Attributes)
                yield return keyValuePair;
            yield return new KeyValuePair<string, string>("x", (string) this.X);
            yield return new KeyValuePair<string, string>("y", (string) this.Y);
            Length? textLength = this.TextLength;
            if (textLength.HasValue)
                yield return new KeyValuePair<string, string>("textLength", (string) this.TextLength.Value);
            UrlReference? clipPath = this.ClipPath;
            if (clipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string) clipPath.GetValueOrDefault());
        }
    }

    public string Text
    {
        get
        {
            return this._text.Text;
        }
        set
        {
            this._text.Text = value;
        }
    }

    /// <summary>
    /// Each call replaces any earlier child, and passing null drops it from Children.
    /// </summary>
    public void SetChild(ITreeChild ch)
    {
        this._child = ch;
    }

    public override IEnumerable<ITreeChild> Children
    {
        get
        {
            yield return this._text;
            if (this._child != null)
                yield return this._child;
        }
    }
}
