/*
 * Layout items expose a settable position, a read-only size and a parent link. Styled items add a
 * style and an OverrideStyle method that returns an OverridedStyle.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal interface ILayoutItem
    {
        Length Left { get; set; }
        Length Top { get; set; }
        Length Width { get; }
        Length Height { get; }
        ILayoutItem Parent { get; set; }
    }

    internal interface IStyledLayoutItem : ILayoutItem
    {
        OverridedStyle OverrideStyle();

        IStyle Style { get; }
    }
}
