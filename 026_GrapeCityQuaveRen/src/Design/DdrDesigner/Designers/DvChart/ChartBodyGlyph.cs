/*
 * Paints a chart component's body on the designer surface by rendering its design-time chart into
 * an off-screen bitmap and drawing that bitmap into the glyph bounds, optionally recolored through
 * a color matrix. Paint skips the chart when only the selection needs painting, saves and restores
 * the graphics state around rendering, and draws an error message in place of the chart if
 * rendering throws. Selection and borders are drawn afterward in every case. Each chart render
 * also stores its resulting layout model on the designer through SetModel.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Font = System.Drawing.Font;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class ChartBodyGlyph : ControlBodyGlyph, IImageGlyph
    {
        IImageGlyph _imageGlyphImplementation = null;
        private readonly DvChartDesigner _designer;
        private readonly GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior _behavior;

        public ChartBodyGlyph(DvChartDesigner designer) : base(designer.BehaviorService, designer, null)
        {
            _designer = designer;
            _behavior = designer.Behavior;
        }

        public override GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior Behavior => _behavior;

        /// <summary>
        /// Fixes behavior and selection on ole embedded initial mouse click
        /// </summary>
        internal override object GetObjectAtPoint(Point point)
        {
            // Any hit-test on the glyph resets the designer's selection to the whole chart
            // component before the base lookup runs.
            _designer.SelectedItem = _designer.Component;
            return base.GetObjectAtPoint(point);
        }

        public override void Paint(PaintEventArgs pe)
        {
            Paint(pe, null);
        }
       
        public void Paint(PaintEventArgs pe, ColorMatrix colorMatrix)
        {

            // When PaintSelectionOnly returns true, chart content is not redrawn and only the
            // selection pass below runs.
            if (!PaintSelectionOnly(pe))
            {
                // Restoring the saved state in finally undoes transform or clip changes even if
                // rendering fails midway, so the selection pass starts from the caller's state.
                var state = pe.Graphics.Save();
                try
                {
                    Render(_designer.DesignTimeChart, pe.Graphics, colorMatrix);
                }
                catch (Exception ex)
                {
                    // Exceptions are swallowed and shown as text inside the glyph, so one broken
                    // chart does not stop the rest of the designer from painting.
                    RenderException(pe.Graphics, Bounds, ex);
                }
                finally
                {
                    pe.Graphics.Restore(state);
                }
            }
            RenderSelectionAndBorders(pe, colorMatrix);
        }

        private static void RenderException(Graphics graphics, RectangleF bounds, Exception ex)
        {
            // The white fill hides any partly drawn chart, and the text is inset by 2 units on
            // each side, wrapping within that rectangle.
            using (var font = new Font(FontFamily.GenericSansSerif.Name, 8))
            {
                graphics.FillRectangle(Brushes.White, bounds);
                bounds.Inflate(-2, -2);
                graphics.DrawString(string.Format(CommonResources.ChartInternalError, ex.Message), font, Brushes.Black, bounds);
            }
        }

        public override Guid UIContext => CommandConstants.DvChartUIContext;

        private void Render(IChart chart, Graphics graphics, ColorMatrix colorMatrix)
        {
            if (chart == null)
            {
                graphics.DrawString("Chart is null (likely its not implemented something)", new System.Drawing.Font("Arial", 10), new System.Drawing.SolidBrush(System.Drawing.Color.Red), Bounds);
                return;
            }            
            // Without a color matrix the attributes stay default and the bitmap is drawn
            // unchanged; with one, the matrix is applied to bitmap colors only.
            var ia = new ImageAttributes();
            if (colorMatrix != null)
            {
                ia.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            }
            using (var bitmap = RenderChartToBitmap(Bounds, chart))
            {
                // The bitmap was created at the size of Bounds, so this maps it pixel for pixel,
                // changing only colors.
                graphics.DrawImage(bitmap, Bounds, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, ia);
            }
        }

        private Bitmap RenderChartToBitmap(Rectangle bounds, IChart chart)
        {
            var result = new Bitmap((int)bounds.Width, (int)bounds.Height, PixelFormat.Format32bppArgb);
            using var g = Graphics.FromImage(result);

            // The zoom factor is applied first and TwipsUnit then sets twips as the working unit,
            // so the chart renderer can lay out in twips.
            var factor = _designer.ConversionService.ScalingFactor;
            g.ScaleTransform(factor, factor);
            g.TwipsUnit();
            var canvas = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory.Create(g);

            // Twips per device pixel: 1440 twips per inch divided by dots per inch, giving 15 at
            // 96 DPI.
            var scaleX = 1440f / g.DpiX;
            var scaleY = 1440f / g.DpiY;

            // For example, 200 px wide at 96 DPI with factor 2 gives 200 × 15 / 2 = 1500 twips,
            // which the transform scales back to 3000 twips, or 200 px, filling the bitmap
            // exactly.
            bounds.X = 0;
            bounds.Y = 0;
            bounds.Width = (int)((bounds.Width * scaleX) / factor);
            bounds.Height = (int)((bounds.Height * scaleY) / factor);

            // A transparent chart background is replaced with white, so the chart is always
            // painted on an opaque fill.
            var transparent = chart.Style.BackgroundColor.ToColor();
            var backgroundBrush = canvas.CreateSolidBrush(transparent.IsTransparent() ? Color.White : chart.Style.BackgroundColor.ToColor());
            canvas.FillRectangle(backgroundBrush, bounds);

            var textMetricsProvider = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(GrapeCity.QuaveRen.Drawing.Core.FontsFactory.Instance, true);
            var textLayoutService = chart.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
            // Each render replaces the designer's model with the layout just produced, keeping it
            // in step with what is drawn.
            _designer.SetModel(GrapeCity.QuaveRen.Rendering.Components.DV.ChartRenderer.Render(chart, textMetricsProvider, canvas, null, new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), textLayoutService));
            return result;
        }
    }
}
