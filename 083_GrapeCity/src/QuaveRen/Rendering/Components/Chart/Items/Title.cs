/*
 * Draws one text string, such as a chart title, inside the region's bounds. During layout,
 * calcInternalSize measures the text and stores its size in rcText. Draw later uses that size to
 * shift the centered anchor toward the requested Alignment. When a measurements context is given,
 * Draw also records the padded text area as a chart title part. IsVertical only changes which
 * direction the region stretches in.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Summary description for Title.
	/// </summary>
	internal class Title : Region
	{
		private Text text;
		RectangleF rcText = RectangleF.Empty;
		private bool isVertical;
		private Alignment textAlignment;

		public Title()
		{
			text = new Text(new TextStyle(), this.BoundRect.Location, string.Empty);
		}

		public bool IsVertical
		{
			get { return isVertical; }
			set { isVertical = value; }
		}

		public string Text
		{
			get { return text.TextValue; }
			set { text.TextValue = value; }
		}

		public Alignment Alignment
		{
			get { return textAlignment; }
			set { textAlignment = value; }
		}

		static bool isOneOf(Alignment align, Alignment value1, Alignment value2, Alignment value3)
		{
			return align == value1 || align == value2 || align == value3;
		}

		RectangleF _realBound;

		public override void SetBoundRect(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.MeasuringDevice device, RectangleF rc)
		{
			base.SetBoundRect(device, rc);
			var info = device.MeasureText(text);
			_realBound = BoundRect;
			_realBound.Intersect(info.Bounds);
		}

		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
		{
			base.Draw(device, measurementsContext);
			if(!string.IsNullOrEmpty(this.Text))
			{
				RectangleF rc = this.BoundRect;
				PointF ptAnchor = new PointF((float)System.Math.Floor(rc.Left + rc.Width / 2.0f), (float)System.Math.Floor(rc.Top + rc.Height / 2.0f));

				// The anchor starts at the region's center, and each offset is half the free
				// space. Example: width 200 and text width 80 give xOffset 60, so Left alignment
				// puts the text center at left + 40 and its left edge on the region's left edge.
				// rcText comes from the last calcInternalSize call.
				float xOffset = (float)System.Math.Ceiling((rc.Width / 2.0f - this.rcText.Width / 2.0f));
				float yOffset = (float)System.Math.Ceiling((rc.Height / 2.0f - rcText.Height / 2.0f));

				if (isOneOf(this.Alignment, Alignment.Left, Alignment.BottomLeft, Alignment.TopLeft))
					ptAnchor.X -= xOffset;
				else if (isOneOf(this.Alignment, Alignment.Right, Alignment.TopRight, Alignment.BottomRight))
					ptAnchor.X += xOffset;

				if (isOneOf(this.Alignment, Alignment.Top, Alignment.TopLeft, Alignment.TopRight))
					ptAnchor.Y -= yOffset;
				else if (isOneOf(this.Alignment, Alignment.Bottom, Alignment.BottomLeft, Alignment.BottomRight))
					ptAnchor.Y += yOffset;

				this.text.AnchorPoint = ptAnchor;
				this.text.Style.ExternalBounds = this.BoundRect.Size;
				this.text.Style.Alignment = StringAlignment.Center;
				this.text.Style.LineAlignment = StringAlignment.Center;

				device.Draw(this.text);

				if (measurementsContext == null) return;

				var measure = device.MeasureTextEx(text.TextValue, ptAnchor, text.Style);
				var points = measure.TextBounds;
				// Corners 0 and 2 are taken as opposite corners of the text bounds; ConvertToLTRB
				// orders them so tl is top-left and br is bottom-right.
				var tl = points[0];
				var br = points[2];
				Tools.Utils.ConvertToLTRB(ref tl, ref br);

				// The area is grown by 20 units on every side, then divided by the context's
				// twips-per-pixel factors before it is recorded.
				var rcTextBounds = RectangleF.FromLTRB(tl.X - 20, tl.Y - 20, br.X + 20, br.Y + 20);
				var twipsPerPixelX = measurementsContext.TwipsPerPixelX;
				var twipsPerPixelY = measurementsContext.TwipsPerPixelY;
				rcTextBounds = new RectangleF(rcTextBounds.X / twipsPerPixelX, rcTextBounds.Y / twipsPerPixelY, rcTextBounds.Width / twipsPerPixelX, rcTextBounds.Height / twipsPerPixelY);
				measurementsContext.AddMeasure(new ReportsCore.Rendering.Components.Chart.Graphics.ChartPartArea(ChartParts.ChartTitle, rcTextBounds, 0));
			}
		}

		protected override SizeF calcInternalSize(MeasuringDevice device)
		{
			if(!string.IsNullOrEmpty(this.Text))
			{
				text.Style = this.Font;
				text.Style.Anchor = TextAnchor.Center;
				text.Style.ExternalBounds = new SizeF(device.OutputRegion.Width, device.OutputRegion.Height);

				this.rcText = device.MeasureText(text).Bounds;

			}
			// When Text is empty, rcText is not measured again, so the size comes from its
			// previous value, which starts as Empty. Sizes round up: 80.3 by 14.2 becomes 81 by
			// 15.
			return new SizeF((float)Math.Ceiling(rcText.Size.Width), (float)Math.Ceiling(rcText.Size.Height));
		}

		/// <summary>
		/// Determines, how the element will be evalued, with available space
		/// </summary>
		public override float VerticalElasticity
		{
			get
			{
				// A vertical title takes spare height but not width; a horizontal title does the
				// reverse.
				if (this.IsVertical)
					return 1;
				else
					return 0;
			}
		}

		public override float HorizontalElasticity
		{
			get
			{
				if (this.IsVertical)
					return 0;
				else
					return 1;
			}
		}
	}
}
