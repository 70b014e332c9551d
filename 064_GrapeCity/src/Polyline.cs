/*
 * Models an SVG polyline element whose attribute sequence adds the point list, as text, after the
 * inherited attributes, and adds clip-path only when a clip reference is set.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class Polyline : AttributedElement
{
    public Polyline(string id, PointList points) : base(id)
    {
        Points = points;
    }

    public override string Name
    {
        get
        {
            return "polyline";
        }
    }

    public PointList Points { get; set; }

    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
                yield return a;
            yield return new KeyValuePair<string, string>("points", (string)Points);
            // A null ClipPath leaves out the clip-path attribute entirely rather than emitting an
            // empty one.
            if (ClipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string)ClipPath.Value);

        }
    }

}
