/*
 * Describes an SVG use element that points at other content through xlink:href. Position is
 * handled as in the image element, but there is no preserveAspectRatio or clip-path. Inherited
 * attributes come first, then x and y only when given, then width, height and href always.
 */
using System.Collections.Generic;

internal sealed class UseElement : AttributedElement, IHyperlink
{
    /// <summary>
    /// Without a position, X and Y stay null, so the output carries no x or y attribute.
    /// </summary>
    public UseElement(string id, Length width, Length height, string href)
        : base(id)
    {
        this.Href = href;
        this.Width = width;
        this.Height = height;
    }

    public UseElement(string id, Length x, Length y, Length width, Length height, string href)
        : base(id)
    {
        this.Href = href;
        this.X = new Length?(x);
        this.Y = new Length?(y);
        this.Width = width;
        this.Height = height;
    }

    public override string Name => "use";

    public Length? X { get; set; }

    public Length? Y { get; set; }

    public string Href { get; set; }

    public Length Width { get; set; }

    public Length Height { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (KeyValuePair<string, string> attribute in base.Attributes)
                yield return attribute;
            // One local is reused for both X and Y, and each block assigns it before reading.
            Length? nullable;
            if (this.X.HasValue)
            {
                string key = "x";
                nullable = this.X;
                string str = nullable.HasValue ? (string) nullable.GetValueOrDefault() : (string) null;
                yield return new KeyValuePair<string, string>(key, str);
            }
            if (this.Y.HasValue)
            {
                string key = "y";
                nullable = this.Y;
                string str = nullable.HasValue ? (string) nullable.GetValueOrDefault() : (string) null;
                yield return new KeyValuePair<string, string>(key, str);
            }
            yield return new KeyValuePair<string, string>("width", (string) this.Width);
            yield return new KeyValuePair<string, string>("height", (string) this.Height);
            // Href is emitted as is, even when it is null or empty.
            yield return new KeyValuePair<string, string>("xlink:href", this.Href);
        }
    }
}
