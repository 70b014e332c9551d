/*
 * Draws a chart scene through a graphics manager, and separately paints exception details. A
 * caller sets Context to a ChartRendererBase, then calls Draw or DrawParts. Both flip the y axis,
 * lay out and paint the scene held in Painter, and can walk the scene tree to fill tooltips.
 * ChartReady, when false, adds a centred outlined message over the painted chart. DrawError paints
 * an exception's message and stack trace inside a red-bordered white box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// All rendering stuff.
	/// </summary>
	internal class ChartRenderer
	{
		// Graphics manager.
		private ChartRendererBase gm;
		
		// Graphics for chart appearence in designer.
		private ChartElementWrapper scene;

		#region Function of disabling of using the error context graphics.
		
		/// <summary>
		/// Defaults to true. When false, DrawParts overlays a centred resource message on the chart
		/// area after the scene is painted.
		/// </summary>
		internal bool ChartReady
		{
			get 
			{ 
				return iErrorContext;
			}
			set
			{
				iErrorContext = value;
			}
		}
		private bool iErrorContext = true;

		#endregion
		
		// Rendering class needs a scene where all series are drawn and stores the data used in process.
		internal ChartRenderer()
		{
			// The wrapper is given this renderer at construction, and Painter returns this same
			// instance every time.
			scene = new ChartElementWrapper(this);
		}

		// Getter for scene property.
		internal ChartElementWrapper Painter
		{
			get {return scene;}
		}

		// Getter and Setter for graphics property.
		internal ChartRendererBase Context
		{
			get {return gm;}
			// Must be set before Draw, DrawParts or DrawError is called, because each of them
			// calls methods on it without a null check.
			set {gm = value;}
		}

		// Render chart image with the specified rectangle.
		internal void Draw(RectangleF rect)
		{
			DrawParts(rect, GrapeCity.QuaveRen.Chart.Core.DrawParts.All);
		}

		internal void DrawParts(RectangleF rect, DrawParts part)
		{
			// Returns without touching gm when no bit of the All mask is set, so None skips even
			// the state scope.
			if ((part & GrapeCity.QuaveRen.Chart.Core.DrawParts.All) == GrapeCity.QuaveRen.Chart.Core.DrawParts.None)
			{
				return;
			}

			// The scope object is disposed when the block exits, even if drawing throws.
			using (new ChartRendererBase.StateScope(gm))
			{
				// Initialize graphics manager with conversion from our "bottom-left" coordinates to GDI's "top-left" ones.
				gm.SetCoordinates(new Vector3(0, rect.Height, 0), Vector3.OrtX, -Vector3.OrtY);

				// Draw a whole chart scene into GM.
				if ((part & GrapeCity.QuaveRen.Chart.Core.DrawParts.Chart) != 0)
				{
					// The three scene calls run in this order with the same gm and rect. The error
					// overlay comes after them, so it is painted on top.
					scene.PrepareRender(gm);
					scene.Layout(gm, rect);
					scene.ciq(gm);

					if (iErrorContext == false)
						RenderChartAreaError(gm, rect);
				}

				// Tooltips are handled independently of the Chart bit, so a caller can refresh
				// them without repainting the chart.
				if ((part & GrapeCity.QuaveRen.Chart.Core.DrawParts.Tooltips) != 0)
					UpdateTooltips(scene, gm);
			}
		}

        /// <summary>
        /// Unlike DrawParts, this sets the flipped coordinates directly, without a state scope, and
        /// then stacks four text blocks downward from the top-left of rect.
        /// </summary>
        internal void DrawError(Exception exception, RectangleF rect)
        {
            gm.SetCoordinates(new Vector3(0.0f, rect.Height, 0), Vector3.OrtX, -Vector3.OrtY);
            Line border = new Line(Color.Red, 2);
            Backdrop background = new Backdrop(Color.White);
            TextStyle styleTitle = new TextStyle();
            styleTitle.Font = new Drawing.Font(FontFamilies.GenericMonospace, 10f);
            TextStyle styleMessage = new TextStyle();
            styleMessage.Font = new Drawing.Font(FontFamilies.GenericMonospace, 8f);
            TextStyle styleStack = new TextStyle();
            styleStack.Font = new Drawing.Font(FontFamilies.GenericSansSerif, 12f, Drawing.FontStyle.Bold);
            // All three text styles wrap at the full width, which is taken before rect is shrunk
            // by one unit on each axis for the border box.
            styleTitle.MaxWidth = styleMessage.MaxWidth = styleStack.MaxWidth = (int)rect.Width;
            --rect.Width;
            --rect.Height;
            // Any exception while measuring or drawing in this block is swallowed, so a partial or
            // empty error box is left instead of a throw.
            try
            {
                PointF org = rect.Location;
                TextShape title = new TextShape(styleStack, org, ResourceStrings.dwz(21648));
                // Each block starts at the previous top plus the previous block's measured height.
                // For example, a 16-unit-high title puts the message at org.Y + 16, and 20 more
                // units separate the message from the next block.
                org.Y += GeometryUtil.GetQuadBounds(gm.OnGetCurvePoints(title, false)).Height;
                TextShape message = new TextShape(styleTitle, org, exception.Message);
                org.Y += (GeometryUtil.GetQuadBounds(gm.OnGetCurvePoints(message, false)).Height + 20f);
                TextShape body = new TextShape(styleStack, org, ResourceStrings.dwz(21844));
                org.Y += GeometryUtil.GetQuadBounds(gm.OnGetCurvePoints(body, false)).Height;
                TextShape stack = new TextShape(styleMessage, org, exception.StackTrace);
                // The border rectangle comes first in the array, so the texts are drawn over its
                // background.
                this.gm.DrawItems(new RenderItem[]
                {
          new RectangleShape(border, background, rect),
          title,
          message,
          body,
          stack
                });
            }
            catch
            {
            }
        }
        
        // Recursive function which goes through series to fill mouse sensitive tooltips.
        // mm - The scene where all series are drawn.
        // gm - The active graphics manager.
        private bool UpdateTooltips(ChartElement2 mm, ChartRendererBase gm)
        {
            // Depth-first walk that stops at the first series whose RenderLabel returns true; that
            // true passes up through every recursion level. A node whose Items is null yields
            // false.
            if (mm.Items == null)
                return false;

            foreach (IAxis datum in mm.Items.fdq)
            {
                // Plot areas are leaves for this walk: their series are tried in list order, and
                // nothing below them is searched.
                PlotAreaLayout sd = datum as PlotAreaLayout;
                if (sd != null)
                {
                    foreach (object item in sd.SeriesList)
                    {
                        if (((SeriesLayer)item).RenderLabel(gm))
                            return true;
                    }
                    continue;
                }

                // Other composite elements are searched recursively, and items of neither type are
                // skipped.
                ChartElement2 li = datum as ChartElement2;
                if (li != null)
                {
                    if (UpdateTooltips(li, gm))
                        return true;
                }
            }

            return false;
        }

        private void RenderChartAreaError(ChartRendererBase gm, RectangleF rc)
        {
            // The message is drawn five times: four black copies offset by one unit left, right,
            // down and up, then a white copy at the centre, which gives outlined text.
            string strMsg = ResourceStrings.dwz(21803);

            gm.SetCoordinates(new Vector3(0, rc.Height, 0), Vector3.OrtX, -Vector3.OrtY);

            TextStyle styleText = new TextStyle();
            styleText.Font = new Drawing.Font(FontFamilies.GenericSansSerif, 8f, Drawing.FontStyle.Regular);
            styleText.Color = Color.Black;
            styleText.Anchor = TextAnchor.Center;
            styleText.Align = TextAlign.Center;
            styleText.MaxWidth = (int)rc.Width;
            styleText.MaxHeight = (int)rc.Height;

            // A failure while building or drawing the message is swallowed, leaving whatever was
            // already drawn.
            try
            {
                System.Collections.ArrayList alErrorContext = new System.Collections.ArrayList();
                PointF org = new PointF(rc.X + rc.Width / 2, rc.Y + rc.Height / 2);

                // org returns to the centre between passes. X goes -1, then +1, then back to the
                // centre; Y goes -1, then +1, and the final -1 before the white pass brings it
                // back to the centre.
                org.X -= 1;
                alErrorContext.Add(new TextShape(styleText, org, strMsg));
                org.X += 2;
                alErrorContext.Add(new TextShape(styleText, org, strMsg));
                org.X -= 1;

                org.Y -= 1;
                alErrorContext.Add(new TextShape(styleText, org, strMsg));
                org.Y += 2;
                alErrorContext.Add(new TextShape(styleText, org, strMsg));

                // Text antialiasing is enabled only for these draws and is popped afterwards.
                gm.PushAntiAlias(AntiAliasMode.Text);
                gm.DrawItems(alErrorContext);
                org.Y -= 1;
                styleText.Color = Color.White;
                gm.DrawItem(new TextShape(styleText, org, strMsg));
                gm.PopAntiAlias(AntiAliasMode.None);
            }
            catch
            {
            }
        }
    }
}
