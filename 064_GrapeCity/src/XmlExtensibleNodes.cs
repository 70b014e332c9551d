/*
 * Defines element types for an SVG-style tree: gradient stops, clip paths, links, defs, and linear
 * and radial gradients. Each type reports its element name through Name. Types with attributes of
 * their own override Attributes to yield the base pairs first, so inherited attributes always come
 * before type-specific ones. Optional string attributes are skipped when null or empty, and Length
 * values become text through their explicit string conversion. ClipPath holds a single child
 * instead of a collection.
 */
using System.Collections.Generic;

internal sealed class GradientStopElement : AttributedElement
{
    /// <summary>
    /// Stores the offset and records the stop color in the style, adding a separate opacity entry
    /// only for colors that are not fully opaque.
    /// </summary>
    public GradientStopElement(string id, Length num, RgbColor col) : base(id)
    {
        this.Offset = num;
        Style.Set("stop-color", (string)col);
        // An alpha of 255 leaves stop-opacity out. For alpha 128 the value is 128/255 ≈ 0.502,
        // which formats as "0.5". The invariant culture keeps the decimal point the same in every
        // locale.
        if (col.Color.A < 255)
        {
            Style.Set("stop-opacity", (col.Color.A / 255f).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
    public override string Name => "stop";
    public Length Offset
    {
        get; set;
    }
    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attribute in base.Attributes)
            {
                yield return attribute;
            }
            // The offset pair is yielded last, after every base attribute.
            yield return new KeyValuePair<string, string>("offset", (string)this.Offset);
        }
    }
}
internal sealed class ClipPath : ITreeChild
{
    /// <summary>
    /// Holds at most one child. SetChild replaces any earlier child, and passing null clears it.
    /// </summary>
    private ITreeChild child;
    public ClipPath(string id) : base(id) { }
    public override string Name => "clipPath";
    public void SetChild(ITreeChild ch) => this.child = ch;
    public override IEnumerable<ITreeChild> Children
    {
        get
        {
            // When no child has been set, the enumeration is empty rather than yielding null.
            if (this.child != null)
            {
                yield return this.child;
            }
        }
    }
}
internal sealed class AnchorElement : GroupElement, IHyperlink
{
    public AnchorElement(string id, string href) : base(id)
    {
        this.Href = href;
    }
    public override string Name => "a";
    public string Href
    {
        get; set;
    }
    public string Target
    {
        get; set;
    }
    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attribute in base.Attributes)
            {
                yield return attribute;
            }
            // The href pair is yielded whatever Href holds, while target below is conditional.
            yield return new KeyValuePair<string, string>("xlink:href", this.Href);
            // Target is optional and is left out when null or empty.
            if (!string.IsNullOrEmpty(this.Target))
            {
                yield return new KeyValuePair<string, string>("target", this.Target);
            }
        }
    }
}
internal sealed class DefsElement : GroupElement
{
    public DefsElement(string id) : base(id) { }
    public override string Name => "defs";
}
internal sealed class LinearGradientElement : GroupElement
{
    public LinearGradientElement(string id, Length x1, Length y1, Length x2, Length y2) : base(id)
    {
        this.X1 = x1;
        this.Y1 = y1;
        this.X2 = x2;
        this.Y2 = y2;
    }
    public override string Name => "linearGradient";
    public Length X1
    {
        get; set;
    }
    public Length Y1
    {
        get; set;
    }
    public Length X2
    {
        get; set;
    }
    public Length Y2
    {
        get; set;
    }
    public string GradientUnits
    {
        get; set;
    }
    public string SpreadMethod
    {
        get; set;
    }
    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attribute in base.Attributes)
            {
                yield return attribute;
            }
            // All four endpoint coordinates are always written, in the order x1, y1, x2, y2.
            yield return new KeyValuePair<string, string>("x1", (string)this.X1);
            yield return new KeyValuePair<string, string>("y1", (string)this.Y1);
            yield return new KeyValuePair<string, string>("x2", (string)this.X2);
            yield return new KeyValuePair<string, string>("y2", (string)this.Y2);
            // gradientUnits and spreadMethod are emitted only when set to a non-empty string.
            if (!string.IsNullOrEmpty(this.GradientUnits))
            {
                yield return new KeyValuePair<string, string>("gradientUnits", this.GradientUnits);
            }
            if (!string.IsNullOrEmpty(this.SpreadMethod))
            {
                yield return new KeyValuePair<string, string>("spreadMethod", this.SpreadMethod);
            }
        }
    }
    /// <summary>
    /// Overrides the transform attribute name with gradientTransform, the name used on gradient
    /// elements.
    /// </summary>
    protected override string TransformName => "gradientTransform";
}
internal sealed class RadialGradientElement : GroupElement
{
    public RadialGradientElement(string id, Length cx, Length cy, Length r) : base(id)
    {
        this.CX = cx;
        this.CY = cy;
        this.R = r;
    }
    public override string Name => "radialGradient";
    public Length CX
    {
        get; set;
    }
    public Length CY
    {
        get; set;
    }
    public Length R
    {
        get; set;
    }
    public string GradientUnits
    {
        get; set;
    }
    public string SpreadMethod
    {
        get; set;
    }
    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attribute in base.Attributes)
            {
                yield return attribute;
            }
            // The center and radius are always written, in the order cx, cy, r, before the
            // optional attributes.
            yield return new KeyValuePair<string, string>("cx", (string)this.CX);
            yield return new KeyValuePair<string, string>("cy", (string)this.CY);
            yield return new KeyValuePair<string, string>("r", (string)this.R);
            if (!string.IsNullOrEmpty(this.GradientUnits))
            {
                yield return new KeyValuePair<string, string>("gradientUnits", this.GradientUnits);
            }
            if (!string.IsNullOrEmpty(this.SpreadMethod))
            {
                yield return new KeyValuePair<string, string>("spreadMethod", this.SpreadMethod);
            }
        }
    }
    /// <summary>
    /// Like the linear gradient, this element uses gradientTransform as its transform attribute
    /// name.
    /// </summary>
    protected override string TransformName => "gradientTransform";
}
