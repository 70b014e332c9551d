/*
 * Draws Kagi runs as 3D lines with a fill per direction, wrapping each in a shape that reports its
 * bounding-box centre. The constructor passes true to the base, where the plain Kagi passes false.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Renders a Kagi chart with 3D lines.
	/// </summary>
	internal sealed class Kagi3D : Kagi
	{
		public Kagi3D():base(true)
		{
		}

		protected override Shape CreateKagiShape(PointF[] points, Direction direction, SeriesView sv)
		{
			SeriesStyleKagi3D sty = sv.Style as SeriesStyleKagi3D;

			var lineStyle = direction == Direction.Downtrend ? sty.DownswingLine : sty.UpswingLine;
			if(lineStyle == null)
			{
				lineStyle = direction == Direction.Downtrend ? new Line(Color.Blue) : new Line(Color.Coral);
			}
			// Missing backdrops fall back to the same blue and coral as the lines.
			var fillStyle = direction == Direction.Downtrend ? sty.BoxDownswingBackdrop : sty.BoxUpswingBackdrop;
			if(fillStyle == null)
			{
				fillStyle = direction == Direction.Downtrend ? new Backdrop(Color.Blue) : new Backdrop(Color.Coral);
			}
			// Line width is capped by the scaled layer depth: depth 10, scale 2 and a style width
			// of 30 give 20.
			return new KagiLine3D(lineStyle, fillStyle, Math.Min(Layer._zDepth * Layer._zScaleFactor, sty.Width), points);
		}

		private class KagiLine3D : Shape, ICenter
		{
			private Shape shape;
			private PointF center;

			#region Public Implementation: ICenter

			public PointF Center
			{
				get {return this.center;}
			}

			#endregion

			public KagiLine3D(Line lineStyle, Backdrop fillStyle, float width, PointF[] points)
			{
				RectangleF rect = GraphicUtils.GetPolygonBounds(points);
				shape = new global::GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Line3D(lineStyle, fillStyle, width, 0, points);
				// Centre of the points' bounding box: points spanning x 0 to 100 and y 20 to 60
				// give (50, 40).
				center = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
			}

			protected override void DrawInternal(DrawingDevice device)
			{
				device.Draw(shape);
			}
		}
	}
}
