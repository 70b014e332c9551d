/*
 * Describes a filter element by its region. The constructor passes the id to the base and stores
 * position and size. The Attributes iterator yields the inherited pairs first, then x, y, width
 * and height, always all four since none of them is optional.
 */
using System.Collections.Generic;

internal sealed class FilterElement : ITreeChild
{
    public FilterElement(string id, Length x, Length y, Length w, Length h)
        : base(id)
    {
        X = x;
        Y = y;
        Width = w;
        Height = h;
    }

    public override string Name
    {
        get { return "filter"; }
    }

    public Length Width { get; set; }
    public Length Height { get; set; }
    public Length X { get; set; }
    public Length Y { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
            {
                yield return a;
            }

            yield return new KeyValuePair<string, string>("x", X);
            yield return new KeyValuePair<string, string>("y", Y);
            yield return new KeyValuePair<string, string>("width", Width);
            yield return new KeyValuePair<string, string>("height", Height);
        }
    }
}
