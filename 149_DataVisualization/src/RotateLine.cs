/*
 * Holds a segment through a center point (cx, cy) at a given angle, reaching rightwidth to one
 * side and leftwidth to the other. The constructor computes both endpoints once from these values.
 */
using System;
using System.Drawing;

namespace DataVisualization
{
	/// <summary>
	/// 旋转后的线段信息
	/// </summary>
	internal class RotateLine
	{
		public RotateLine(float cx, float cy, float leftwidth, float rightwidth, float angle)
		{
			this._cx = cx;
			this._cy = cy;
			this._leftwidth = leftwidth;
			this._rightwidth = rightwidth;
			this.angle = angle;
			this.endPoint = new PointF();
			// The angle is in radians. At angle 0 with rightwidth 10 the endPoint is (cx, cy - 10)
			// and the startPoint is (cx, cy + leftwidth). At π/2 the endPoint is (cx + 10, cy).
			this.endPoint.X = cx + (float)Math.Sin(this.angle) * rightwidth;
			this.endPoint.Y = cy - (float)Math.Cos(this.angle) * rightwidth;
			this.startPoint = new PointF();
			this.startPoint.X = cx - (float)Math.Sin(this.angle) * leftwidth;
			this.startPoint.Y = cy + (float)Math.Cos(this.angle) * leftwidth;
		}

		public PointF startPoint;
		public PointF endPoint;
		/// <summary>
		/// These are public fields; changing angle later does not move startPoint or endPoint.
		/// </summary>
		public float angle;
		private float _cx;
		private float _cy;
		private float _leftwidth;
		private float _rightwidth;

		public float cx
		{
			get { return this._cx; }
		}
		public float cy
		{
			get { return this._cy; }
		}
	}




}
