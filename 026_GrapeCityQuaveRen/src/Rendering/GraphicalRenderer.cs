/*
 * Paints laid-out report areas onto a drawing canvas, choosing a drawing routine from the type of
 * the item that owns each area's content. Render is the entry point. It checks its arguments,
 * captures the call's state in a RenderSession and sends the chosen routine through
 * RenderIfVisible, which applies device, hidden and canvas pre/post hooks around it. Container
 * routines walk child areas and pass each one to RenderReportItem, which looks up a pluggable
 * renderer per item and can fall back to this singleton, so rendering recurses down the layout
 * tree. Image cropping and page-fragment offsets are handled by Clippers, which owns one pushed
 * canvas state between SetClip and ResetClip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;
using DVChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using ImageSizing = GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing;
using ISortingController = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.ISortingController;
using SortState = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.SortState;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Default/intrinsic graphical renderer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
#pragma warning disable 3009 // Reason: [SecuritySafeCritical] attribute should be used at this location
    public sealed class GraphicalRenderer : IGraphicsRenderer
#pragma warning restore 3009
    {
        /// <summary>
        /// Singleton instance of the <see cref="GraphicalRenderer"/>.
        /// </summary>
        public static readonly IGraphicsRenderer Instance = new GraphicalRenderer();

        /// <summary>
        /// Twips are 1/1440 inch. Layout coordinates here are mixed with ToTwips lengths, so the
        /// 180-unit checkbox drawn below is an eighth of an inch.
        /// </summary>
        private const int TWIPSPERINCH = 1440;

        /// <summary>
        /// Glyphs for toggle and sort indicators are built once and shared by every render call.
        /// They are only read after the static constructor runs.
        /// </summary>
        private static SvgImage TogglePlusImg;
        private static SvgImage ToggleMinusImg;
        private static SvgImage NoSortImg;
        private static SvgImage UpSortImg;
        private static SvgImage DownSortImg;

        /// <summary>
        /// Parses the inline SVG markup for each glyph at scale 1 before the type is first used, so
        /// drawing a glyph never needs to parse it again.
        /// </summary>
        static GraphicalRenderer()
        {
            TogglePlusImg = SvgImage.FromString("<svg><path d=\"M 0 0 h 120 v 120 h -120 z\" stroke=\"DarkCyan\" stroke-width=\"10\" fill=\"White\"/><path d=\"M 20 60 h 80 M 60 20 v 80\" stroke=\"Black\" stroke-width=\"10\"/></svg>", 1f);
            ToggleMinusImg = SvgImage.FromString("<svg><path d=\"M 0 0 h 120 v 120 h -120 z\" stroke=\"DarkCyan\" stroke-width=\"10\" fill=\"White\"/><path d=\"M 20 60 h 80\" stroke=\"Black\" stroke-width=\"10\"/></svg>", 1f);
            NoSortImg = SvgImage.FromString("<svg><path d=\"M 100 0 L 180 80 L 20 80 z M 100 200 L 180 120 L 20 120 z\" fill=\"Black\" stroke-width=\"10\"/></svg>", 1f);
            UpSortImg = SvgImage.FromString("<svg><path d=\"M 100 30 L 180 110 L 20 110 z\" fill=\"Black\" stroke-width=\"10\"/></svg>", 1f);
            DownSortImg = SvgImage.FromString("<svg><path d=\"M 100 110 L 180 30 L 20 30 z\" fill=\"Black\" stroke-width=\"10\"/></svg>", 1f);
        }

        /// <summary>
        /// A private constructor keeps Instance as the only object, and RenderReportItem uses that
        /// object as its fallback renderer.
        /// </summary>
        private GraphicalRenderer()
        {
        }
        #region Implementation of IGraphicsRenderer

        /// <summary>
        /// Checks the arguments, then dispatches on the type of the content owner. Most routines
        /// are wrapped in RenderIfVisible, so device visibility, the Hidden flag and the canvas
        /// PreRender/PostRender hooks apply to them all in one place.
        /// </summary>
        void IGraphicsRenderer.Render(GraphicsRenderContext context, ILayoutArea area)
        {
            // The session is created before validation, but it is only used after both argument
            // checks have passed.
            var session = new RenderSession { context = context, area = area };
            if (context == null || context.Canvas == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (area == null || area.ContentRange == null)
            {
                throw new ArgumentNullException(nameof(area));
            }
            // A collapsible area whose item is hidden is skipped at once, without even reading the
            // target device.
            if (area is ILayoutAreaCollapsible && area.ReportItem != null && area.ReportItem.Hidden)
            {
                return;
            }

            session.canvasEx = context.Canvas as IDrawingCanvasEx;
            // The target device kind is stored on the session so that RenderIfVisible can compare
            // it with each item's own TargetDevice value.
            session.target = (TargetDeviceKind) context.TargetDevice[Features.TargetDevice].Descriptor;

            // A method group bound to this call's session, so each case below only picks the
            // routine to pass in.
            Action<Action<GraphicsRenderContext, ILayoutArea>> callback = session.RenderIfVisible;
            // Cases are tested top to bottom, so an owner that implements several of these
            // interfaces takes the first match. For example, an IMatrix never reaches the ITable
            // branch, and any IReportItemContainer not listed earlier falls to the generic content
            // walk.
            switch (area.ContentRange.Owner)
            {
                case IMatrix _:
                    callback.Invoke(RenderBorderAndBackground(RenderMatrix));
                    return;
                case ITable _:
                case ITablix _:
                    callback.Invoke(RenderBorderAndBackground(RenderTable));
                    return;
                case IChart _:
                    callback.Invoke(RenderBorderAndBackground(RenderChart));
                    return;
                case DVChart _:
                    callback.Invoke(RenderBorderAndBackground(RenderDVChart));
                    return;
                case ITextItem _:
                    callback.Invoke(RenderText);
                    return;
                case ILine _:
                    callback.Invoke(RenderLine);
                    return;
                case IImage _:
                    callback.Invoke(RenderImage);
                    return;

                // Any layout section area is drawn as a rectangle whatever its owner is, unless
                // one of the more specific owner types above has already matched.
                case var _ when area is ILayoutSection:
                case IShape _:
                case IList _:
                case IListContent _:
                case IFixedPage _:
                case ISubreport _:
                case IBandedList _:
                case IBand _:
                    callback.Invoke(RenderRectangle);
                    return;

                // Only containers with no dedicated routine reach here. Their children are drawn
                // without any frame of their own.
                case IReportItemContainer _:
                    Trace.TraceInformation("Specialized renderer is unavailable: rendering container content");
                    callback.Invoke(RenderAreaContent);
                    return;

                // Fallback is false here, because falling back to Instance would call this same
                // method again for the same area and recurse without end.
                default:
                    RenderReportItem(context, area, false);
                    break;
            }

            // Only the default branch reaches this point, since every other case returns.
            Trace.TraceWarning("There is no intrinsic renderer for item '{0}'", Convert.ToString(area.ContentRange.Owner));
        }

        #endregion

        #region Rendering routines

        /// <summary>
        /// Draws a table or tablix as rows of cells. If the area is not an IGrid or has no rows,
        /// its children are treated as cells and drawn once, with no separate border pass.
        /// </summary>
        static void RenderTable(GraphicsRenderContext context, ILayoutArea tableArea)
        {
            if (tableArea.Children == null)
            {
                return;
            }

            // Grid rows are read from the area's Children, one child per row, and each row's
            // Children are its cells.
            var grid = tableArea as IGrid;
            if (grid == null || grid.Rows == 0)
            {
                Trace.TraceWarning("No rows have been layed out for table '{0}'", tableArea.Name);
                foreach (var cell in tableArea.Children)
                {
                    RenderReportItem(context, cell);
                }
                return;
            }

            // Cell content is drawn for every row first, then every cell of each row is framed
            // in a second pass. This keeps borders on top of neighbouring rows' content.
            foreach (var row in tableArea.Children)
            {
                if (row == null || row.Children == null)
                {
                    continue;
                }
                foreach (var cell in row.Children)
                {
                    if (cell.ReportItem != null)
                    {
                        RenderReportItem(context, cell);
                    }
                }
            }
            // The second pass draws only borders: background is off and the border flag is the
            // cell's visibility. This way a cell's border is not painted over by content in a
            // later row.
            foreach (var row in tableArea.Children)
            {
                if (row == null || row.Children == null)
                {
                    continue;
                }
                foreach (var cell in row.Children)
                {
                    if (cell?.ReportItem != null)
                    {
                        FrameRenderer.RenderFrame(context.Canvas, cell, false, !cell.ReportItem.Hidden);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a matrix in two passes like RenderTable. Grid cells are unwrapped to their Content
        /// area, and any other child is handed to RenderReportItem as is.
        /// </summary>
        static void RenderMatrix(GraphicsRenderContext context, ILayoutArea matrixArea)
        {
            if (matrixArea.Children == null)
            {
                Trace.TraceWarning("No content has been layed out for matrix '{0}'", matrixArea.Name);
                return;
            }

            foreach (var area in matrixArea.Children)
            {
                switch (area)
                {
                    case IGridCell cell:
                        if (cell.Content?.ReportItem != null)
                        {
                            RenderReportItem(context, cell.Content);
                        }
                        break;

                    default:
                        RenderReportItem(context, area);
                        break;
                }
            }

            // Only grid cells with a report item get a border. Other children rely on their own
            // renderers for framing.
            foreach (var cell in matrixArea.Children)
            {
                if (cell is IGridCell gridCell && gridCell.Content?.ReportItem != null)
                {
                    FrameRenderer.RenderFrame(context.Canvas, gridCell.Content, false, !gridCell.Content.ReportItem.Hidden);
                }
            }
        }

        /// <summary>
        /// Draws a container area in three steps: background (which returns the frame path),
        /// children clipped to that path, and then borders on top.
        /// </summary>
        internal static void RenderRectangle(GraphicsRenderContext context, ILayoutArea area)
        {
            var canvas = context.Canvas;
            PathEx path = null;
            // List content areas get neither background nor border. Only their children are drawn,
            // and without a clip, since path stays null.
            var isListContent = area.ContentRange.Owner is IListContent;
            if (!isListContent)
            {
                path = FrameRenderer.RenderFrame(canvas, area, context.DoBackground, false);
            }

            // The clip is pushed only when there is both a frame path and at least one child, and
            // it is popped after the content. This keeps PushState and PopState balanced.
            var saved = path != null && area.Children != null && area.Children.Count > 0;
            if (saved)
            {
                canvas.PushState();
                canvas.IntersectClip(path);
            }

            RenderAreaContent(context, area);

            if (saved)
            {
                canvas.PopState();
            }

            if (!isListContent)
            {
                // Borders are suppressed when the parent is a CellListArea, and they obey the
                // DoBorders switch.
                FrameRenderer.RenderFrame(canvas, area, false, !(area.Parent is CellListArea) && context.DoBorders);
            }
        }

        /// <summary>
        /// Draws child areas in the order given by SortedChildren, so stacking follows that sort
        /// rather than the raw child list. Nothing is drawn when the context turns content off.
        /// </summary>
        static void RenderAreaContent(GraphicsRenderContext context, ILayoutArea area)
        {
            if (context == null || area == null)
            {
                return;
            }

            if (!context.DoContent)
            {
                return;
            }

            if (area.Children != null)
            {
                foreach (var innerRange in area.SortedChildren())
                {
                    RenderReportItem(context, innerRange);
                }
            }
            else
            {
                Trace.TraceInformation("Composite area doesn't appear to have any children.");
            }
        }

        /// <summary>
        /// Wraps a content routine so that the background is painted first and the borders last.
        /// The borders then sit over chart, matrix or table content that reaches the edge.
        /// </summary>
        private static Action<GraphicsRenderContext, ILayoutArea> RenderBorderAndBackground(Action<GraphicsRenderContext, ILayoutArea> renderContent)
        {
            return (context, area) =>
            {
                var canvas = context.Canvas;
                FrameRenderer.RenderFrame(canvas, area, context.DoBackground, false);

                renderContent.Invoke(context, area);

                FrameRenderer.RenderFrame(canvas, area, false, !(area.Parent is CellListArea) && context.DoBorders);
            };
        }

        /// <summary>
        /// Renders one child area. It checks device visibility and Hidden, then asks the factory
        /// for a graphics renderer, then for an image renderer. When fallback is true and neither
        /// exists, it uses this class.
        /// </summary>
        static void RenderReportItem(GraphicsRenderContext context, ILayoutArea area, bool fallback = true)
        {
            if (area == null)
            {
                throw new ArgumentNullException(nameof(area));
            }
            if (area.ReportItem == null)
            {
                return;
            }

            var device = context.TargetDevice[Features.TargetDevice];
            var target = (TargetDeviceKind) device.Descriptor;
            // Each item declares the devices it targets, and items meant for other devices are
            // skipped quietly.
            if (!LayersUtils.IsVisible((Extensibility.Rendering.Components.TargetDeviceKind)area.ReportItem.TargetDevice, (Extensibility.Rendering.Components.TargetDeviceKind)target))
            {
                // this is item for another device
                Trace.TraceInformation("Report item {0} is not visible on target device {1}",
                    area.ReportItem.Name, target);
                return;
            }

            if (area.ReportItem.Hidden)
            {
                return;
            }

            // Look for a renderer associated with the report item on the layout area.
            var renderer = (IRenderer) context.RenderersFactory.GetRenderer<IGraphicsRenderer>(area.ReportItem)
                                       ?? context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);

            // A renderer from the factory always wins. This class is only a fallback for items
            // without a custom renderer.
            renderer ??= fallback ? Instance : null;
            if (renderer == null)
            {
                return;
            }

            // The canvas can veto an area through PreRender. PostRender at the end is called only
            // when PreRender allowed the area.
            var drawingCanvasEx = context.Canvas as IDrawingCanvasEx;
            if (drawingCanvasEx != null && !drawingCanvasEx.PreRender(area))
            {
                return;
            }

            if (renderer is IGraphicsRenderer graphicsRenderer)
            {
                graphicsRenderer.Render(context, area);
            }
            else if (renderer is IImageRenderer imageRenderer)
            {
                // An image renderer returns encoded image data, which is then drawn inside the
                // area's padding box.
                var imageInfo = imageRenderer.Render(area, null, SizeF.Empty);
                if (imageInfo != null && imageInfo.Stream != null)
                {
                    var image = context.Canvas.CreateImage(imageInfo);
                    var style = area.GetStyle();
                    if (style == null) return;

                    // For example, Left 1000, Width 3000, PaddingLeft 100 and PaddingRight 200
                    // give x = 1100 and width = 3000 - 300 = 2700.
                    context.Canvas.DrawImage(image,
                        area.Left + style.PaddingLeft.ToTwips(), area.Top + style.PaddingTop.ToTwips(),
                        area.Width - (style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips()),
                        area.Height - (style.PaddingBottom.ToTwips() + style.PaddingTop.ToTwips()), 100f);
                }
            }

            // Pairs with the PreRender call above, on both renderer paths.
            drawingCanvasEx?.PostRender(area);
        }

        /// <summary>
        /// Draws a text box or checkbox. It reserves room for the checkbox, toggle or sort glyph as
        /// insets passed to DrawTextArea, then draws those glyphs into the reserved space.
        /// </summary>
        static void RenderText(GraphicsRenderContext context, ILayoutArea area)
        {
            var canvas = context.Canvas;
            // Background and border are drawn together before the text, so the text and any glyphs
            // appear on top of the frame.
            FrameRenderer.RenderFrame(canvas, area, context.DoBackground, !(area.Parent is CellListArea) && context.DoBorders);
            if (!context.DoContent)
            {
                return;
            }

            float left = 0;
            float top = 0;
            float right = 0;
            float bottom = 0;
            var toggleImage = false;
            var sortingImage = false;
            var isSortingArea = true;
            var textBox = area.ReportItem as ITextBox;
            var isCheckBox = area.ReportItem is ICheckBox;
            if (isCheckBox)
            {
                // A checkbox takes all four insets from FrameRenderer and never shows toggle or
                // sort glyphs.
                FrameRenderer.GetCheckBoxPadding(area, out left, out top, out right, out bottom);
            }
            else
            {
                // The toggle glyph reserves space on the left, equal to its width plus its left
                // offset.
                toggleImage = FrameRenderer.IsToggleSupported(context, area);
                if (toggleImage)
                {
                    left += FrameRenderer.ToggleImageWidth + FrameRenderer.ToggleImageLeftOffset;
                }

                sortingImage = FrameRenderer.IsSortingSupported(context, area);
                // Right-hand space for the sort glyph is reserved only for a text box that can
                // grow. A sort glyph can still be drawn when no space was reserved.
                isSortingArea = textBox != null && textBox.CanGrow;
                if (sortingImage && isSortingArea)
                {
                    right += FrameRenderer.SortingImageWidth + FrameRenderer.SortingImageTextSpacing;
                }
            }

            // The four insets shrink the text rectangle so that the text does not run under the
            // glyphs.
            FrameRenderer.DrawTextArea(canvas, context.MetricsProvider, context.BookmarkService, area, left, top, right, bottom);

            if (isCheckBox)
            {
                AddCheckBoxImage(context, area);
            }

            // isSortingArea is passed as AddActionImage's canGrow argument, which decides how the
            // sort glyph is positioned.
            if (toggleImage || sortingImage)
            {
                AddActionImage(context, area, isSortingArea, toggleImage, sortingImage);
            }
        }

        /// <summary>
        /// Draws a line item as one diagonal of its area, using the item style's default border
        /// style, width and color.
        /// </summary>
        static void RenderLine(GraphicsRenderContext context, ILayoutArea area)
        {
            var canvas = context.Canvas;
            var style = area.ContentRange.Owner.Style;
            var borderStyle = style.DefaultBorderStyle;
            var penStyle = FrameRenderer.DashStyleFromString(borderStyle);
            // A border style that converts to no dash style means nothing is drawn.
            if (penStyle == null)
            {
                return;
            }

            PointF start;
            PointF end;
            // Opposite signs of the item's width and height (for example 1440 and -1440) mean the
            // line runs from top-right to bottom-left. Otherwise it runs from top-left to
            // bottom-right, and a zero width with a positive height gives a vertical line.
            if (Math.Sign(area.ReportItem.Width.ToTwips()) == -Math.Sign(area.ReportItem.Height.ToTwips()))
            {
                start = new PointF(area.Left + area.Width, area.Top);
                end = new PointF(area.Left, area.Top + area.Height);
            }
            else
            {
                start = new PointF(area.Left, area.Top);
                end = new PointF(area.Left + area.Width, area.Top + area.Height);
            }

            var width = style.DefaultBorderWidth.ToTwips();
            var color = style.DefaultBorderColor.ToColor();
            // The "Double" style is matched case-insensitively and goes to a separate double-line
            // routine.
            if (string.Equals("Double", borderStyle, StringComparison.InvariantCultureIgnoreCase))
            {
                FrameRenderer.DrawDoubleLine(canvas, width, color, start, end);
                return;
            }

            FrameRenderer.DrawLine(canvas, width, color, penStyle.Value, start, end, PenAlignment.Center, LineCap.Flat, LineCap.Flat);
        }

        /// <summary>
        /// Draws a chart clipped to its area. When the area is one fragment of a chart split across
        /// pages, the chart is laid out at full size and shifted so that only this fragment shows.
        /// </summary>
        static void RenderChart(GraphicsRenderContext context, ILayoutArea area)
        {
            var chart = area.ContentRange.Owner as IChart;
            var areaClip = new RectangleF(area.Left, area.Top, area.Width, area.Height);

            // The pushed state bounds all chart drawing to the area and is popped once rendering
            // is done.
            context.Canvas.PushState();
            context.Canvas.IntersectClip(areaClip);

            var layoutRect = areaClip;
            // For a fragment with Left 500 and StartHorzRange 2000, the layout rectangle starts at
            // -1500 with the full item width, so the clip shows the part from 2000 onward.
            if (area.Parent != null)
            {
                if (area.ContentRange is IStaticContentRange range)
                {
                    layoutRect = new RectangleF(
                        area.Left - range.StartHorzRange,
                        area.Top - range.StartVertRange,
                        range.ItemWidth,
                        range.ItemHeight);
                }
            }

            // Wraps the chart definition, its data and the canvas so the chart helper can draw it.
            var coreChart = new ChartProviders(chart, new GrapeCity.QuaveRen.Rendering.Components.Chart.CoreChartData(chart), context.Canvas);
            ChartRenderingHelper.RenderChart(coreChart.CoreChart, context.MetricsProvider, context.Canvas, area, layoutRect);

            context.Canvas.PopState();
        }

        /// <summary>
        /// Works like RenderChart for the other chart model. It returns early when the owner is not
        /// that chart type, and passes along the item's text layout service if the item provides
        /// one.
        /// </summary>
        static void RenderDVChart(GraphicsRenderContext context, ILayoutArea area)
        {
            var chart = area.ContentRange?.Owner as DVChart;
            if (chart == null)
            {
                return;
            }

            // The lookup is null-conditional, so a missing report item gives a null service
            // instead of an exception.
            var textLayoutService = area.ReportItem?.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
            var layoutRect = new RectangleF(area.Left, area.Top, area.Width, area.Height);

            context.Canvas.PushState();
            context.Canvas.IntersectClip(layoutRect);

            if (area.Parent != null)
            {
                if (area.ContentRange is IStaticContentRange range)
                {
                    layoutRect = new RectangleF(
                        area.Left - range.StartHorzRange, 
                        area.Top - range.StartVertRange, 
                        range.ItemWidth,
                        range.ItemHeight);
                }
            }

            ChartRenderer.Render(chart, context.MetricsProvider, context.Canvas, area, layoutRect, textLayoutService);

            context.Canvas.PopState();
        }

        /// <summary>
        /// Draws the checkbox square inside the padded area and, when the item is checked, a check
        /// mark made of two strokes.
        /// </summary>
        static void AddCheckBoxImage(GraphicsRenderContext context, ILayoutArea area)
        {
            if (!(area.ReportItem is ICheckBox item))
            {
                return;
            }
            
            var style = area.GetStyle();
            var top = area.Top;
            var left = area.Left;
            var width = area.Width;
            var height = area.Height;
            // The area rectangle minus padding on all four sides is where the box is aligned.
            var rectangle = new RectangleF(left, top, width, height);
            var dLeft = style.PaddingLeft.ToTwips();
            var dTop = style.PaddingTop.ToTwips();
            rectangle.X += dLeft;
            rectangle.Y += dTop;
            rectangle.Width -= dLeft + style.PaddingRight.ToTwips();
            rectangle.Height -= dTop + style.PaddingBottom.ToTwips();

            // The box is 180 by 180, so it is left out when the padded space is smaller than that
            // in either direction.
            if (rectangle.Width < 180f || rectangle.Height < 180f)
            {
                return;
            }

            var location = CalculateCheckLocation(item.CheckAlignment, rectangle, style);
            var color = style.Color.ToColor(Color.Black);
            var canvas = context.Canvas;
            // The using block disposes the pen even on the early return for an unchecked box.
            using (var pen = canvas.CreatePen(color))
            {
                canvas.DrawRectangle(pen, new RectangleF(location.X, location.Y, 180f, 180f));
                if (!item.Checked)
                {
                    return;
                }

                // Doubling the pen width makes the mark heavier than the outline. Its points are
                // offsets inside the 180 box: (36, 90), (60, 144) and (144, 36).
                pen.Width *= 2.0f;
                var firstPoint = new PointF(location.X + 36f, location.Y + 180f - 90f);
                var secondPoint = new PointF(location.X + 60f, location.Y + 180f - 36f);
                var thirdPoint = new PointF(location.X + 180f - 36f, location.Y + 36f);
                canvas.DrawLine(pen, firstPoint, secondPoint);
                canvas.DrawLine(pen, secondPoint, thirdPoint);
            }
        }

        /// <summary>
        /// Finds the top-left corner of the 180-unit check box from the alignment. Left, top, right
        /// and bottom alignments are inset by the actual border width on that side.
        /// </summary>
        private static PointF CalculateCheckLocation(CheckAlignment checkAlignment, RectangleF bounds, IStyle style)
        {
            var result = new PointF();
            switch (checkAlignment)
            {
                case CheckAlignment.TopLeft:
                case CheckAlignment.MiddleLeft:
                case CheckAlignment.BottomLeft:
                    result.X = bounds.Left + style.GetActualBorderWidth(BorderType.Left);
                    break;
                case CheckAlignment.TopCenter:
                case CheckAlignment.MiddleCenter:
                case CheckAlignment.BottomCenter:
                    // Centring subtracts half the box. For example, Left 100 and Width 1000 give X
                    // = 100 + 500 - 90 = 510.
                    result.X = bounds.Left + bounds.Width / 2 - 90f;
                    break;
                case CheckAlignment.TopRight:
                case CheckAlignment.MiddleRight:
                case CheckAlignment.BottomRight:
                    result.X = bounds.Right - style.GetActualBorderWidth(BorderType.Right) - 180f;
                    break;
            }
            // Y is worked out separately from X in the same way, so each alignment sets both
            // coordinates.
            switch (checkAlignment)
            {
                case CheckAlignment.TopCenter:
                case CheckAlignment.TopLeft:
                case CheckAlignment.TopRight:
                    result.Y = bounds.Top + style.GetActualBorderWidth(BorderType.Top);
                    break;
                case CheckAlignment.MiddleCenter:
                case CheckAlignment.MiddleLeft:
                case CheckAlignment.MiddleRight:
                    result.Y = bounds.Top + bounds.Height / 2 - 90f;
                    break;
                case CheckAlignment.BottomCenter:
                case CheckAlignment.BottomLeft:
                case CheckAlignment.BottomRight:
                    result.Y = bounds.Bottom - style.GetActualBorderWidth(BorderType.Bottom) - 180f;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Draws the expand or collapse glyph at the padded top-left corner of the area, moved by
        /// FrameRenderer's toggle offsets.
        /// </summary>
        private static void AddToggleImage(GraphicsRenderContext context, ILayoutArea area)
        {
            // A direct cast, so an item that is not an IToggleController throws here. The null
            // check only catches a missing item.
            var toggle = (IToggleController) area.ReportItem;
            if (toggle == null)
            {
                return;
            }

            var canvas = context.Canvas;
            var style = area.ReportItem.Style;
            var left = area.Left + style.PaddingLeft.ToTwips() + FrameRenderer.ToggleImageLeftOffset;
            var top = area.Top + style.PaddingTop.ToTwips() + FrameRenderer.ToggleImageTopOffset;

            // An expanded item shows the minus glyph and a collapsed one shows the plus glyph.
            canvas.DrawSvg(left, top, toggle.IsExpanded ? ToggleMinusImg : TogglePlusImg);
        }
        
        /// <summary>
        /// Draws the sort state glyph where FrameRenderer places text with room for the glyph,
        /// inset by 15% of the glyph's width and height.
        /// </summary>
        private static void AddSortingImage(GraphicsRenderContext context, ILayoutArea area, bool canGrow)
        {
            var sorting = (ISortingController) area.ReportItem;
            var canvas = context.Canvas;
            // canGrow changes how FrameRenderer aligns the location, so it must match the value
            // used when the text was laid out.
            var point = FrameRenderer.GetAlignedTextLocation(context.MetricsProvider, area, canGrow, FrameRenderer.SortingImageWidth);
            var pointImage = new PointF(
                point.X + FrameRenderer.SortingImageWidth * 0.15f, 
                point.Y + FrameRenderer.SortingImageHeight * 0.15f);
            // Ascending shows the up glyph, Descending the down glyph, and any other state the
            // neutral glyph.
            var image = sorting.SortTargetState == SortState.Ascending
                ? UpSortImg : sorting.SortTargetState == SortState.Descending
                    ? DownSortImg : NoSortImg;

            canvas.DrawSvg(pointImage.X, pointImage.Y, image);
        }

        /// <summary>
        /// Draws whichever of the toggle and sort glyphs were enabled. The toggle glyph is drawn
        /// first.
        /// </summary>
        private static void AddActionImage(GraphicsRenderContext context, ILayoutArea area, bool canGrow, bool isToggleArea, bool isSortingArea)
        {
            if (isToggleArea)
            {
                AddToggleImage(context, area);
            }

            if (isSortingArea)
            {
                AddSortingImage(context, area, canGrow);
            }
        }
        /// <summary>
        /// Draws an image item inside its padding. It sizes the image by its Sizing mode, clips it
        /// for page fragments and crops, and draws the border last, after the clip is released.
        /// </summary>
        static void RenderImage(GraphicsRenderContext context, ILayoutArea area)
        {
            var canvas = context.Canvas;
            var image = area.ReportItem as IImage;
            var style = area.GetStyle();
            if (style == null)
            {
                return;
            }

            var left = area.Left + style.PaddingLeft.ToTwips();
            var top = area.Top + style.PaddingTop.ToTwips();
            // Despite their names, width and height here are the total horizontal and vertical
            // padding, which is subtracted from the sizes below.
            var width = style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
            var height = style.PaddingBottom.ToTwips() + style.PaddingTop.ToTwips();
            // For a static content range, the full item size is used instead of the fragment's
            // size, so sizing works on the whole image.
            var areaWidth = (area.ContentRange as IStaticContentRange)?.ItemWidth ?? area.Width;
            var areaHeight = (area.ContentRange as IStaticContentRange)?.ItemHeight ?? area.Height;

            // Interactive canvases get an action region over the whole item on the current page,
            // registered before any clipping.
            if (canvas is IDrawingCanvasEx customCanvas && !image.Action.IsActionEmpty() && area.Page != null)
            {
                customCanvas.RenderAction(image.Action, new RectangleF(area.Left, area.Top, areaWidth, areaHeight), area.Page.PageNumber);
            }

            // Pushes a translated or clipped state for fragments, or for modes that may overflow
            // the area. ResetClip below undoes it.
            var clipper = new Clippers(context);
            clipper.SetClip(area);

            // Render Data Visualizer instead of image
            if (DataVisualizerRenderer.IsDataVisualizer(image))
            {
                DataVisualizerRenderer.Render((DataVisualizerInfo) image.Value, canvas, new RectangleF(left, top, areaWidth - width, areaHeight - height), null);
            }
            else if (image.GetImageData(context.TargetDevice[Features.NativeImages].Supported) is {} imageInfo && imageInfo.Stream != null)
            {
                var clipWidth = 0f;
                var clipHeight = 0f;
                // For every mode except AutoSize, the target box is the item or area size minus
                // padding. A clipped fragment uses the whole item, so the image keeps its
                // full-size geometry.
                if (image.Sizing != ImageSizing.AutoSize)
                {
                    if (clipper.IsClipped)
                    {
                        //in case the image is clipped, we need area that created for all content,
                        //so apply the constraints to the whole item size
                        var sizeF = new SizeF(areaWidth, areaHeight);
                        clipWidth = sizeF.Width - width;
                        clipHeight = sizeF.Height - height;
                    }
                    else
                    {
                        clipWidth = area.Width - width;
                        clipHeight = area.Height - height;
                    }
                }

                var drawingImage = canvas.CreateImage(imageInfo);
                var requestedSize = drawingImage.Size;
                // AutoSize draws the image at its natural size, Fit stretches it to the box,
                // FitProportional scales it uniformly, and any other mode crops it.
                if (image.Sizing == ImageSizing.AutoSize)
                {
                    canvas.DrawImage(drawingImage, left, top, requestedSize.Width, requestedSize.Height, 100f);
                }
                else if (image.Sizing == ImageSizing.Fit)
                {
                    canvas.DrawImage(drawingImage, left, top, clipWidth, clipHeight, 100f);
                }
                else if (image.Sizing == ImageSizing.FitProportional && !requestedSize.IsEmpty)
                {
                    // For an image of 2000x1000 in a 1000x1000 box, scale = min(0.5, 1) = 0.5,
                    // giving 1000x500. Middle alignment then adds |500 - 1000| / 2 = 250 to top.
                    var scale = Math.Min(
                        clipWidth / requestedSize.Width,
                        clipHeight / requestedSize.Height);

                    requestedSize.Width *= scale;
                    requestedSize.Height *= scale;

                    float lft = left;
                    float tp = top;

                    // Alignment moves the scaled image inside the box. Left and Top keep the
                    // padded origin.
                    var horz = StyleParsers.ParseImageAlignment(image.HorizontalAlignment);
                    if (horz == ImageAlignment.Center)
                    {
                        lft = left + Math.Abs(requestedSize.Width - clipWidth) / 2;
                    }
                    else if (horz == ImageAlignment.Right)
                    {
                        lft = left + Math.Abs(requestedSize.Width - clipWidth);
                    }

                    var vert = StyleParsers.ParseImageAlignment(image.VerticalAlignment);
                    if (vert == ImageAlignment.Middle)
                    {
                        tp = top + Math.Abs(requestedSize.Height - clipHeight) / 2;
                    }
                    else if (vert == ImageAlignment.Bottom)
                    {
                        tp = top + Math.Abs(requestedSize.Height - clipHeight);
                    }

                    canvas.DrawImage(drawingImage, lft, tp, requestedSize.Width, requestedSize.Height, 100f);
                }
                else
                {
                    // Crop mode: lft and tp are offsets into the image. For example, a 3000-wide
                    // image in a 1000-wide box with Center alignment gives lft = 1000, so the
                    // middle third shows through the clip.
                    float lft = 0, tp = 0;
                    float cutWidth = clipWidth, cutHeight = clipHeight;
                    float imageWidth = requestedSize.Width, imageHeight = requestedSize.Height;

                    var horz = StyleParsers.ParseImageAlignment(image.HorizontalAlignment);
                    if (horz == ImageAlignment.Center)
                    {
                        lft = (imageWidth - cutWidth) / 2;
                    }
                    else if (horz == ImageAlignment.Right)
                    {
                        lft = imageWidth - cutWidth;
                    }

                    var vert = StyleParsers.ParseImageAlignment(image.VerticalAlignment);
                    if (vert == ImageAlignment.Middle)
                    {
                        tp = (imageHeight - cutHeight) / 2;
                    }
                    else if (vert == ImageAlignment.Bottom)
                    {
                        tp = imageHeight - cutHeight;
                    }

                    // A state of its own limits the crop to the padded box and is popped right
                    // away, separate from the Clippers state.
                    canvas.PushState();
                    canvas.IntersectClip(new RectangleF(left, top, cutWidth, cutHeight));
                    canvas.DrawImage(drawingImage, left - lft, top - tp, imageWidth, imageHeight, 100f);
                    canvas.PopState();
                }

                // The drawing image is created per call and released once drawn.
                drawingImage.Dispose();
            }
            else
            {
                Trace.TraceError("Can't get image to render");

                // When no image data is available, a transparent rectangle is filled: 1x1 for
                // AutoSize, otherwise the whole area.
                var brush = canvas.CreateSolidBrush(Color.Transparent);
                var rectangle = image.Sizing == ImageSizing.AutoSize
                    ? new RectangleF(area.Left, area.Top, 1, 1)
                    : new RectangleF(area.Left, area.Top, area.Width, area.Height);

                canvas.FillRectangle(brush, rectangle);
                brush.Dispose();
            }

            // The clip is released first so that the border is drawn in untranslated and unclipped
            // coordinates.
            clipper.ResetClip();
            FrameRenderer.RenderFrame(canvas, area, false, !(area.Parent is CellListArea) && context.DoBorders);
        }

        /// <summary>
        /// Holds at most one pushed canvas state for RenderImage, together with whether the image
        /// is cut by a fragment boundary.
        /// </summary>
        private sealed class Clippers
        {
            private bool _isSaved;
            private readonly GraphicsRenderContext _context;

            public Clippers(GraphicsRenderContext context)
            {
                _context = context;
                _isSaved = false;
            }

            /// <summary>
            /// Does nothing unless the area has a static content range. Otherwise it pushes state,
            /// shifts the transform by the range start, and clips when the image may spill out.
            /// </summary>
            public void SetClip(ILayoutArea area)
            {
                if (!(area?.ContentRange is IStaticContentRange range))
                {
                    return;
                }

                // Set before any canvas change, so ResetClip pops exactly the state pushed here.
                _isSaved = true;
                var canvas = _context.Canvas;
                canvas.PushState();
                var point = new PointF(area.Left, area.Top);
                var offsetChanged = false;
                IsClipped = false;
                var vert = range.StartVertRange;
                var horz = range.StartHorzRange;
                // The translation is prepended, so drawing at area.Left appears shifted left by
                // horz. The part of the item that starts horz units in lands at the area's
                // position.
                if (horz > 0 || vert > 0)
                {
                    _context.Canvas.Transform = MatrixEx.Translate(
                        _context.Canvas.Transform, -horz, -vert,
                        MatrixOrderEx.Prepend);

                    offsetChanged = true;
                }

                var image = (IImage)area.ReportItem;
                var not = image.Sizing != ImageSizing.Fit && !(image.Sizing == ImageSizing.FitProportional);
                // The image counts as clipped when the fragment is offset or does not finish the
                // item in either direction. IsClipped is reset above, so each call computes it
                // afresh.
                IsClipped = offsetChanged || !range.CompleteItemHorizontally || !range.CompleteItemVertically;
                if (IsClipped || not)
                {
                    //we have to move image to the position where it should be rendered if we have Page header with TOC.
                    //so moving it by horizontal and vertical offset
                    _context.Canvas.IntersectClip(new RectangleF(point.X + horz, point.Y + vert, area.Width, area.Height));
                }
            }

            /// <summary>
            /// Pops only if SetClip pushed, and clears the flag so that a second call does nothing.
            /// </summary>
            public void ResetClip()
            {
                if (!_isSaved)
                {
                    return;
                }
                _context.Canvas.PopState();
                _isSaved = false;
            }

            /// <summary>
            /// Read by RenderImage after SetClip to pick the size the Fit modes use.
            /// </summary>
            public bool IsClipped { get; private set; }
        }

        /// <summary>
        /// Captures the arguments of one Render call, so RenderIfVisible can serve as a
        /// one-argument delegate for the dispatch switch.
        /// </summary>
        private sealed class RenderSession
        {
            public ILayoutArea area;
            public TargetDeviceKind target;
            public IDrawingCanvasEx canvasEx;
            public GraphicsRenderContext context;

            /// <summary>
            /// Runs callback only if the item targets this device, is not hidden and passes
            /// PreRender. Areas with no item skip those checks, and only LayoutSectionArea is still
            /// offered to PreRender.
            /// </summary>
            internal void RenderIfVisible(Action<GraphicsRenderContext, ILayoutArea> callback)
            {
                if (area.ReportItem != null)
                {
                    if (!LayersUtils.IsVisible((Extensibility.Rendering.Components.TargetDeviceKind)area.ReportItem.TargetDevice, (Extensibility.Rendering.Components.TargetDeviceKind)target))
                    {
                        return;
                    }

                    if (area.ReportItem.Hidden)
                    {
                        return;
                    }

                    if (canvasEx != null && !canvasEx.PreRender(area))
                    {
                        return;
                    }
                }
                else if (area is LayoutSectionArea && canvasEx != null && !canvasEx.PreRender(area))
                {
                    return;
                }

                // Runs the chosen routine with the stored context and area.
                callback.Invoke(context, area);

                // PostRender is called only for areas that went through PreRender above, so hooks
                // stay paired for item areas and section areas.
                if (area.ReportItem != null)
                {
                    canvasEx?.PostRender(area);
                }

                // A section area without a report item gets its PostRender here.
                if (area.ReportItem == null && area is LayoutSectionArea)
                {
                    canvasEx?.PostRender(area);
                }
            }
        }
        #endregion
    }
}
