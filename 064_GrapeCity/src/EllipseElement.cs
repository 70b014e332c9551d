/*
 * Models an ellipse element. The constructor stores the centre and radii. The Attributes iterator
 * yields the base class's pairs first, then cx, cy, rx and ry, each turned into a string by
 * implicit conversion.
 */
using System.Collections.Generic;

internal sealed class EllipseElement : AttributedElement
{
    public EllipseElement(string id, Length cx, Length cy, Length rx, Length ry)
        : base(id)
    {
        CenterX = cx;
        CenterY = cy;
        RadiusX = rx;
        RadiusY = ry;
    }

    public override string Name
    {
        get { return "ellipse"; }
    }

    public Length CenterX { get; set; }
    public Length CenterY { get; set; }
    public Length RadiusX { get; set; }
    public Length RadiusY { get; set; }
    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
            {
                yield return a;
            }

            yield return new KeyValuePair<string, string>("cx", CenterX);
            yield return new KeyValuePair<string, string>("cy", CenterY);
            yield return new KeyValuePair<string, string>("rx", RadiusX);
            yield return new KeyValuePair<string, string>("ry", RadiusY);
            // clip-path is written only when a reference was assigned, and its value takes the
            // url(#id) form through UrlReference's string conversion.
            if (ClipPath.HasValue)
            {
                yield return new KeyValuePair<string, string>("clip-path", ClipPath.Value);
            }
        }
    }
}
