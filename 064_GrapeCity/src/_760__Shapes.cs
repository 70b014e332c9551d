/*
 * Models the SVG line, path and polygon shapes as attributed elements whose Attributes iterators
 * extend the inherited list. Each shape yields the base attributes first, then its required
 * geometry, then a clip-path reference only when one is set. Length, PointList and UrlReference
 * values become attribute text through their explicit string conversions.
 */
using System.Collections.Generic;

internal sealed class SvgLine : AttributedElement
{
    /// <summary>
    /// All four endpoint coordinates are required, so a line has no optional geometry.
    /// </summary>
    public SvgLine(string id, Length x1, Length y1, Length x2, Length y2) : base(id)
    {
        X1 = x1;
        Y1 = y1;
        X2 = x2;
        Y2 = y2;
    }

    public override string Name => "line";

    public Length X1 { get; set; }
    public Length Y1 { get; set; }
    public Length X2 { get; set; }
    public Length Y2 { get; set; }

    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attr in base.Attributes)
                yield return attr;

            // The endpoints are always written in the fixed order x1, y1, x2, y2.
            yield return new KeyValuePair<string, string>("x1", (string)X1);
            yield return new KeyValuePair<string, string>("y1", (string)Y1);
            yield return new KeyValuePair<string, string>("x2", (string)X2);
            yield return new KeyValuePair<string, string>("y2", (string)Y2);

            // ClipPath is null by default, and a null value leaves the attribute out. The path and
            // polygon below handle their clip path the same way.
            if (ClipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string)ClipPath.Value);
        }
    }
}

internal sealed class SvgPath : AttributedElement
{
    /// <summary>
    /// The path data string is stored unparsed and later written as is.
    /// </summary>
    public SvgPath(string id, string d) : base(id)
    {
        D = d;
    }

    public override string Name => "path";

    public string D { get; set; }
    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attr in base.Attributes)
                yield return attr;
            // D gets no conversion or check, so a null or empty value still produces a d entry.
            yield return new KeyValuePair<string, string>("d", D);

            if (ClipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string)ClipPath.Value);
        }
    }
}

internal sealed class SvgPolygon : AttributedElement
{
    public SvgPolygon(string id, PointList points) : base(id)
    {
        Points = points;
    }

    public override string Name => "polygon";

    public PointList Points { get; set; }
    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var attr in base.Attributes)
                yield return attr;

            // The whole point list becomes one attribute value and is written even when it is
            // empty.
            yield return new KeyValuePair<string, string>("points", (string)Points);

            if (ClipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string)ClipPath.Value);
        }
    }
}
