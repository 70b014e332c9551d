/*
 * Draws laid-out report areas onto a canvas by sending each area to a static routine chosen by the
 * kind of item that owns its content: tables and tablixes, matrices, charts, text, lines, images
 * or framed containers. Containers recurse by handing each child area back to the render context,
 * which is expected to route it to a renderer again, so paint order follows the order in which
 * children are visited. Most routines call GraphicalUtils.RenderFrame twice, once before the
 * content and once after it with the two flags swapped, so content sits between the two frame
 * passes. Text areas may get extra padding for a checkbox, toggle or sort image, which is drawn
 * over the text afterwards. Image drawing wraps its work in a Clippers instance that can push
 * canvas state to clip an item split across pages, and pops that state before the closing frame
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.Exceptions;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Interactivity;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.TablixMember;
using PointF = GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx;
using RectangleF = GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx;
using ImageSizing = GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing;

namespace GrapeCity.QuaveRen.Rendering
{
	using IServiceProvider = System.IServiceProvider;

	/// <summary>
	/// Renders layout areas on a drawing canvas using the intrinsic renderer for each kind of report item.
	/// </summary>
	internal sealed class GraphicalRenderer : IGraphicsRenderer
	{
		/// <summary>
		/// One shared instance is handed out by both GetIntrinsicRenderer overloads. The class
		/// keeps no instance fields, so sharing it across calls and items carries no per-call
		/// state.
		/// </summary>
		private static readonly GraphicalRenderer theRenderer = new GraphicalRenderer();
        /// <summary>
        /// Twips per inch, used to turn pixel sizes at a given resolution into twips, the same unit
        /// as the area coordinates and the ToTwips values added to them.
        /// </summary>
        private const int TWIPSPERINCH = 1440;

	    /// <summary>
	    /// Ignores the item and returns the shared renderer; the real choice of routine happens
	    /// later in Render(context, area), from the area's content owner.
	    /// </summary>
	    public static IGraphicsRenderer GetIntrinsicRenderer(IReportItem forComponent)
        {
            return theRenderer;
        }

        /// <summary>
        /// Same as the item overload: the report argument is not used.
        /// </summary>
        public static IGraphicsRenderer GetIntrinsicRenderer(IReport forReport)
        {
            return theRenderer;
        }

        public void Render(IGraphicsRenderContext context, IReportItem reportItem)
        {
            throw new NotImplementedException("Render for ReportItem is not implemented yet.");
        }

        /// <summary>
        /// Entry point for one area: it validates the inputs, skips hidden collapsible areas, then
        /// picks a routine from the type of the area's content owner. Checks run in order, so an
        /// owner matching several interfaces takes the first matching branch; for example, an item
        /// that is both an ITable and an IReportItemContainer goes to RenderTable. Unknown owners
        /// are traced as errors and nothing is drawn.
        /// </summary>
        public void Render(IGraphicsRenderContext context, ILayoutArea area)
        {
            if (context == null || context.Canvas == null)
            {
                // Returns right after raising so that, if the diagnostic call does not throw, no
                // null context or canvas is used below.
                DiagContext.RaiseException("Invalid argument", new ArgumentNullException("context"));
                return;
            }

            if (area == null || area.ContentRange == null)
            {
                DiagContext.RaiseException("Invalid argument", new ArgumentNullException("area"));
                return;
            }

            // A hidden collapsible area draws nothing, its children included; a visible one
            // processes its descendants before any child is rendered.
            if (area is ILayoutAreaCollapsible areaCollapsible)
            {
                if (area.IsHidden())
                    return;
                areaCollapsible.ProcessDescendants();
            }

            // A custom report item is drawn as the item it exposes through RenderItem, so the type
            // checks below see the wrapped item.
            var reportItem = area.ContentRange.Owner;
            if (reportItem is ICustomReportItem)
                reportItem = ((ICustomReportItem)reportItem).RenderItem;

            if(reportItem is IMatrix)
            {
                RenderMatrix(context, area);
            }
            else if (reportItem is ITable)
            {
                RenderTable(context, area);
            }
            else if (reportItem is ITablix)
            {
                RenderTable(context, area);
            }
            else if (reportItem is IChart)
            {
                RenderChart(context, area);
            }
            else if (reportItem is ITextItem)
            {
                RenderText(context, area);
            }
            else if (reportItem is ILine)
            {
                RenderLine(context, area);
            }
            else if (reportItem is IImage)
            {
                RenderImage(context, area);
            }
            else if (area is ILayoutSection || reportItem is IShape || reportItem is IList || reportItem is IListContent ||
                     reportItem is IFixedPage || reportItem is ISubreport || reportItem is IBandedList || reportItem is IBand)
            {
                // Sections and the listed item kinds share the framed-rectangle path, which can
                // clip children to the frame.
                RenderRectangle(context, area);
            }
            else if (reportItem is IReportItemContainer)
            {
                // Any other container gets its children drawn with no frame and no clip.
                DiagContext.Data.TraceVerbose("Specialized renderer is unavailable: rendering container content");
                RenderAreaContent(context, area);
            }
            else 
            {
                DiagContext.Data.TraceError("There is no intrinsic renderer for item '{0}'", Convert.ToString(reportItem));
            }
        }

        /// <summary>
        /// Draws the frame, then each cell area row by row through the context. When the area is
        /// not an IGrid or has zero rows, every direct child is rendered as it is and the method
        /// returns there.
        /// </summary>
        private static void RenderTable(IGraphicsRenderContext context, ILayoutArea tableArea)
        {
            var canvas = context.Canvas;
            GraphicalUtils.RenderFrame(canvas, tableArea, true, false);
            var grid = tableArea as IGrid;
            if (grid == null || grid.Rows == 0)
            {
                DiagContext.Data.TraceVerbose("No rows have been layed out for table '{0}'", tableArea.Name);
                foreach (var childArea in tableArea.Children)
                {
                    context.RenderReportItem(childArea);
                }
                return;
            }
            else
            {
                // Children of the table area are row areas and their children are cells; rows with
                // a null child list and cells with no report item are skipped.
                foreach (var rowArea in tableArea.Children)
                {
                    if (rowArea != null && rowArea.Children != null)
                    {
                        foreach (var cellArea in rowArea.Children)
                        {
                            if (cellArea.ReportItem != null) context.RenderReportItem(cellArea);
                        }
                    }
                }
            }
            GraphicalUtils.RenderFrame(canvas, tableArea, false, true);
        }

        /// <summary>
        /// Renders the specified area
        /// </summary>
        /// <param name="context">Context of rendering</param>
        /// <param name="matrixArea">The matrix area</param>
        private static void RenderMatrix(IGraphicsRenderContext context, ILayoutArea matrixArea)
        {
            // Children are either grid cells, whose inner Content area is drawn, or other areas,
            // which are drawn directly. A null child list is traced as a warning, and only the
            // opening frame pass has run by then.
            var canvas = context.Canvas;
            GraphicalUtils.RenderFrame(canvas, matrixArea, true, false);
            var contentArea = matrixArea.Children;
            if (contentArea == null)
            {
                DiagContext.Data.TraceWarning("No content has been layed out for matrix '{0}'", matrixArea.Name);
                return;
            }

            foreach (var childArea in contentArea)
            {
                var cellArea = childArea as IGridCell;
                if (cellArea != null)
                {
                    // Only attempt to render if the cell contains content.
                    if (cellArea.Content != null && cellArea.Content.ReportItem != null) context.RenderReportItem(cellArea.Content);
                }
                else context.RenderReportItem(childArea);
            }

            GraphicalUtils.RenderFrame(canvas, matrixArea, false, true);
        }

        /// <summary>
        ///     Renders a container area as a framed rectangle with its content
        /// </summary>
        /// <param name="context">Context of rendering</param>
        /// <param name="area">The report layout object that needs to be rendered</param>
        internal static void RenderRectangle(IGraphicsRenderContext context, ILayoutArea area)
        {
            // Items inside list content are drawn without any frame pass, so no clip path exists
            // for them.
            var canvas = context.Canvas;
            IPathEx clip = null;
            var isItemInList = area.ContentRange.Owner is IListContent;
            if (!isItemInList) clip = GraphicalUtils.RenderFrame(canvas, area, true, false);

            // Clipping is set up only when the frame yielded a clip path and there is at least one
            // child. The pushed state is popped right after the children and before the closing
            // frame pass, so the frame itself is not clipped.
            var complex = clip != null && area.Children != null && area.Children.Any();
            if (complex)
            {
                canvas.PushState();
                canvas.IntersectClip(clip);
            }

            RenderAreaContent(context, area);

            if (complex) canvas.PopState();
            if (!isItemInList) GraphicalUtils.RenderFrame(canvas, area, false, true);
        }

        /// <summary>
        /// Returns quietly on null inputs. Children come from SortedChildren and are drawn in that
        /// order, so later ones paint over earlier ones where they overlap.
        /// </summary>
        private static void RenderAreaContent(IGraphicsRenderContext context, ILayoutArea area)
        {
            if (context == null || area == null) return;

            if (area.Children != null)
            {
                var childAreas = area.SortedChildren();
                foreach (var childArea in childAreas) context.RenderReportItem(childArea);
            }
            else DiagContext.Data.TraceVerbose("Composite area doesn't appear to have any children.");
        }

        /// <summary>
        ///     Handles the signal to render TextItem on the given context
        /// </summary>
        /// <param name="context">Context of rendering</param>
        /// <param name="area">The report layout object that needs to be rendered</param>
        private static void RenderText(IGraphicsRenderContext context, ILayoutArea area)
        {
            // Draws the frame in a single call with both flags set, then the text inside any extra
            // padding, then any checkbox, toggle or sort image on top.
            var canvas = context.Canvas;

            //draw frame
            GraphicalUtils.RenderFrame(canvas, area, true, true);
            
            //draw text

            var paddingLeft = 0f;
            var paddingTop = 0f;
            var paddingRight = 0f;
            var paddingBottom = 0f;

            var isToggleArea = false;
            var isSortingArea = false;
            var canGrow = true;

            // A checkbox takes its paddings entirely from GetCheckBoxExtraPaddings. Otherwise
            // padding starts at zero and grows on the left for a toggle image and, only for a
            // growable text box, on the right for a sort image.
            var textBox = area.ReportItem as ITextBox;
            var isCheckboxArea = area.ReportItem is ICheckBox;
            if (isCheckboxArea) GraphicalUtils.GetCheckBoxExtraPaddings(area, out paddingLeft, out paddingTop, out paddingRight, out paddingBottom);
            else
            {
                isToggleArea = GraphicalUtils.IsToggleItemArea(context, area);
                if (isToggleArea) paddingLeft += GraphicalUtils.ToggleImageWidth + GraphicalUtils.ToggleImageLeftOffset;
                
                isSortingArea = GraphicalUtils.IsSortingControllerArea(context, area);
                // canGrow is false for any item that is not an ITextBox; it is also passed to
                // AddActionImage, where it steers the placement of the sort image.
                canGrow = textBox != null && textBox.CanGrow;
                if (isSortingArea)
                {
                    //padding right in case of textbox autowidth inside the pivot
                    if (canGrow) paddingRight += GraphicalUtils.SortingImageWidth + GraphicalUtils.SortingImageTextSpacing;
                }
            }

            GraphicalUtils.RenderTextItem(canvas, area, paddingLeft, paddingTop, paddingRight, paddingBottom, context);

            // The images come after RenderTextItem so they are painted over the text, not under
            // it.
            if (isCheckboxArea) AddCheckBoxImage(context, area);
            if (isToggleArea || isSortingArea) AddActionImage(context, area, canGrow, isToggleArea, isSortingArea);
        }

        /// <summary>
        ///     Renders Line on given context
        /// </summary>
        /// <param name="context">Context of rendering</param>
        /// <param name="area">The report layout object that needs to be rendered</param>
        private static void RenderLine(IGraphicsRenderContext context, ILayoutArea area)
        {
            var canvas = context.Canvas;

            // The owner must be an ILine; in any other case nothing is drawn.
            if (area == null || area.ContentRange == null || !(area.ContentRange.Owner is ILine)) return;
            var style = area.ContentRange.Owner.Style;

            var dashStyle = style.DefaultBorderStyle;
            var dash = GraphicalUtils.DashStyleFromString(dashStyle);
            // An unrecognized border style gives null and the line is skipped. The Double style
            // must also pass this check before it reaches its own branch.
            if (dash == null) return;

            PointF start, end;
            // The item's signed width and height choose the diagonal. Opposite signs, for example
            // width 1440 and height -720, draw from the top-right corner to the bottom-left one;
            // other combinations draw from top-left to bottom-right. Both zero compare equal here,
            // so that case also takes the first branch.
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

            // Width is in twips, matching the area coordinates.
            var lineWidth = style.DefaultBorderWidth.ToTwips();
            var color = Layout.Utils.ColorFromString(style.DefaultBorderColor);

            // Double lines skip the dash pattern and are drawn by DrawDoubleLine instead.
            if (string.Equals("Double", dashStyle, StringComparison.InvariantCultureIgnoreCase))
            {
                GraphicalUtils.DrawDoubleLine(canvas, lineWidth, color, start, end);
                return;
            }

            GraphicalUtils.DrawLine(canvas, lineWidth, color, dash.Value, start, end);
        }

        /// <summary>
        ///     Handles the Signal to render Image on the given context
        /// </summary>
        /// <param name="context">Context of rendering</param>
        /// <param name="area">The report layout object that needs to be rendered</param>
        private static void RenderImage(IGraphicsRenderContext context, ILayoutArea area)
        {
            var canvas = context.Canvas;

            // The area's item may be an image or a custom item wrapping one; anything else asserts
            // and draws nothing.
            var image = area.ReportItem as IImage;
            if (image == null)
            {
                var customItem = area.ReportItem as ICustomReportItem;
                if (customItem != null) image = customItem.RenderItem as IImage;
                if (image == null)
                {
                    DiagContext.Data.Assert(false, "Invalid image item");
                    return;
                }
            }

            var style = Layout.Utils.GetStyle(area);
            if (style == null)
            {
                DiagContext.Data.Fail("Failed to get image style service");
                return;
            }

            //padding
            var locationX = area.Left + style.PaddingLeft.ToTwips();
            var locationY = area.Top + style.PaddingTop.ToTwips();
            var paddingWidth = style.PaddingLeft.ToTwips() + style.PaddingRight.ToTwips();
            var paddingHeight = style.PaddingBottom.ToTwips() + style.PaddingTop.ToTwips();

            var reportItem = image as IReportItem;
            // The action hotspot covers the whole area, padding included, and is registered before
            // any clipping is set.
            if (reportItem != null && !Utils.IsActionEmpty(reportItem.Action))
                canvas.RenderAction(reportItem.Action, new RectangleF(area.Left, area.Top, area.Width, area.Height), area.Page.PageNumber);
            // SetClip runs before any drawing and ResetClip after it; the push and pop of canvas
            // state pair up inside Clippers.
            var clippers = new Clippers(context);
            clippers.SetClip(area);
            // The copy is requested at the area size; a null copy falls through to the transparent
            // placeholder branch.
            var imageCopy = image.GetDrawImageCopy(area.Width, area.Height);
            if (imageCopy != null)
            {
                //compute size
                var targetWidth = 0f;
                var targetHeight = 0f;

                // For modes other than AutoSize, the box comes from the area. When the item is
                // split and clipped, it comes from the item's full measured size instead, so the
                // image is laid out at full size and the clip shows only this area's part.
                if (image.Sizing != ImageSizing.AutoSize)
                {
                    if (clippers.IsClipped)
                    {
                        var sourceSize = GrapeCity.QuaveRen.Layout.Utils.MeasureImageItem(image);
                        targetWidth = sourceSize.Width - paddingWidth;
                        targetHeight = sourceSize.Height - paddingHeight;
                    }
                    else
                    {
                        targetWidth = area.Width - paddingWidth;
                        targetHeight = area.Height - paddingHeight;
                    }
                }

                //get drawImage and draw
                ImageEx drawImage;

                if (reportItem != null)
                {
                    // With an image locator service the image is created with the locator's key;
                    // otherwise it is created from the copy alone.
                    var service = ((IServiceProvider)reportItem).GetService(typeof(IInternalImageLocatorService)) as IInternalImageLocatorService;
                    if (service == null) drawImage = canvas.CreateImage(imageCopy);
                    else
                    {
                        var locator = service.GetImageLocator(image.Value, image.Source, image.MimeType);
                        drawImage = canvas.CreateImage(imageCopy, locator.Key);
                    }
                }
                else drawImage = canvas.CreateImage(imageCopy);

                if (image.Sizing == ImageSizing.AutoSize)
                {
                    // AutoSize ignores the area: pixels convert to twips at the default
                    // resolution, minus padding. For example, 192 pixels at 96 per inch gives 2880
                    // twips.
                    targetWidth = imageCopy.Width * 1440f / Layout.Utils.DefaultDpi.HorizontalResolution - paddingWidth;
                    targetHeight = imageCopy.Height * 1440f / Layout.Utils.DefaultDpi.VerticalResolution - paddingHeight;

                    canvas.DrawImage(drawImage, locationX, locationY, targetWidth, targetHeight);
                }
                else if (image.Sizing == ImageSizing.Fit) canvas.DrawImage(drawImage, locationX, locationY, targetWidth, targetHeight);
                else if (image.Sizing == ImageSizing.FitProportional)
                {
                    // FitProportional first sizes the image in inches, then scales it by the
                    // smaller of the two box-to-image ratios so it fits both ways, giving a size
                    // in twips. Example: a 2 by 1 inch image in a 1440 by 1440 twip box gives
                    // min(720, 1440) = 720, so it is drawn at 1440 by 720 twips.
                    var targetSize = new SizeF(imageCopy.Width / Layout.Utils.DefaultDpi.HorizontalResolution, imageCopy.Height / Layout.Utils.DefaultDpi.VerticalResolution);
                    var ratio = Math.Min(targetWidth / targetSize.Width, targetHeight / targetSize.Height);
                    targetSize.Width *= ratio;
                    targetSize.Height *= ratio;
                    var imageX = locationX;
                    var imageY = locationY;
                    // Leftover space on each axis is split evenly for Center and Middle, or placed
                    // entirely before the image for Right and Bottom; other values keep the
                    // top-left origin.
                    var horizontalAlignment = ParseUtils.ParseImageAlignment(image.HorizontalAlignment);
                    if (horizontalAlignment == ImageAlignment.Center) imageX = locationX + Math.Abs(targetSize.Width - targetWidth) / 2;
                    else if (horizontalAlignment == ImageAlignment.Right) imageX = locationX + Math.Abs(targetSize.Width - targetWidth);
                    var verticalAlignment = ParseUtils.ParseImageAlignment(image.VerticalAlignment);
                    if (verticalAlignment == ImageAlignment.Middle) imageY = locationY + Math.Abs(targetSize.Height - targetHeight) / 2;
                    else if (verticalAlignment == ImageAlignment.Bottom) imageY = locationY + Math.Abs(targetSize.Height - targetHeight);
                    canvas.DrawImage(drawImage, imageX, imageY, targetSize.Width, targetSize.Height);
                }
                else
                {
                    // The remaining sizing mode draws at natural size and crops. Box and image are
                    // compared in inches, using the image's own resolution, and the source
                    // rectangle is shifted by the alignment. Example: a 4 inch wide image in a
                    // 2880 twip (2 inch) box with Center alignment gives srcX = (4 - 2) / 2 = 1
                    // inch.
                    float srcX = 0, srcY = 0;
                    float areaWidth = targetWidth / 1440;
                    float areaHeight = targetHeight / 1440;
                    var imageWidth = imageCopy.Width / imageCopy.HorizontalResolution;
                    var imageHeight = imageCopy.Height / imageCopy.VerticalResolution;
                    var horizontalAlignment = ParseUtils.ParseImageAlignment(image.HorizontalAlignment);
                    if (horizontalAlignment == ImageAlignment.Center) srcX = (imageWidth - areaWidth) / 2;
                    else if (horizontalAlignment == ImageAlignment.Right) srcX = imageWidth - areaWidth;
                    var verticalAlignment = ParseUtils.ParseImageAlignment(image.VerticalAlignment);
                    if (verticalAlignment == ImageAlignment.Middle) srcY = (imageHeight - areaHeight) / 2;
                    else if (verticalAlignment == ImageAlignment.Bottom) srcY = imageHeight - areaHeight;
                    var sourceRect = new RectangleF(srcX, srcY, areaWidth, areaHeight);
                    canvas.DrawImage(drawImage, locationX, locationY, sourceRect, GraphicsUnitEx.Inch);
                }

                // Both the canvas image and the copy are disposed once they are drawn.
                drawImage?.Dispose();
                imageCopy.Dispose();
            }
            else
            {
                // Without image data a transparent rectangle is filled instead. It covers the
                // whole area, or, for AutoSize, a one-unit square at the area's corner.
                DiagContext.Data.TraceError("Can't get image to render");
                var brush = canvas.CreateSolidBrush(ToColorEx(Color.Transparent));
                RectangleF frameRectangle;
                if (image.Sizing != ImageSizing.AutoSize) frameRectangle = new RectangleF(area.Left, area.Top, area.Width, area.Height);
                else frameRectangle = new RectangleF(area.Left, area.Top, 1, 1);
                canvas.FillRectangle(brush, frameRectangle);
                brush.Dispose();
            }

            // Clip state is popped before the closing frame pass, so the frame is drawn unclipped.
            clippers.ResetClip();

            GraphicalUtils.RenderFrame(canvas, area, false, true);
        }

        /// <summary>
        ///     Render chart to the specified area of graphical context
        /// </summary>
        /// <param name="context">Graphical context</param>
        /// <param name="area">Layout area</param>
        private static void RenderChart(IGraphicsRenderContext context, ILayoutArea area)
        {
            // Both null checks fail with the same message. Only an IChart owner is drawn, by
            // ChartRenderer, between the two frame passes and inside a rectangle equal to the area
            // bounds.
            if (area == null || area.ContentRange == null || area.ContentRange.Owner == null)
            {
                DiagContext.Data.Fail("Chart content owner not initialized.");
                return;
            }

            var chart = area.ContentRange.Owner as IChart;
            if (chart == null)
            {
                DiagContext.Data.Fail("Chart content owner not initialized.");
                return;
            }

            GraphicalUtils.RenderFrame(context.Canvas, area, true, false);
            var rect = new System.Drawing.RectangleF(area.Left, area.Top, area.Width, area.Height);
            ChartRenderer.Render(chart.GetChartBuilder(), context.Canvas, area, rect);
            GraphicalUtils.RenderFrame(context.Canvas, area, false, true);
        }

        /// <summary>
        /// Determines whether layout area is a delayed visibility text box
        /// </summary>
        private static bool IsDelayedVisibilityTextBox(ILayoutArea area)
        {
            // True when the ToggleRepeat flag is set in the text box characteristics; items that
            // are not text boxes give false.
            var textBox = area.ReportItem as ITextBox;
            if (textBox == null) return false;
            var characteristics = textBox.Characteristics;
            return ((characteristics & Characteristics.ToggleRepeat) == 0) == false;
        }

        /// <summary>
        /// Copies alpha, red, green and blue unchanged into the canvas color type.
        /// </summary>
        private static ColorEx ToColorEx(Color color) => ColorEx.FromArgb(color.A, color.R, color.G, color.B);

        /// <summary>
        ///     Add checkbox image to the rendering context.
        ///     Render Frame, Text, CheckBox after this, prevent double rendering
        /// </summary>
        private static void AddCheckBoxImage(IGraphicsRenderContext context, ILayoutArea area)
        {
            // The box is a fixed 180-twip (one-eighth inch) square placed within the padded
            // bounds; if either padded side is under 180 twips, nothing is drawn.
            var checkbox = area.ReportItem as ICheckBox;
            if (checkbox == null) return;
            var style = Layout.Utils.GetStyle(area);
            var bound = new System.Drawing.RectangleF(area.Left, area.Top, area.Width, area.Height);
            //adjust for padding
            var leftPadding = style.PaddingLeft.ToTwips();
            var topPadding = style.PaddingTop.ToTwips();
            bound.X = bound.X + leftPadding;
            bound.Y = bound.Y + topPadding;
            bound.Width = bound.Width - (leftPadding + style.PaddingRight.ToTwips());
            bound.Height = bound.Height - (topPadding + style.PaddingBottom.ToTwips());

            if (bound.Width < 180f || bound.Height < 180f) return;

            var location = CalculateCheckLocation(checkbox.CheckAlignment, bound, style);
            // Black is passed to ColorFromString as the default color.
            var color = Layout.Utils.ColorFromString(style.Color, Color.Black);

            var canvas = context.Canvas;
            using (var checkPen = canvas.CreatePen(ToColorEx(color)))
            {
                //draw checkbox
                checkPen.Width = 1440f / Layout.Utils.DefaultDpi.HorizontalResolution;
                DrawRectangle(canvas, checkPen, location, 180, 180);

                //draw check in the checkbox
                if (!checkbox.Checked) return;
                checkPen.Width = checkPen.Width * 2; //make cross thicker than rectangle
                // The check mark is two strokes inside the square, through offsets (36, 90), (60,
                // 144) and (144, 36) twips from its top-left corner.
                var startPoint = new PointF(location.X + 36, location.Y + 180 - 90);
                var middlePoint = new PointF(location.X + 60, location.Y + 180 - 36);
                var endPoint = new PointF(location.X + 180 - 36, location.Y + 36);
                canvas.DrawLine(checkPen, startPoint, middlePoint);
                canvas.DrawLine(checkPen, middlePoint, endPoint);
            }
        }

        /// <summary>
        /// Draws a rectangle on the canvas
        /// </summary>
        /// <param name="canvas">The canvas</param>
        /// <param name="pen">The pen to use</param>
        /// <param name="location">The location of the top left corner</param>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        private static void DrawRectangle(IDrawingCanvas canvas, PenEx pen, PointF location, float width, float height)
        {
            // Draws the outline as four separate lines, clockwise from the top-left corner.
            var topRight = new PointF(location.X + width, location.Y);
            var bottomRight = new PointF(location.X + width, location.Y + height);
            var bottomLeft = new PointF(location.X, location.Y + height);

            canvas.DrawLine(pen, location, topRight);
            canvas.DrawLine(pen, topRight, bottomRight);
            canvas.DrawLine(pen, bottomRight, bottomLeft);
            canvas.DrawLine(pen, bottomLeft, location);
        }

        /// <summary>
        /// Places the 180-twip box within the bounds. Left and top alignments sit just inside the
        /// actual border width; right and bottom ones sit the border width plus 180 in from the far
        /// edge; center and middle subtract 90 from the midpoint. Example: a Center box in bounds
        /// starting at 0 with width 1000 gets X = 500 - 90 = 410. An alignment outside the nine
        /// listed values leaves that coordinate at 0.
        /// </summary>
        private static PointF CalculateCheckLocation(ContentAlignment checkAlignment, System.Drawing.RectangleF bounds, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            var location = new PointF();
            switch (checkAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    location.X = bounds.Left + Layout.Utils.GetActualBorderWidth(style, Layout.Utils.Border.Left);
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    location.X = bounds.Left + bounds.Width / 2 - 90;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    location.X = bounds.Right - Layout.Utils.GetActualBorderWidth(style, Layout.Utils.Border.Right) - 180;
                    break;
            }
            switch (checkAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    location.Y = bounds.Top + Layout.Utils.GetActualBorderWidth(style, Layout.Utils.Border.Top);
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    location.Y = bounds.Top + bounds.Height / 2 - 90;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    location.Y = bounds.Bottom - Layout.Utils.GetActualBorderWidth(style, Layout.Utils.Border.Bottom) - 180;
                    break;
            }
            return location;
        }

        /// <summary>
        /// Draws the toggle image, the sort image, or both. Each flag needs area.ReportItem to
        /// implement the matching controller interface, because the item is cast directly.
        /// </summary>
        private static void AddActionImage(IGraphicsRenderContext context, ILayoutArea area, bool canGrow, bool isToggleArea, bool isSortingArea)
        {
            var canvas = context.Canvas;
            if (isToggleArea)
            {
                var toggleController = (IToggleController)area.ReportItem;

                using (var image = ReportsCore.AssemblyResources.DdrResources.GetImage(toggleController.IsExpanded ? "expanded.bmp" : "collapsed.bmp"))
                {
                    var style = area.ReportItem.Style;
                    // The size is the image's pixel size in twips, capped at the toggle limits
                    // from GraphicalUtils.
                    var width = Math.Min(GraphicalUtils.ToggleImageWidth, image.Width * TWIPSPERINCH / image.HorizontalResolution);
                    var height = Math.Min(GraphicalUtils.ToggleImageHeight, image.Height * TWIPSPERINCH / image.VerticalResolution);
                    var x = area.Left + style.PaddingLeft.ToTwips() + GraphicalUtils.ToggleImageLeftOffset;
                    var y = area.Top + style.PaddingTop.ToTwips() + GraphicalUtils.ToggleImageTopOffset;

                    var horizontalOffset = TWIPSPERINCH / image.HorizontalResolution;
                    var verticalOffset = TWIPSPERINCH / image.VerticalResolution;

                    // The position is snapped down to a whole number of image pixels in twips. At
                    // 96 per inch a pixel is 15 twips, so x = 100 becomes 90.
                    x = (int)(x / horizontalOffset) * horizontalOffset;
                    y = (int)(y / verticalOffset) * verticalOffset;

                    using (var drawImage = canvas.CreateImage(image)) canvas.DrawImage(drawImage, x, y, width, height);
                }
            }

            if (isSortingArea)
            {
                var sortingControllerZone = (ISortingController)area.ReportItem;

                string imageName;
                // Each sort state maps to a bundled image name. Any other state fails and returns,
                // after any toggle image has already been drawn.
                switch (sortingControllerZone.SortTargetState)
                {
                    case SortState.None:
                        imageName = "SortingStateNone.png";
                        break;
                    case SortState.Ascending:
                        imageName = "SortingStateAscending.png";
                        break;
                    case SortState.Descending:
                        imageName = "SortingStateDescending.png";
                        break;
                    default:
                        imageName = null;
                        break;
                }
                if (string.IsNullOrEmpty(imageName))
                {
                    DiagContext.Render.Fail("Unable to find appropriate image to show sorting state");
                    return;
                }

                using (var image = ReportsCore.AssemblyResources.DdrResources.GetImage(imageName))
                {
                    var width = Math.Min(GraphicalUtils.SortingImageWidth, image.Width * TWIPSPERINCH / image.HorizontalResolution);
                    var height = Math.Min(GraphicalUtils.SortingImageHeight, image.Height * TWIPSPERINCH / image.VerticalResolution);
                    // Placement comes from GetSortingImageLocation using canGrow and the capped
                    // width; snapping then works as on the toggle path.
                    var location = GraphicalUtils.GetSortingImageLocation(area, canGrow, width);
                    var x = location.X;
                    var y = location.Y;

                    var horizontalOffset = TWIPSPERINCH / image.HorizontalResolution;
                    var verticalOffset = TWIPSPERINCH / image.VerticalResolution;

                    x = (int)(x / horizontalOffset) * horizontalOffset;
                    y = (int)(y / verticalOffset) * verticalOffset;

                    using(var drawImage = canvas.CreateImage(image)) canvas.DrawImage(drawImage, x, y, width, height);
                }
            }
        }

		/// <summary>
		/// Holds at most one pushed canvas state for the image path. ResetClip pops only if SetClip
		/// pushed, and otherwise does nothing.
		/// </summary>
		private sealed class Clippers
		{
			private bool _isSaved;
			private readonly IGraphicsRenderContext _context;

			public Clippers(IGraphicsRenderContext context)
			{
				_context = context;
				_isSaved = false;
			}

			public void SetClip(ILayoutArea area)
			{
				if (area == null)
					return;
				// Only static content ranges get clipped; any other range leaves the canvas
				// untouched, and IsClipped stays false for a new instance.
				IStaticContentRange staticRange = area.ContentRange as IStaticContentRange;
				if (staticRange == null)
					return;

				_isSaved = true;
				_context.Canvas.PushState();

				PointF p = new PointF(area.Left, area.Top);

				bool isTranslated = false;
				IsClipped = false;
				float top = staticRange.StartVertRange;
				float left = staticRange.StartHorzRange;
				// A range that starts past the item's origin, as on a page after a split, is
				// shifted back by its start offsets so that slice lines up with the area.
				if (left > 0 || top > 0)
				{
					_context.Canvas.TranslateTransform(-left, -top);
					isTranslated = true;
				}

				// The clip rectangle is given in translated coordinates, and adding left and top
				// cancels the shift, so it lands exactly on the area bounds. Example: with a top
				// start range of 720, the rectangle at area.Top + 720 maps back to area.Top.
				if (isTranslated || !staticRange.CompleteItemHorizontally || !staticRange.CompleteItemVertically)
				{
					_context.Canvas.IntersectClip(new Extensibility.Drawing.RectangleFEx(p.X + left, p.Y + top, area.Width, area.Height));
					IsClipped = true;
				}
			}

			public void ResetClip()
			{
				if (!_isSaved) return;
				_context.Canvas.PopState();
				_isSaved = false;
			}

			/// <summary>
			/// True only after SetClip has clipped a static range; RenderImage then sizes the image
			/// from the item's measured size.
			/// </summary>
			public bool IsClipped { get; private set; }
		}
	}
}
