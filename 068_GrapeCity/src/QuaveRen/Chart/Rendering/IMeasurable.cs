/*
 * Exposes an object's left and right margins and its SizeF extent for layout.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IMeasurable {
        float LeftMargin { get; }
        float RightMargin { get; }
        SizeF Extent { get; }
    }
}
