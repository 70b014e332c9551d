/*
 * Describes an SVG symbol element. After the inherited attributes, it appends viewBox when a
 * FloatList is present and preserveAspectRatio when that string is non-empty.
 */
using System.Collections.Generic;

internal sealed class SymbolElement : ITreeChild
{
    public SymbolElement(string id, FloatList viewBox, string preserveAspectRatio)
        : base(id)
    {
        this.ViewBox = viewBox;
        this.PreserveAspectRatio = preserveAspectRatio;
    }

    public override string Name => "symbol";

    public FloatList ViewBox { get; set; }

    public string PreserveAspectRatio { get; set; }

    protected override IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            foreach (KeyValuePair<string, string> attribute in base.Attributes)
                yield return attribute;
            // This test uses FloatList's equality against null. The viewBox text comes from
            // FloatList's explicit string conversion.
            if (this.ViewBox != (FloatList) null)
                yield return new KeyValuePair<string, string>("viewBox", (string) this.ViewBox);
            if (!string.IsNullOrEmpty(this.PreserveAspectRatio))
                yield return new KeyValuePair<string, string>("preserveAspectRatio", this.PreserveAspectRatio);
        }
    }
}
