/*
 * Draws a chart report item on the designer surface and handles its hit testing. Paint renders the
 * designer's design-time chart into an off-screen ARGB bitmap the size of the glyph bounds, then
 * copies it into the glyph rectangle, optionally recolored through a ColorMatrix. Selection and
 * borders are drawn on top afterwards. Bitmap rendering scales by the designer's scaling factor,
 * converts the bounds from pixels to twips, fills the background and passes the model that
 * ChartRenderer produces to the designer. Rendering failures are drawn as an error message in
 * place of the chart.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal sealed class ChartBodyGlyph : ControlBodyGlyph, IImageGlyph
	{
		private readonly IImageGlyph _imageGlyphImplementation;
		private readonly DvChartDesigner _designer;
		private readonly Behavior.Behavior _behavior;

		public ChartBodyGlyph(DvChartDesigner designer)
			: base(designer.BehaviorService, designer, null)
		{
			_designer = designer;
			// The behavior is read once here, so the Behavior property returns the designer's
			// behavior as it was at construction.
			_behavior = designer.Behavior;
		}

		public override Behavior.Behavior Behavior
		{
			get { return _behavior; }
		}

		internal override object GetObjectAtPoint(Point point)
		{
			// Any hit test makes the chart component itself the designer's selected item, before
			// the base lookup runs.
			_designer.SelectedItem = _designer.Component;
			return base.GetObjectAtPoint(point);
		}

		public override void Paint(PaintEventArgs pe)
		{
			Paint(pe, null);
		}

		public void Paint(PaintEventArgs pe, ColorMatrix colorMatrix)
		{
			if (!PaintSelectionOnly(pe))
			{
				// Saving and restoring the state keeps transforms or clipping changed during
				// rendering from affecting the selection painting below.
				GraphicsState state = pe.Graphics.Save();

				try
				{
					Render(_designer.DesignTimeChart, pe.Graphics, colorMatrix);
				}
				catch (Exception e)
				{
					RenderException(pe.Graphics, Bounds, e);
				}
				finally
				{
					pe.Graphics.Restore(state);
				}
			}

			// This runs even when only the selection is painted.
			RenderSelectionAndBorders(pe, colorMatrix);
		}

		private static void RenderException(Graphics graphics, RectangleF bounds, Exception ex)
		{
			using (Font font = new Font(FontFamily.GenericSansSerif.Name, 8.0f))
			{
				graphics.FillRectangle(Brushes.White, bounds);
				bounds.Inflate(-2, -2);

				graphics.DrawString(
					String.Format(Design.Resources.CommonResources.ChartInternalError, ex.Message),
					font, Brushes.Black, bounds);
			}
		}

		public override Guid UIContext
		{
			get
			{
				return Win.Internal.UIContextIds.DvChartUIContext;
			}
		}

		#region rendering
		private void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart chart, System.Drawing.Graphics graphics, ColorMatrix colorMatrix)
		{
			if (chart == null)
			{
				graphics.DrawString("Chart is null (likely its not implemented something)", 
					new Font("Arial", 10), new SolidBrush(System.Drawing.Color.Red), Bounds);
				return;
			}

			ImageAttributes ia = new ImageAttributes();
			// With a null matrix the bitmap is drawn with unchanged colors.
			if (colorMatrix != null)
				ia.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			using var image = RenderChartToBitmap(this.Bounds, chart);

			graphics.DrawImage(image,				// destination image
				this.Bounds,						// dest rect
				0,									// srcX
				0,									// srcY
				image.Width,						// srcWidth
				image.Height,						// srcHeight
				GraphicsUnit.Pixel,					// srcUnit
				ia);								// image attributes
		}

		internal System.Drawing.Bitmap RenderChartToBitmap(Rectangle bounds, GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart chart)
		{
			// The caller owns the returned bitmap and must dispose it, as Render does.
			var image = new System.Drawing.Bitmap(bounds.Width, bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using var imageGraphics = Graphics.FromImage(image);
			
			var scaleIndependent = _designer.ConversionService.ScalingFactor;
			imageGraphics.ScaleTransform(scaleIndependent, scaleIndependent);
			Win.Internal.LineDrawer.TwipsUnit(imageGraphics);

			var configurationManager = GlobalServices.Instance.EnsureConfigurationManager();
			var canvas = GraphicsCanvasFactory.Create(imageGraphics, _designer.FontsFactory,
				new GraphicsCanvasFactory.CanvasSettings() { LineBreaking = configurationManager.GetLineBreaking() });

			// 1440 twips per inch divided by DPI gives twips per pixel, for example 15 at 96 DPI.
			float tx = 1440 / imageGraphics.DpiX;
			float ty = 1440 / imageGraphics.DpiY;

			bounds.X = 0;
			bounds.Y = 0;
			// With a width of 200 pixels at 96 DPI and a scaling factor of 2, this gives 200 × 15
			// / 2 = 1500.
			bounds.Width = (int)(bounds.Width * tx / scaleIndependent);
			bounds.Height = (int)(bounds.Height * ty / scaleIndependent);

			var backColor = chart.Style.BackgroundColor.ToColor();
			// A transparent chart background is filled white, so the bitmap is never left
			// see-through.
			var backBrush = canvas.CreateSolidBrush(backColor.IsTransparent() ? System.Drawing.Color.White : chart.Style.BackgroundColor.ToColor());
			canvas.FillRectangle(backBrush, bounds);

			var textLayoutService = new Rendering.Text.TextLayoutService(chart.Style.Language);
			_designer.SetModel(GrapeCity.QuaveRen.Rendering.Components.DV.ChartRenderer.Render(
				chart, _designer.MetricsProvider, canvas, null, bounds, textLayoutService));

			return image;
		}
		#endregion
	}
}
