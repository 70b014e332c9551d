/*
 * Draws a flat chart marker centred on a position, choosing the geometry from the marker type.
 * Square, triangles, pyramid and diamond are built as point arrays, then filled and outlined.
 * Cross and plus are two lines drawn only with an outline. Circle and point are drawn as full
 * sectors. Size is the side of the bounding square.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using Shape = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class MarkerShape : Shape
	{
		/// <summary>
		/// Triangle centring factor: 0.5/sqrt(3), about 0.2887 of the size.
		/// </summary>
		static readonly float CTRIANGLE_CENTER = 0.5f / (float)Math.Sqrt(3);

		private float markerSize = 0;
		
		PointF markerPosition = new PointF(0, 0);
        private Backdrop fillStyle;
        private Line lineStyle;
        private Marker.MarkerType markerType;

		public MarkerShape(Marker.MarkerType type, PointF position, float size) {
			markerPosition = position;
			markerType = type;
			markerSize = size;
		}

		public PointF Position
		{
			get { return markerPosition; }
			set { markerPosition = value; }
		}

		public float Size
		{
			get { return markerSize; }
			set { markerSize = value; }
		}
        public Marker.MarkerType Type {
            get { return markerType; }
            set { markerType = value; }
		}

		public Backdrop FillStyle {
			get { return fillStyle; }
			set { fillStyle = value; }
		}
		
		public Line LineStyle {
			get { return lineStyle; }
			set { lineStyle = value; }
		}

		/// <summary>
		/// Nothing is drawn for zero size, type None, or when neither fill nor outline is set.
		/// </summary>
		protected override void DrawInternal(DrawingDevice d)
		{
            if (Size == 0 || markerType == Marker.MarkerType.None || (fillStyle == null && lineStyle == null))
                return;
            
			PointF[] ptMarker = null;

			float s = Size / 2f;
			// s is half the size, and cs is the triangle's vertical centring offset scaled by
			// 0.88. For example, Size 10 gives s = 5 and cs ≈ 10 × 0.2887 × 0.88 ≈ 2.54.
			float cs = Size * CTRIANGLE_CENTER * 0.88f;

			PointF[] ptClip = new PointF[] {
				new PointF(Position.X - s, Position.Y - s),
				new PointF(Position.X + s, Position.Y - s),
				new PointF(Position.X + s, Position.Y + s),
				new PointF(Position.X - s, Position.Y + s)};
			// The fill is fitted to the marker's bounding square before any shape uses it.
			if (fillStyle != null)
				fillStyle.FitToRectangle(ptClip);
			// cs is negated unless the fill reports an inverted Y axis, so triangles point the
			// same way in either orientation. For example, with Size 10 and no inversion, the
			// triangle's apex is at Y − 5.08 and its base at Y + 2.54.
			if (fillStyle == null || !fillStyle.IsInvertedY)
				cs = -cs;
			switch (Type) {
				case Marker.MarkerType.Square:
					// Square reuses the bounding corners directly.
					ptMarker = ptClip;
					break;
				case Marker.MarkerType.InvTriangle:
					ptMarker = new PointF[3];
					ptMarker[0] = new PointF(Position.X, Position.Y - 2 * cs);
					ptMarker[1] = new PointF(Position.X + s, Position.Y + cs);
					ptMarker[2] = new PointF(Position.X - s, Position.Y + cs);
					break;
				case Marker.MarkerType.Triangle:
				case Marker.MarkerType.Pyramid:	// not 3d pyramid
					ptMarker = new PointF[3];
					ptMarker[0] = new PointF(Position.X, Position.Y + 2 * cs);
					ptMarker[1] = new PointF(Position.X + s, Position.Y - cs);
					ptMarker[2] = new PointF(Position.X - s, Position.Y - cs);
					break;
				case Marker.MarkerType.Diamond:
					ptMarker = new PointF[4];
					ptMarker[0] = new PointF(Position.X, Position.Y - s);
					ptMarker[1] = new PointF(Position.X + s, Position.Y);
					ptMarker[2] = new PointF(Position.X, Position.Y + s);
					ptMarker[3] = new PointF(Position.X - s, Position.Y);
					break;
				case Marker.MarkerType.Cross:
                    // Cross and plus have no fill, so they draw only when an outline is set, and
                    // they leave ptMarker null.
                    if(lineStyle!=null)
                    {
                        PointF[] ptLine1 = new PointF[2];
                        ptLine1[0] = new PointF(Position.X - s, Position.Y - s);
                        ptLine1[1] = new PointF(Position.X + s, Position.Y + s);
                        PointF[] ptLine2 = new PointF[2];
                        ptLine2[0] = new PointF(Position.X - s, Position.Y + s);
                        ptLine2[1] = new PointF(Position.X + s, Position.Y - s);
                        d.DrawPolyline(lineStyle, ptLine1, false);
                        d.DrawPolyline(lineStyle, ptLine2, false);
                    }
					break;
				case Marker.MarkerType.Plus:
                    if (lineStyle != null)
                    {
                        PointF[] ptLine1 = new PointF[2];
                        ptLine1[0] = new PointF(Position.X - s, Position.Y);
                        ptLine1[1] = new PointF(Position.X + s, Position.Y);
                        PointF[] ptLine2 = new PointF[2];
                        ptLine2[0] = new PointF(Position.X, Position.Y + s);
                        ptLine2[1] = new PointF(Position.X, Position.Y - s);
                        d.DrawPolyline(lineStyle, ptLine1, false);
                        d.DrawPolyline(lineStyle, ptLine2, false);
                    }
					break;
				case Marker.MarkerType.Circle:
					// The circle uses half the size as its radius on both axes, with a full 2π
					// sweep.
					d.DrawSector(lineStyle, fillStyle, Position, 0, 0, s, s, 0, (float)(Math.PI * 2), false);
					break;
				case Marker.MarkerType.Point:
					// Point is a solid dot filled with the outline colour and drawn without an
					// outline. It is skipped when there is no LineStyle.
					if (LineStyle != null)
						d.DrawSector(null, new Backdrop(LineStyle.Color), Position, 0, 0, s, s, 0, (float)(Math.PI * 2), true );
					break;
			}
			// The fill is drawn before the outline, so the outline stays on top.
			if (ptMarker != null) {
				if (fillStyle != null)
					d.DrawPolygon(fillStyle, ptMarker);

				if (lineStyle != null)
					d.DrawPolyline(lineStyle, ptMarker, true);
			}
		}
	}
}
