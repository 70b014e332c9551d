/*
 * Describes an SVG pattern element as a group whose attributes are produced lazily. The
 * constructors fill in the size and view box, and setters fill in the optional fields. The
 * Attributes iterator then yields the inherited attributes followed by the pattern's own, skipping
 * any that are unset.
 */
using System.Collections.Generic;

internal sealed class SvgPattern : GroupElement
{
    /// <summary>
    /// X and Y stay null here, so no x or y attribute is written for a pattern built this way.
    /// </summary>
    public SvgPattern(string id, Length width, Length height, FloatList vport) : base(id)
    {
        Width = width;
        Height = height;
        ViewBox = vport;
    }

    public SvgPattern(string id, Length x, Length y, Length width, Length height, FloatList vport) : base(id)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
        ViewBox = vport;
    }

    public override string Name => "pattern";

    public Length? X { get; set; }
    public Length? Y { get; set; }

    public Length Width { get; set; }
    public Length Height { get; set; }

    public FloatList ViewBox { get; set; }

    public string PreserveAspectRatio { get; set; }
    public string PatternUnits { get; set; }
    public string PatternContentUnits { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            // Inherited attributes are yielded first, so the pattern's own attributes always come
            // after those of the base element.
            foreach (var attr in base.Attributes)
                yield return attr;

            if (X.HasValue)
                yield return new KeyValuePair<string, string>("x", (string)X.Value);
            if (Y.HasValue)
                yield return new KeyValuePair<string, string>("y", (string)Y.Value);

            // Width and height are written unconditionally, since both constructors require them.
            yield return new KeyValuePair<string, string>("width", (string)Width);
            yield return new KeyValuePair<string, string>("height", (string)Height);

            // An empty view box list counts as absent rather than being written as an empty
            // attribute.
            if (ViewBox.Count > 0)
                yield return new KeyValuePair<string, string>("viewBox", (string)ViewBox);

            // Null and empty both mean unset for this attribute and the two unit attributes below,
            // so assigning an empty string drops the attribute from the output.
            if (!string.IsNullOrEmpty(PreserveAspectRatio))
                yield return new KeyValuePair<string, string>("preserveAspectRatio", PreserveAspectRatio);

            if (!string.IsNullOrEmpty(PatternUnits))
                yield return new KeyValuePair<string, string>("patternUnits", PatternUnits);

            if (!string.IsNullOrEmpty(PatternContentUnits))
                yield return new KeyValuePair<string, string>("patternContentUnits", PatternContentUnits);
        }
    }
}
