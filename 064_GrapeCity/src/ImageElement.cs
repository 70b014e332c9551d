/*
 * Describes an SVG image element and builds its attribute list lazily when enumerated. Inherited
 * attributes come first, then x and y only when set, then width, height and xlink:href always.
 * preserveAspectRatio is added only when it is non-empty, and clip-path only when a reference is
 * set. Length and UrlReference values become text through their explicit string conversions.
 */
using System.Collections.Generic;

internal sealed class ImageElement : AttributedElement, IHyperlink
{
    /// <summary>
    /// This overload leaves X and Y null, so the element is written without x or y attributes.
    /// </summary>
    public ImageElement(string id, Length width, Length height, string href, string preserveAspectRatio)
        : base(id)
    {
        this.Href = href;
        this.Width = width;
        this.Height = height;
        this.PreserveAspectRatio = preserveAspectRatio;
    }

    /// <summary>
    /// X and Y are wrapped in nullables here, so both position attributes are written whenever this
    /// overload is used.
    /// </summary>
    public ImageElement(string id, Length x, Length y, Length width, Length height, string href, string preserveAspectRatio)
        : base(id)
    {
        this.Href = href;
        this.X = new Length?(x);
        this.Y = new Length?(y);
        this.Width = width;
        this.Height = height;
        this.PreserveAspectRatio = preserveAspectRatio;
    }

    public override string Name => "image";

    public Length? X { get; set; }

    public Length? Y { get; set; }

    public string Href { get; set; }

    public Length Width { get; set; }

    public Length Height { get; set; }

    public string PreserveAspectRatio { get; set; }

    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (KeyValuePair<string, string> attribute in base.Attributes)
                yield return attribute;
            if (this.X.HasValue)
            {
                string key = "x";
                Length? nullable = this.X;
                // The HasValue check above has already passed, so only the converting branch runs.
                // A Length for x becomes its text form, and the null branch is never yielded.
                string str = nullable.HasValue ? (string) nullable.GetValueOrDefault() : (string) null;
                yield return new KeyValuePair<string, string>(key, str);
            }
            if (this.Y.HasValue)
            {
                string key = "y";
                Length? nullable = this.Y;
                string str = nullable.HasValue ? (string) nullable.GetValueOrDefault() : (string) null;
                yield return new KeyValuePair<string, string>(key, str);
            }
            yield return new KeyValuePair<string, string>("width", (string) this.Width);
            yield return new KeyValuePair<string, string>("height", (string) this.Height);
            // Href is yielded with no null or empty check, unlike PreserveAspectRatio below.
            yield return new KeyValuePair<string, string>("xlink:href", this.Href);
            // A null value and an empty value are treated alike, and in both cases the attribute
            // is omitted.
            if (!string.IsNullOrEmpty(this.PreserveAspectRatio))
                yield return new KeyValuePair<string, string>("preserveAspectRatio", this.PreserveAspectRatio);
            UrlReference? clipPath = this.ClipPath;
            if (clipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string) clipPath.GetValueOrDefault());
        }
    }
}
