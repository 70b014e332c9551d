using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;
using System;
using System.Numerics;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Provides information about a click event on the graph.
	/// </summary>
	public sealed class GraphMouseEventArgs : EventArgs
	{
		readonly ISharpGraph graph;
		readonly ShapeArea shapeArea;
		readonly Point sourcePoint;
		readonly PointF userPoint;
		readonly bool isLeftMouseButton;
		readonly int pointIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphMouseEventArgs"/>.
		/// </summary>
		/// <param name="graph">Target graph component.</param>
		/// <param name="shapeArea">Target shape area component.</param>
		/// <param name="sourcePoint">Location in chart range.</param>
		/// <param name="isLeftMouseButton">True if left mouse button was clicked.</param>
		/// <param name="pointIndex">Point index.</param>
		public GraphMouseEventArgs(ISharpGraph graph, ShapeArea shapeArea, Point sourcePoint, bool isLeftMouseButton, int pointIndex = -1)
		{
			this.graph = graph;
			this.shapeArea = shapeArea;
			this.sourcePoint = sourcePoint;
			// Computed once here, so later changes to the area's transform do not change
			// UserPoint.
			userPoint = GetTargetPoint(shapeArea, sourcePoint);
			this.isLeftMouseButton = isLeftMouseButton;
			this.pointIndex = pointIndex;
		}

		static PointF GetTargetPoint(ShapeArea shapeArea, PointF point)
		{
			if (shapeArea != null)
			{
				// Reads the inverted transform before the 3D check, so its getter runs even when
				// no 3D area exists.
				_ = shapeArea.InvertedTransform;
				if (shapeArea.DrawParams?.Areas3D != null)
				{
					// Maps the screen location back through the area's inverted transform before
					// the 3D area converts it to chart coordinates.
					Vector2 newPoint = Vector2.Transform(new Vector2(point.X, point.Y), shapeArea.InvertedTransform);
					return shapeArea.DrawParams.Areas3D.ToUserPoint(new PointF(newPoint.X, newPoint.Y));
				}
			}
			// With no shape area or no 3D area the user point stays PointF.Empty, which cannot be
			// told apart from a real click at the origin.
			return PointF.Empty;
		}

		/// <summary>
		/// Gets graph.
		/// </summary>
		public ISharpGraph Graph
		{
			get { return graph; }
		}

		/// <summary>
		/// Gets point index.
		/// </summary>
		public int PointIndex
		{
			get { return pointIndex; }
		}

		/// <summary>
		/// Returns true if left mouse button was clicked.
		/// </summary>
		public bool IsLeftMouseButton
		{
			get { return isLeftMouseButton; }
		}

		/// <summary>
		/// Returns calculated chart point.
		/// </summary>
		public PointF UserPoint
		{
			get { return userPoint; }
		}

		/// <summary>
		/// Returns source point.
		/// </summary>
		public Point SourcePoint
		{
			get { return sourcePoint; }
		}

		/// <summary>
		/// Returns shape area component.
		/// </summary>
		public ShapeArea ShapeArea
		{
			get { return shapeArea; }
		}
	}
}
