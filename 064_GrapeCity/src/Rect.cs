/*
 * Models an SVG rect element. The constructor sets position and size, and the Attributes sequence
 * writes them after the inherited attributes as x, y, width and height, each turned into text
 * through its string cast.
 */
using System.Collections;
using System.Collections.Generic;

internal class Rect : AttributedElement
{

    public Rect(string id, Length x, Length y, Length w, Length h) : base(id)
    {
        this.X = x;
        this.Y = y;
        this.Width = w;
        this.Height = h;
    }

    public override string Name => "rect";

    public Length Width { get; set; }


    public Length Height { get; set; }

    public Length X { get; set; }

    public Length Y { get; set; }

    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
                yield return a;
            yield return new KeyValuePair<string, string>("x", (string)X);
            yield return new KeyValuePair<string, string>("y", (string)Y);
            yield return new KeyValuePair<string, string>("width", (string)Width);
            yield return new KeyValuePair<string, string>("height", (string)Height);
            // clip-path is optional and comes last, so any subclass that extends Attributes emits
            // its own attributes after it.
            if (ClipPath.HasValue)
                yield return new KeyValuePair<string, string>("clip-path", (string)ClipPath.Value);
        }
    }

}
