/*
 * Draws renko bricks as 3D boxes. The constructor turns on depth sorting, so the base renderer
 * collects every brick and sorts it before drawing. CreateBrick keeps the base's backdrop choice
 * and fallback colors but wraps each brick in a shape backed by a Box3D that also exposes the
 * brick's center.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents 3D renko chart series view.
	/// </summary>
	internal sealed class Renko3DDataRenderer : ChartRenderer3
	{
		public Renko3DDataRenderer()
		{
			sortByDepth = true;
		}

		/// <summary>
		/// Gets the brick3D.
		/// </summary>
		/// <param name="bounds">The bounds of brick.</param>
		/// <param name="direction">The direction of brick trend.</param>
		/// <param name="style">The series defined style.</param>
		protected override ChartShape CreateBrick(RectangleF bounds, ShapeSeriesBase.Direction direction, RenkoSeriesStyle style)
		{
			Backdrop2 backdrop;
			switch (direction)
			{
				case ShapeSeriesBase.Direction.Downtrend:
					backdrop = style.BoxDownswingBackdrop;
					break;
				default:
					backdrop = style.BoxUpswingBackdrop;
					break;
			}

			if (backdrop == null)
			{
				backdrop = direction != ShapeSeriesBase.Direction.Downtrend ? new Backdrop2(Color.Blue) : new Backdrop2(Color.Coral);
			}

			return new Brick3D(style.Line, backdrop, bounds);
		}

		private class Brick3D : ChartShape, ShapeSeriesBase.IShapeCenter
		{
			private ChartShape box;
			private PointF center;

			public PointF Center
			{
				get
				{
					return center;
				}
			}

			public Brick3D(StrokeStyle lineStyle, Backdrop2 fillStyle, RectangleF bounds)
			{
				Box3D simpleBox = new Box3D(lineStyle, fillStyle, bounds);
				// Depth equals the brick width and the box is offset in z by half of it; for
				// example, a brick 20 units wide gets depth 20 and offset 10.
				simpleBox.Depth = bounds.Width;
				simpleBox.OffsetZ = bounds.Width / 2f;
				box = simpleBox;
				// The middle of the 2D bounds, returned through Center.
				center = new PointF(
					bounds.X + bounds.Width / 2f,
					bounds.Y + bounds.Height / 2f);
			}

			protected override void RenderTo(ProjectedDeviceBase device)
			{
				device.Draw(box);
			}
		}
	}
}
