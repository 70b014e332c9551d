using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Class of the shape for the Graphics class
	/// to draw curve.
	/// </summary>
	internal sealed class Curve : Shape
	{
		/// <summary>
		/// The default tension used when none is set; it is passed to DrawCurve along with the
		/// points.
		/// </summary>
		public const float DEF_TENSION = 0.5f;
		
		#region ======   DATA   ======
		private Line _lineStyle;
		private PointF[] _pointData = null;
		private float _tension = DEF_TENSION;

		#endregion
		
		
		#region ======   CONSTRUCTOR   ======
		/// <summary>
		/// Creates a new instance of the Curve class.
		/// </summary>
		public Curve()
		{
		}

		/// <summary>
		/// Creates a new instance of the Curve class to 
		/// draw using given style and coordinates.
		/// </summary>
		/// <param name="lineStyle">Style of the border of the primitive.</param>
		/// <param name="pointData">Array of the points to draw.</param>
		public Curve( Line lineStyle, PointF[] pointData)
		{
			_lineStyle = lineStyle;
			_pointData = pointData;
		}
		#endregion
		
		#region ======   PROPERTIES   ======
		public PointF[] Points
		{
			get{ return _pointData; }
			set{ _pointData = value; }
		}
		public Line LineStyle
		{
			get{ return _lineStyle; }
			set{ _lineStyle = value; }
		}
		public float Tension 
		{
			get{ return _tension; }
			set{ _tension = value; }
		}
		#endregion
	
		#region ======   METHODS   ======
		/// <summary>
		/// Draws primitive to the given device.
		/// </summary>
		/// <param name="d">Device to draw primitive.</param>
		protected override void DrawInternal(DrawingDevice d)
		{
			// A curve needs at least two points. A null or one-point array draws nothing and does
			// not fail.
			if (_pointData != null && _pointData.Length > 1)
				d.DrawCurve(LineStyle, Tension, _pointData);
		}
		#endregion
	}
}
