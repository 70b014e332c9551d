namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	// Summary:
	//     Represents a shape that is an area of an angle to be added to another shape in
	//     drawing.
	internal class AngleStem : Stem
	{
		// Constructor
		// Initializes a new instance of the AngleStem class.
		public AngleStem()
		{
			// The stem base starts 16 pixels in from the nearer side corner and is at most 12
			// pixels wide.
			this.ConnectedIndent = 16;
			this.ConnectedExtent = 12;
		}

		// Methods
		//
		// Executes the actual logic for adding the connected stem.
		//
		// <param name="mainShape"> The graphics path of the main shape.</param>
		// <returns> A graphics path of the shape with the connected stem. </returns>
		public override GraphicsPath AddStem(GraphicsPath mainShape)
		{
			// The caller's path is cloned and left unchanged; the caller owns and must dispose the
			// returned path.
			GraphicsPath graphicsPath = (GraphicsPath)mainShape.Clone();

			Point connectPoint1; Point connectPoint2;

			CalcConnectPoint(out connectPoint1, out connectPoint2);

			using (GraphicsPath stemGrappath = CreateStemShapePath(connectPoint1, connectPoint2))
			{
				graphicsPath.AddPath(stemGrappath, true);
			}

			graphicsPath.CloseAllFigures();

			// Merges the stem into the outline; if it fails, the path still holds both figures.
			GdiplusHelper.OutlineGraphicsPath(graphicsPath);
			return graphicsPath;
		}

		//
		// Executes the actual logic for adding the connected stem.
		//
		// <param name="mainShapeRegion"> The region of the main shape. </param>
		// <returns> </returns>
		public override Region AddStem(Region mainShapeRegion)
		{
			// Returns a new region; the input region stays unchanged.
			Region tempRegion = mainShapeRegion.Clone();
			Point connectPoint1; Point connectPoint2;

			CalcConnectPoint(out connectPoint1, out connectPoint2);

			using (GraphicsPath stemGrappath = CreateStemShapePath(connectPoint1, connectPoint2))
			{
				tempRegion.Union(stemGrappath);
			}
			return tempRegion;
		}

		//
		// Calculate the two stem points outing the stem.
		//
		// <param name="connectPoint1"> A stem point of one point. </param>
		// <param name="connectPoint2"> A stem point of the other point. </param>
		protected virtual void CalcConnectPoint(out Point connectPoint1, out Point connectPoint2)
		{
			Rectangle bounds = this.MainShapeBounds;
			Point hotSpot = this.EndSpot;
			// Both connect points sit halfway down the main shape so the stem runs from the
			// shape's inside out to the hot spot.
			int halfHeight = bounds.Height / 2;
			// The side toward the hot spot picks the corner; a hot spot above the shape uses the
			// top corners.
			if (hotSpot.Y < bounds.Top)
			{
				if (hotSpot.X <= bounds.Left + bounds.Width / 2)
				{
					connectPoint1 = bounds.Location;
					connectPoint1.Offset(ConnectedIndent, halfHeight);

					connectPoint2 = connectPoint1;
					// Width scales with the distance to the hot spot. Example: height 20, top 0,
					// hot spot y -10, extent 12 gives 12*20/10 = 24.
					connectPoint2.Offset(this.ConnectedExtent * (connectPoint1.Y - hotSpot.Y) / (bounds.Top - hotSpot.Y), 0);
				}
				else
				{
					connectPoint1 = new Point(bounds.Right, bounds.Top);
					connectPoint1.Offset(-ConnectedIndent, halfHeight);

					connectPoint2 = connectPoint1;
					connectPoint2.Offset(-this.ConnectedExtent * (connectPoint1.Y - hotSpot.Y) / (bounds.Top - hotSpot.Y), 0);
				}
			}
			else if (hotSpot.Y > bounds.Bottom)
			{
				// Unlike the top branch, a hot spot exactly at the horizontal centre uses the
				// right corner.
				if (hotSpot.X < bounds.Left + bounds.Width / 2)
				{
					connectPoint1 = new Point(bounds.Left, bounds.Bottom);
					connectPoint1.Offset(ConnectedIndent, -halfHeight);

					connectPoint2 = connectPoint1;
					connectPoint2.Offset(this.ConnectedExtent * (hotSpot.Y - connectPoint1.Y) / (hotSpot.Y - bounds.Bottom), 0);
				}
				else
				{
					connectPoint1 = new Point(bounds.Right, bounds.Bottom);
					connectPoint1.Offset(-ConnectedIndent, -halfHeight);

					connectPoint2 = connectPoint1;
					connectPoint2.Offset(-this.ConnectedExtent * (hotSpot.Y - connectPoint1.Y) / (hotSpot.Y - bounds.Bottom), 0);
				}
			}
			else
			{
				// A hot spot level with the shape (from Top up to Bottom) is rejected; this
				// also keeps the divisors above non-zero.
				throw new ArgumentException("hotSpot can not be in this area", "hotSpot");
			}
		}

		// Create a graphical path from the connect points by add lines.
		// <param name="connectPoint1">
		// A Point object of graph.
		// </param>
		// <param name="connectPoint2">
		// A Point object of graph.
		// </param>
		private GraphicsPath CreateStemShapePath(Point connectPoint1, Point connectPoint2)
		{
			GraphicsPath path = new GraphicsPath();
			// Triangle from the two base points to the hot spot.
			path.AddLines(new Point[] { connectPoint2, connectPoint1, this.EndSpot });
			path.CloseAllFigures();
			return path;
		}
	}
}
