using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Mouse event data for chart elements.
	/// </summary>
	public sealed class GraphMouseEventArgs : MouseEventArgs
	{
		private Control _control;
		private ShapeArea _shapeArea;
		/// <summary>
		/// -1 means no data point is under the cursor.
		/// </summary>
		private int _pointIndex = -1;
		/// <summary>
		/// Stays (0,0) when the area has no inverted transform or no coordinate reverser, so UserX
		/// and UserY are 0 then.
		/// </summary>
		private PointF _userPoint = Point.Empty;

		internal GraphMouseEventArgs (MouseEventArgs e, ShapeArea shapeArea, Control control) : this(e, shapeArea, control, -1)
		{
		}

		internal GraphMouseEventArgs (MouseEventArgs e, ShapeArea shapeArea, Control control, int pointIndex)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
			_control = control;
			_shapeArea = shapeArea;
			_pointIndex = pointIndex;

			// Calculate user points using inverted matrix transformation
			if (shapeArea.InvertedTransform != null && shapeArea.DrawParams.CoordReverser != null)
			{
				PointF[] device = new PointF[1];
				device[0] = new PointF(e.X, e.Y);
				// The device point is first undone through the area's inverted transform, then
				// mapped to chart units; swapping the two steps gives wrong values.
				shapeArea.InvertedTransform.TransformPoints(device);
				//Coordinate drawing on the Device
				_userPoint = shapeArea.DrawParams.CoordReverser.TransformDeviceToUser(device[0]);
			}
		}

		/// <summary>
		/// Index of the MouseOver point
		/// </summary>
		[Obsolete("Please use PointIndex instead")]
		[System.ComponentModel.Browsable(false)]
		public int ItemCount 
		{ 
			get 
			{ 
				return _pointIndex; 
			}
		}

		/// <summary>
		/// Index of the MouseOver point
		/// </summary>
		public int PointIndex 
		{ 
			get 
			{ 
				return _pointIndex; 
			}
		}

		/// <summary>
		/// X point of cursor position in user units
		/// </summary>
		public float UserX
		{
			get
			{
				return _userPoint.X;
			}
		}	
	
		/// <summary>
		/// Y point of cursor position in user units
		/// </summary>
		public float UserY
		{
			get
			{
				return _userPoint.Y;
			}
		}
		
		/// <summary>
		/// Control that raised event
		/// </summary>
		public Control Control
		{
			get
			{
				return _control;
			}
		}
		internal ShapeArea ShapeArea
		{
			get
			{
				return _shapeArea;
			}
		}
	}
}
