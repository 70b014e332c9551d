/*
 * Draws a cardinal curve through Points with the given line style and Tension, which starts at
 * DEF_TENSION.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	using System.Drawing;

	/// <summary>
	/// Represents the cardinal curve in 2D.
	/// </summary>
	internal sealed class Curve : Shape
	{
		public const float DEF_TENSION = 0.5f;

		private Line _lineStyle;
		private PointF[] _pointData;
		private float _tension = DEF_TENSION;

		public Curve()
		{
		}

		public Curve(Line lineStyle, PointF[] pointData)
		{
			_lineStyle = lineStyle;
			_pointData = pointData;
		}

		public PointF[] Points
		{
			get => _pointData;
            set => _pointData = value;
        }

		public Line LineStyle
		{
			get => _lineStyle;
            set => _lineStyle = value;
        }

		public float Tension
		{
			get => _tension;
            set => _tension = value;
        }

		protected override void DrawInternal(Device d)
		{
			// Null or single-point data draws nothing; two or more points are passed to the
			// device's DrawCurve.
			if (_pointData != null && _pointData.Length > 1)
			{
				d.DrawCurve(LineStyle, Tension, _pointData);
			}
		}
	}
}
