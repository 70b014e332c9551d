/*
 * Declares the contracts between the viewer and a rendered report. A provider exposes the report,
 * and the report yields pages by index. Each page reports its size, orientation, data items and
 * background colour, draws itself to a Graphics and offers hit testing.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal interface IRendererProvider
    {
        IRenderedReport Renderer { get; }
    }

    /// <summary>
    /// Canvas-based rendering: CreateCanvas supplies the surface that Render then draws onto for
    /// the given device kind.
    /// </summary>
    internal interface IPageRenderer
    {
        IDrawingCanvas CreateCanvas();

        IInteractivity Interactivity { get; }

        void Render(IDrawingCanvas canvas, TargetDeviceKind deviceKind);
    }

    internal interface IRenderedReport : IRenderingExtension
    {
        IReportLayout LayoutTree { get; }

        IReport Report { get; }

        int PreviewPagesLimit { get; }

        IRenderedPage GetPage(int pageIndex);
    }

    internal interface IRenderedPage
    {
        SizeF Size { get; }

        PaperOrientation PaperOrientation { get; }

        IReadOnlyList<IPageDataItem> Items { get; }

        void Render(Graphics graphics, TargetDeviceKind targetDeviceKind);

        IInteractivity Interactivity { get; }

        string BodyBgColor { get; }
    }

    internal interface IPageDataItem
    {
        PageDataItemTypes Type { get; }

        string GetText();

        RectangleF Bounds { get; }

        ILayoutArea Area { get; }
    }
}
