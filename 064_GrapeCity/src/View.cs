/*
 * Models an SVG view element that carries a single viewBox list, written as text after the
 * inherited attributes.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class View : ITreeChild
{
    /// <summary>
    /// The vport list is stored as ViewBox, which is always emitted, unlike the optional attributes
    /// of the other elements.
    /// </summary>
    public View(string id, FloatList vport) : base(id)
    {
        ViewBox = vport;
    }

    public override string Name
    {
        get
        {
            return "view";
        }
    }

    public FloatList ViewBox { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
                yield return a;
            yield return new KeyValuePair<string, string>("viewBox", (string)ViewBox);

        }
    }

}
