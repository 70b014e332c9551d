/*
 * Draws a chart, an error panel or tooltip labels through the renderer held in PaintGraphics,
 * which must be assigned before any drawing call. Render picks parts by DrawParts flags. The chart
 * pass runs the bounds wrapper's three drawing calls and can add a layered overlay text; the
 * tooltip pass then walks the data source tree. Each drawing entry point first calls SetPoints
 * with an origin at the rectangle's height and a negated Y unit. Render also wraps its work in a
 * StateScope on the renderer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;
using Line = GrapeCity.QuaveRen.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Encapsulates all code related to the chart drawing.
	/// </summary>
    /// <exclude />
    internal class DataSeries2
	{
		#region Control server code

		#region Draw

		#region Containers
		#region Fields
		/// <summary>
		/// Render, DrawError and DrawOverlayText use this without a null check, so it has to be set
		/// through PaintGraphics first.
		/// </summary>
		private ChartRendererBase paintGraphics;
		private ElementWrapper bounds;
		#endregion

		#region Constructors
		/// <summary>
        /// Initializes a new instance of the <see cref="DataSeries2"/> class.
		/// </summary>
        internal DataSeries2 ()
        {
            // The wrapper receives this instance when it is built, and Bounds returns this same
            // object every time.
            this.bounds = new ElementWrapper(this);
        }
		#endregion

		#region Properties
        internal ElementWrapper Bounds
		{
            get
            {
                return this.bounds;
            }
        }

        internal ChartRendererBase PaintGraphics
		{
			get
			{
				return this.paintGraphics;
			}
			set
			{
				this.paintGraphics = value;
			}
		}

        /// <summary>
        /// Defaults to true, so the overlay text is drawn only after a caller sets this to false.
        /// </summary>
        internal bool SuppressOverlayText { get; set; } = true;
		#endregion
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the chart and its components
		/// </summary>
        internal void Render(RectangleF rect)
		{
            this.Render(rect, DrawParts.All);
        }

		/// <summary>
		/// Renders the chart on the current drawing surface.
		/// </summary>
		/// <param name="rect">The bounds to draw on.</param>
		/// <param name="parts">The parts of the chart to draw.</param>
        internal void Render(RectangleF rect, DrawParts parts)
		{
            // A value with none of the All bits set draws nothing and returns before SetPoints or
            // the state scope touch the renderer.
            if ((parts & DrawParts.All) == 0)
            {
                return;
            }

			// Backup state.
            using (new ChartRendererBase.StateScope(this.paintGraphics))
			{
				// Obtain the graphics surface.
                bool noTransform = this.paintGraphics.SetPoints(new OrientationKind(0, rect.Height, 0), OrientationKind.UnitX, -OrientationKind.UnitY);

                // The three bounds calls run in this fixed order. The overlay text is added after
                // them, so its items follow the chart's.
                if ((parts & DrawParts.Chart) != 0)
				{
                    this.bounds.Draw(this.paintGraphics);
                    this.bounds.__n3114c4ff5dc468eb97abec67( this.paintGraphics, rect);
                    this.bounds.Paint(this.paintGraphics);
                    
                    if (!this.SuppressOverlayText)
                    {
                        this.DrawOverlayText(this.paintGraphics, rect);
                    }
                }

                // Highlights. Tooltips.
                if ((parts & DrawParts.Tooltips) != 0)
                    this.DrawTooltips( this.bounds, this.paintGraphics );
            }
        }
		#endregion

		#region Error Handling
		/// <summary>
		/// Draws a red rectangle around the client bounds
		/// of the control with the error text in red color.
		/// </summary>
        internal void DrawError(Exception exception, RectangleF rect)
		{
            // Unlike Render, this opens no StateScope, so the SetPoints setup stays on the
            // renderer after the method returns.
            bool noTransform = this.paintGraphics.SetPoints(new OrientationKind(0, rect.Height, 0), OrientationKind.UnitX, -OrientationKind.UnitY);

			// Figure out the bounds.
			Line line = new Line(Color.Red, 2);
			Backdrop backdrop = new Backdrop(Color.White);
            Shape2 style1 = new Shape2();
            style1.Font = new Font(FontFamily.GenericMonospace, 10);
            style1.MaxWidth = (int)rect.Width;
            Shape2 style2 = new Shape2();
            style2.Font = new Font(FontFamily.GenericMonospace, 8);
            style2.MaxWidth = (int)rect.Width;
            Shape2 style3 = new Shape2();
            style3.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            style3.MaxWidth = (int)rect.Width;

            // The border rectangle uses the rectangle after it shrinks by one in each direction,
            // while the styles' MaxWidth was taken from the width before the shrink.
            rect.Width--;
            rect.Height--;
            // Labels stack downward: each Y is the previous Y plus the measured height of the
            // label above, with 20 extra after the message. For example, a title height of 18 and
            // a message height of 14 put the stack trace heading at Y + 52. Exceptions are caught
            // and dropped, and because AddItems comes last, a failure before it adds nothing.
            try
			{
                PointF point = rect.Location;
                TextLabel mainPart = new TextLabel(style3, point, StringTable.GetString( 50114 ));
                point.Y += this.paintGraphics.MeasureItem(mainPart).Bounds.Height;
                TextLabel exceptionPart = new TextLabel(style1, point, exception.Message);
                point.Y += this.paintGraphics.MeasureItem(exceptionPart).Bounds.Height + 20;
                TextLabel stackTracePart = new TextLabel(style3, point, StringTable.GetString( 50152 ));
                point.Y += this.paintGraphics.MeasureItem(stackTracePart).Bounds.Height;
                TextLabel stackTrace = new TextLabel(style2, point, exception.StackTrace);

				this.paintGraphics.AddItems(new ChartItem[] {new RectanglePolygon(line, backdrop, rect), mainPart, exceptionPart, stackTracePart, stackTrace});
			} 
            catch
			{
			}
		}
		#endregion

		#region Tooltip Looking
		/// <summary>
		/// Draws the tooltip labels of the element and reports whether any was drawn.
		/// </summary>
        private bool DrawTooltips(ChartElement element, ChartRendererBase renderer)
		{
            // A null data source ends this branch of the walk with false.
            if (element.DataSource == null)
                return false;
        	
            // Scan over the tooltips.
			foreach (StyledElement component in element.DataSource.Items)
			{
				// Plot areas draw their series labels directly, other ChartElement items are
				// searched recursively, and items of any other type are skipped. The first
				// DrawLabel that returns true stops the whole walk, because each level passes true
				// straight up. Render ignores the result.
				PlotArea2 tooltips = component as PlotArea2;
				if (tooltips != null)
				{
                    foreach (ChartLayer item in tooltips.Series)
					{
						if (item.DrawLabel(renderer))
                            return true;
					}
				}
				else
				{
					ChartElement area = component as ChartElement;
					if (area != null)
					{
						if (DrawTooltips(area, renderer))
                            return true;
					}
				}
			}
            return false;
        }
		#endregion
		#endregion
		#endregion

        /// <summary>
        /// Draws the text centred in the rectangle as four black copies offset by one unit, then
        /// one white copy on top. Starting from the centre (cx, cy), the copies land at (cx−1, cy),
        /// (cx+1, cy), (cx, cy−1) and (cx, cy+1), and the white one lands back at (cx, cy).
        /// </summary>
        private void DrawOverlayText(ChartRendererBase renderer, RectangleF rect)
        {
            renderer.SetPoints(new OrientationKind(0, rect.Height, 0), OrientationKind.UnitX, -OrientationKind.UnitY);

            string TestExceptionString = StringTable.GetString( 50171 );

            Shape2 testExceptionStringStyle = new Shape2();
            testExceptionStringStyle.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
            testExceptionStringStyle.Color = Color.Black;
            testExceptionStringStyle.Anchor = TextAnchor.Center;
            testExceptionStringStyle.Alignment = TextAlign.Center;
            testExceptionStringStyle.MaxWidth = (int)rect.Width;
            testExceptionStringStyle.MaxHeight = (int)rect.Height;
            // Exceptions raised while the labels are built or added are caught and dropped, so
            // they don't reach Render.
            try
            {
                ArrayList output = new ArrayList();
                PointF currentPosition = new PointF(
                    rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

                // Enumerate through the increasing list
                // and draw parts with testExceptionStringStyle.Color
                // and use antialias (cheat) technique.

                // Stack 4 offset texts
                currentPosition.X -= 1;
                output.Add(new TextLabel(testExceptionStringStyle, currentPosition, TestExceptionString));
                currentPosition.X += 2;
                output.Add(new TextLabel(testExceptionStringStyle, currentPosition, TestExceptionString));
                currentPosition.X -= 1; currentPosition.Y -= 1;
                output.Add(new TextLabel(testExceptionStringStyle, currentPosition, TestExceptionString));
                currentPosition.Y += 2;
                output.Add(new TextLabel(testExceptionStringStyle, currentPosition, TestExceptionString));
                // Text anti-aliasing is applied before the black copies are added and is reset to
                // None only after the white copy, so both passes share it.
                renderer.ApplyAntiAlias(AntiAliasMode.Text);
                renderer.AddItems(output);

                // Draw the centred text in white on top.
                currentPosition.Y -= 1;
                testExceptionStringStyle.Color = Color.White;
                renderer.AddItem(new TextLabel(testExceptionStringStyle, currentPosition, TestExceptionString));
                renderer.ResetAntiAlias(AntiAliasMode.None);

            }
            catch
            {
            }

            return;
        }
    }
}
