/*
 * Paints a chart control's body on the design surface. The designer's design-time chart is
 * rendered into an off-screen ARGB bitmap, which is then drawn into the glyph bounds, optionally
 * recolored through a color matrix. Each render also hands the resulting chart model back to the
 * designer. An exception thrown while rendering is shown as a message inside the bounds instead of
 * leaving Paint, and selection and borders are painted afterwards in every case.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportExplorer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Extensibility.Component.Accessor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Toolbox;
using GrapeCity.QuaveRen.Design.DdrDocument;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.Enterprise.Data.Expressions;
using PlotChart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class ChartBodyGlyph : ControlBodyGlyph, IImageGlyph
    {
        private IImageGlyph _imageGlyphImplementation;
        private readonly DvChartDesigner _designer;
        /// <summary>
        /// Taken from the designer once at construction and returned by the Behavior override.
        /// </summary>
        private readonly Behavior.Behavior _behavior;

        public ChartBodyGlyph(DvChartDesigner designer)
            : base(designer.BehaviorService, designer, null)
        {
            _designer = designer;
            _behavior = designer.Behavior;
        }

        public override Behavior.Behavior Behavior
        {
            get
            {
                return _behavior;
            }
        }

        internal override object GetObjectAtPoint(Point point)
        {
            // Any hit test on the body first makes the chart component the designer's selected
            // item, then defers to the base lookup.
            _designer.SelectedItem = _designer.Component;
            return base.GetObjectAtPoint(point);
        }

        public override void Paint(System.Windows.Forms.PaintEventArgs pe)
        {
            // Draws the chart with no color adjustment.
            Paint(pe, null);
        }

        public void Paint(System.Windows.Forms.PaintEventArgs pe, System.Drawing.Imaging.ColorMatrix colorMatrix)
        {
            // Body rendering is skipped when only the selection needs painting, but selection and
            // borders are drawn after this block either way.
            if (!PaintSelectionOnly(pe))
            {
                // State is restored in finally, so changes made while rendering, even a failed
                // render, do not carry over into selection painting.
                var gstate = pe.Graphics.Save();
                try
                {
                    Render(_designer.DesignTimeChart, pe.Graphics, colorMatrix);
                }
                catch (Exception ex)
                {
                    // The failure is drawn in place of the chart rather than propagated, so the
                    // rest of the surface still paints.
                    RenderException(pe.Graphics, Bounds, ex);
                }
                finally
                {
                    pe.Graphics.Restore(gstate);
                }
            }
            RenderSelectionAndBorders(pe, colorMatrix);
        }

        private static void RenderException(Graphics graphics, RectangleF bounds, Exception ex)
        {
            using (var font = new Font(FontFamily.GenericSansSerif.Name, 8))
            {
                graphics.FillRectangle(Brushes.White, bounds);
                // Shrinks the text area by 2 on each side so the message does not touch the filled
                // edge.
                bounds.Inflate(-2, -2);
                graphics.DrawString(string.Format(CommonResources.ChartInternalError, ex.Message), font, Brushes.Black, bounds);
            }
        }

        public override Guid UIContext
        {
            get { return CommandConstants.DvChartUIContext; }
        }

        private void Render(IChart chart, Graphics graphics, System.Drawing.Imaging.ColorMatrix colorMatrix)
        {
            // With no chart, a red message is drawn over the bounds instead of an image.
            if (chart == null)
            {
                graphics.DrawString("Chart is null (likely its not implemented something)", new Font("Arial", 10), new SolidBrush(Color.Red), Bounds);
                return;
            }

            var imageAttributes = new System.Drawing.Imaging.ImageAttributes();
            if (colorMatrix != null)
            {
                // The matrix adjusts bitmap colors only; without a matrix the image is drawn
                // unchanged.
                imageAttributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
            }
            using (var chartImage = RenderChartToBitmap(Bounds, chart))
            {
                // The bitmap is sized to Bounds in pixels, so its full pixel extent maps one to
                // one onto Bounds.
                graphics.DrawImage(chartImage, Bounds, 0, 0, chartImage.Width, chartImage.Height, GraphicsUnit.Pixel, imageAttributes);
            }
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns and disposes; the chart is drawn into it at
        /// the origin rather than at the glyph's position.
        /// </summary>
        private Bitmap RenderChartToBitmap(Rectangle bounds, IChart chart)
        {
            var bitmap = new Bitmap(bounds.Width, bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var graphics = Graphics.FromImage(bitmap);
            var scalingFactor = _designer.ConversionService.ScalingFactor;
            // Applies the designer's scaling factor, which the bounds conversion below divides
            // back out.
            graphics.ScaleTransform(scalingFactor, scalingFactor);
            graphics.TwipsUnit();
            IDrawingCanvas canvas = GraphicsCanvasFactory.Create(graphics, null, null, DesignTimeFontFactory.Instance);
            // Converts the pixel size into twips and undoes the scale transform so the chart
            // exactly covers the bitmap, e.g. 300 px at 96 DPI with scaling 1.5 gives 300*15/1.5 =
            // 3000.
            var twipsPerPxHoriz = 1440 / graphics.DpiX;
            var twipsPerPxVert = 1440 / graphics.DpiY;
            bounds.X = 0;
            bounds.Y = 0;
            bounds.Width = (int)(bounds.Width * twipsPerPxHoriz / scalingFactor);
            bounds.Height = (int)(bounds.Height * twipsPerPxVert / scalingFactor);
            var chartBackgroundColor = chart.Style.BackgroundColor.ToColor();
            // A transparent chart background is replaced with white, so the bitmap is always
            // filled with an opaque color before the chart draws.
            var br = canvas.CreateSolidBrush(chartBackgroundColor.IsTransparent() ? Color.White : chart.Style.BackgroundColor.ToColor());
            canvas.FillRectangle(br, bounds);
            var measurer = new TextMetricsProvider(DesignTimeFontFactory.Instance, true);
            var textLayoutService = chart.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
            // The model returned by the renderer is stored on the designer, so every successful
            // paint refreshes it.
            _designer.SetModel(ChartRenderer.Render(chart, measurer, canvas, null, bounds, textLayoutService));
            return bitmap;
        }
    }
}
