/*
 * Models the root svg element by adding optional width and height to the group attributes.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class Svg : GroupElement
{
    public Svg(string id) : base(id)
    {
    }

    public override string Name
    {
        get
        {
            return "svg";
        }
    }

    public Length? Width { get; set; }

    public Length? Height { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (var a in base.Attributes)
                yield return a;
            if (Width != null)
                yield return new KeyValuePair<string, string>("width", (string)Width.Value);
            if (Height != null)
                yield return new KeyValuePair<string, string>("height", (string)Height.Value);
            // viewBox is emitted only when both sizes are known and starts at the origin, using
            // each Length's float Value. For example, width 200 and height 100 give the list 0, 0,
            // 200, 100.
            if (Width != null && Height != null)
                yield return new KeyValuePair<string, string>("viewBox", (string)new FloatList(new float[] { 0, 0, Width.Value.Value, Height.Value.Value }));
        }
    }
}
