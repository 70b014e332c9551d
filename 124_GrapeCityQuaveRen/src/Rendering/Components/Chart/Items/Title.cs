/*
 * Lays out and draws a chart title as a single text shape inside its region. calcInternalSize
 * measures the text with the region's font and caches its bounds in rcText. Draw later uses that
 * cached size to move the text anchor toward the edge named by Alignment, then draws the text
 * centred on that point. When a measurements context is given, Draw also records the text's padded
 * hit area, converted from twips to pixels, as the chart-title part. The elasticity values let a
 * vertical title stretch only vertically and a horizontal one only horizontally.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
	internal class Title : Region
	{
		public Title()
		{
            text = new Text(new TextStyle(), BoundRect.Location, string.Empty);
		}

		public bool		IsVertical
		{
			get { return isVertical; }
			set { isVertical = value; }
		}

		public string	Text
		{
			get { return text.TextValue; }
			set { text.TextValue = value; }
		}

		public Alignment Alignment
		{
			get { return textAlignment; }
			set { textAlignment = value; }
		}

        private static bool isOneOf( Alignment align, Alignment value1, Alignment value2, Alignment value3 )
        {
			return align == value1 || align == value2 || align == value3;
		}

        public override void SetBoundRect(MeasuringDevice device, RectangleF rc)
        {
            base.SetBoundRect(device, rc);
            // measure text based on all bounds to avoid clipping of vertical text
            MeasureTextInfo info = device.MeasureText(text);
            _realBound = BoundRect;
            _realBound.Intersect(info.Bounds);
        }

        public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
		{
			base.Draw (device, measurementsContext);

			if (string.IsNullOrEmpty(this.Text))
				return;

			RectangleF rc = BoundRect;
			// Starts at the rectangle's centre, floored to whole units; for example, a box at 0,0
			// that is 101 by 40 gives 50,20.
			PointF pt = new PointF((float)Math.Floor(rc.Left+rc.Width/2), (float)Math.Floor(rc.Top+rc.Height/2));
			// Distance the centre moves to put the text flush with an edge: a 200-wide box with
			// 80-wide text gives 60. If rcText was never measured it is empty, and the margin is
			// half the box.
			float margX = (float)Math.Ceiling(rc.Width/2 - rcText.Width/2);
			float margY = (float)Math.Ceiling(rc.Height/2 - rcText.Height/2);
            // Left-side alignments move the anchor left and right-side ones move it right, and any
            // other value leaves X unchanged. The vertical step below works the same way with top
            // and bottom.
            if( isOneOf( Alignment, Alignment.Left, Alignment.BottomLeft, Alignment.TopLeft ) )
                pt.X -= margX;
            else if( isOneOf( Alignment, Alignment.Right, Alignment.TopRight, Alignment.BottomRight ) )
                pt.X += margX;
            if( isOneOf( Alignment, Alignment.Top, Alignment.TopLeft, Alignment.TopRight ) )
                pt.Y -= margY;
            else if( isOneOf( Alignment, Alignment.Bottom, Alignment.BottomLeft, Alignment.BottomRight ) )
                pt.Y += margY;

            text.AnchorPoint = pt;
			text.Style.ExternalBounds = BoundRect.Size;
			text.Style.Alignment = GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Center;
			text.Style.LineAlignment = GrapeCity.QuaveRen.Drawing.StringLineAlignmentEx.Center;
			device.Draw (text);

            // Without a measurements context only drawing happens, and no hit area is recorded.
            if (measurementsContext == null)
                return;

            MeasureTextInfoEx trInfo = device.MeasureTextEx(text.TextValue, pt, text.Style);
            PointF[] tr = trInfo.TextBounds;
            
            // Corners 0 and 2 of the text bounds are treated as opposite corners and normalised to
            // left-top and right-bottom, then padded by 20 twips on each side.
            PointF LT = tr[0];
            PointF BR = tr[2];
            DrawingUtils.ConvertToLTRB(ref LT, ref BR);
            RectangleF rcPart = RectangleF.FromLTRB(LT.X - 20, LT.Y - 20, BR.X + 20, BR.Y + 20);

            //transform back to pixels
            float twipsPerPixelX = measurementsContext.TwipsPerPixelX;
            float twipsPerPixelY = measurementsContext.TwipsPerPixelY;
            // For example, at 15 twips per pixel a width of 300 twips becomes 20 pixels.
            rcPart = new RectangleF(rcPart.X / twipsPerPixelX, rcPart.Y/twipsPerPixelY, rcPart.Width/twipsPerPixelX, rcPart.Height/twipsPerPixelY);
            measurementsContext.AddMeasure(new ChartPartArea(ChartParts.ChartTitle, rcPart, 0));
		}

        protected override SizeF calcInternalSize(MeasuringDevice device)
		{
            if (!string.IsNullOrEmpty(this.Text))
            {
                // The region's font and a centred anchor are applied before measuring, so rcText
                // matches what Draw renders.
                text.Style = Font;
                text.Style.Anchor = TextAnchor.Center;
                rcText = device.MeasureText(text).Bounds;
            }

            // Rounded up to whole units. If Text is empty, rcText keeps its earlier value, which
            // is Empty at first.
            return new SizeF((float)Math.Ceiling(rcText.Size.Width), (float)Math.Ceiling(rcText.Size.Height));
        }
        
        public override float	VerticalElasticity
		{
			get { return IsVertical? 1 : 0; } 
		}

		public override float	HorizontalElasticity
		{
			get { return IsVertical? 0 : 1; }
		}

		private bool			isVertical;
		private Alignment		textAlignment;

		private RectangleF		rcText = RectangleF.Empty;
        private Text			text;
        private RectangleF _realBound;
	}
}
