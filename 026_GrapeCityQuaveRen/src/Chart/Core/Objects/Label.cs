/*
 * Lays out and draws a text label beside a chart point. Draw builds the text through CreateText
 * and adds the optional border line and backdrop. CreateText maps Placement through GetAnchor to
 * an anchor and unit directions, then moves the anchor away from the point. If ExternalBounds is
 * set, it pulls the anchor back inside them. GetRenderedBounds repeats this layout for a point's
 * marker label and measures the result in device coordinates.
 */
#region Using directives
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Graphics.Style;
using LayoutManager;
using MessageRes = GrapeCity.QuaveRen.SectionDesigner.Properties.Resources;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// A presentation class for chart labels
	/// </summary>
	internal class Label : ControlDrawCallback
	{
		private ChartFont _font = new ChartFont();
		private string _format = string.Empty;



		private GrapeCity.QuaveRen.Chart.Graphics.Line _borderLine;
		/// <summary>Gets and sets label border</summary>
		public GrapeCity.QuaveRen.Chart.Graphics.Line BorderLine
		{
			get{return _borderLine;}
			set{_borderLine = value;}
		}

		private Backdrop _backdrop;
		/// <summary>Gets and sets label backdrop</summary>
		public Backdrop Backdrop
		{
			get
			{
				return _backdrop;
			}
			set
			{
				_backdrop = value;
			}
		}

		private Alignment _placement;
		/// <summary>Gets and sets alignment related to point</summary>
		public Alignment Placement
		{
			get
			{
				return _placement;
			}
			set
			{
				_placement = value;
			}
		}

		/// <summary>Set label font</summary>
		public ChartFont Font
		{
			get
			{
				return _font;
			}
			set
			{
				_font = value;
			}
		}

		/// <summary>Set label format</summary>
		public string Format
		{
			get
			{
				return _format;
			}
			set
			{
				_format = value;
			}
		}


		private RectangleF _externalBounds = RectangleF.Empty;
		/// <summary>If empty, not used, position and size label inside bounds</summary>
		public RectangleF ExternalBounds
		{
			get
			{
				return _externalBounds;
			}
			set
			{
				_externalBounds = value;
			}
		}


		/// <summary>Draws label</summary>
		public void Draw(Device device, PointF point, string labelText, float markerSize)
		{
			// Only the antialiasing mode is pushed and popped here; this method does not call
			// OnPreDraw or OnPostDraw.
			device.PushAntiAliasingMode(aaMode);

			// calc size and draw
			// skip if invisible
			if ( !string.IsNullOrEmpty(labelText) && this._font != null)
			{
				// rectangle include margin
				// return anchor, relarive sign, horizontal indent, vertical indent
				RectangleF rectText;
				Text text = CreateText(device, this, point, labelText, markerSize, ExternalBounds, out rectText);

				if (this.BorderLine!=null)
					text.BoundLineStyle = this.BorderLine;

				if (this.Backdrop!=null)
				{					
					// Sizes the backdrop fill to the measured text rectangle before it is attached
					// as the text's bound fill.
					this.Backdrop.GraphicsBackdrop.FitToRectangle(rectText);
					text.BoundFillStyle = this.Backdrop.GraphicsBackdrop;
				}

				device.Draw(text);
			}

			device.PopAntiAliasingMode( aaMode );
		}

		private static Text CreateText(Device device, Label label, PointF point, string labelText, float markerSize, RectangleF externalBounds, out RectangleF rectText  )
		{
			// get text parameters
			TextStyle ts = label._font.ToGraphicsTextStyle();
			int hor_ind;
			int vert_ind;
			TextAnchor anchor;
			GetAnchor( label.Placement, out anchor, out hor_ind, out vert_ind );		

			// In a left-hand world the indent signs and the measured width and height are swapped,
			// so offsets follow the device's exchanged axes.
			bool isLeftHandWorld = device.IsLeftHandWorld;
			if (isLeftHandWorld)
			{
				int tmp = hor_ind;
				hor_ind = vert_ind;
				vert_ind = tmp;
			}

			ts.Anchor = anchor;
			// calc text size and draw
			Text text = new Text( ts, point, labelText );
			rectText = device.MeasureText(text).Bounds;
			SizeF size = new SizeF( isLeftHandWorld ? rectText.Height : rectText.Width, isLeftHandWorld ? rectText.Width : rectText.Height);

			// indent from the point
			float hIndent = (float)Math.Max(markerSize * 0.6, rectText.Height * 0.3);

			// The indent is the larger of 0.6 × marker size and 0.3 × text height. For example,
			// marker 10 and text height 12 give 6, so TopRight moves the anchor by (+6, +6).
			PointF alignedPoint = new PointF( 
				point.X + hIndent * hor_ind, 
				point.Y + hIndent * vert_ind);

			// If the label's far edge crosses a bound, the anchor moves so that edge lies on the
			// bound. For example, Right 100, X 95, width 20 and hor_ind +1 give 115 > 100, so X
			// becomes 80. With a zero sign, the anchor itself is checked.
			if( !externalBounds.IsEmpty )
			{
				if( externalBounds.Right < alignedPoint.X + size.Width * hor_ind)
					alignedPoint.X = externalBounds.Right - size.Width * hor_ind;
				else if( externalBounds.Left > alignedPoint.X + size.Width * hor_ind)
					alignedPoint.X = externalBounds.Left - size.Width * hor_ind;

				if( externalBounds.Bottom < alignedPoint.Y + size.Height * vert_ind)
					alignedPoint.Y = externalBounds.Bottom - size.Height * vert_ind;
				else if( externalBounds.Top > alignedPoint.Y + size.Height * vert_ind)
					alignedPoint.Y = externalBounds.Top - size.Height * vert_ind;
			}
			text.AnchorPoint = alignedPoint;
			// return new label bounds
			return text;
		}

		internal static RectangleF GetRenderedBounds( Graphics.Devices.Device2d device, int pointNo, PointF position, SeriesView seriesView, RectangleF externalBounds)
		{
			// A point's own marker overrides the series marker. Its label format then drives
			// GetLabelText on the owning layer.
			Marker marker = seriesView.Point[pointNo].Marker ?? seriesView.Marker;                    
			Label label = marker.Label;
			// load the text to render
			string labelText = seriesView.Layer.GetLabelText( seriesView, pointNo, label.Format );
			RectangleF rectText;
			Text text = CreateText(device, label, position, labelText, marker.Size, externalBounds, out rectText );			
			// The anchor is moved to device coordinates, and the canvas measures the text there,
			// so the bounds come back in device units.
			PointF[] devicePoints = device.TransformPoints( new PointF[]{text.AnchorPoint} );
			
			return device.Canvas.MeasureText(
				labelText, devicePoints[0], text.Style ).Bounds;
		}

		// convert Label alignment property
		// to anchor and indents value
		private static void GetAnchor(Alignment align, out TextAnchor anchor, out int dx, out int dy)
		{
			// The anchor is the text side that faces the point, so the text extends away from it.
			// dx and dy give the direction of the indent. Auto anchors like Top but leaves both
			// indents at zero. Unlisted values throw.
			dx = dy = 0;
			switch( align )
			{
				case Alignment.Top:
					anchor = TextAnchor.BottomMiddle;
					dy = +1;
					break;
				case Alignment.TopRight:
					anchor = TextAnchor.BottomLeft;
					dx = +1;
					dy = +1;
					break;
				case Alignment.TopLeft:
					anchor = TextAnchor.BottomRight;
					dx = -1;
					dy = +1;
					break;
				case Alignment.Center:
					anchor = TextAnchor.Center;
					break;
				case Alignment.Right:
					anchor = TextAnchor.MiddleLeft;
					dx = +1;
					break;
				case Alignment.Left:
					anchor = TextAnchor.MiddleRight;
					dx = -1;
					break;
				case Alignment.Bottom:
					anchor = TextAnchor.TopMiddle;
					dy = -1;
					break;
				case Alignment.BottomRight:
					anchor = TextAnchor.TopLeft;
					dx = +1;
					dy = -1;
					break;
				case Alignment.BottomLeft:
					anchor = TextAnchor.TopRight;
					dx = -1;
					dy = -1;
					break;
				case Alignment.Auto:
					anchor = TextAnchor.BottomMiddle;
					break;
				default:
					throw new InvalidOperationException( @"invalid LabelPlacement value" );
			}
		}
	}
}
