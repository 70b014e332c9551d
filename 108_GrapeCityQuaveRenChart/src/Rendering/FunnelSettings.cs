/*
 * Holds funnel-segment drawing options on top of the inherited line and fill. Every setter except
 * Angle stores its value as given, while Angle is wrapped to one turn. Defaults are labels shown
 * and placed Right, a square base, the YIsHeight shape, a neck width and height of 5, and zero
 * radius and thickness.
 */
using System;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Стилистические параметры для рисовальщика сегментов
	/// </summary>
	internal sealed class FunnelSettings : LineStyle3
	{
		public bool ShowLabels
		{
			get { return showLabels; }
			set { showLabels = value; }
		}
		private bool showLabels = true;

		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		/// <summary>
		/// Radius and Thickness start at 0 and take any value, including negative ones.
		/// </summary>
		private float radius;

		public float Thickness
		{
			get { return thickness; }
			set { thickness = value; }
		}
		private float thickness;

		/// <summary>
		/// стиль основания Сегмента
		/// </summary>
		public BaseStyle BaseShape
		{
			get { return baseShape; }
			set { baseShape = value; }
		}
		private BaseStyle baseShape = BaseStyle.SquareBase;

		/// <summary>
		/// Расположение Подписей данных
		/// </summary>
		public LabelsPlacement LabelPlacement
		{
			get { return labelPlacement; }
			set { labelPlacement = value; }
		}
		private LabelsPlacement labelPlacement = LabelsPlacement.Right;

		/// <summary>
		/// Стиль Segment Funnel-a
		/// </summary>
		public FunnelStyle Shape
		{
			get { return shape; }
			set { shape = value; }
		}
		private FunnelStyle shape = FunnelStyle.YIsHeight;

		public float NeckWidth
		{
			get { return neckWidth; }
			set { neckWidth = value; }
		}
		private float neckWidth = 5;

		public float NeckHeight
		{
			get { return neckHeight; }
			set { neckHeight = value; }
		}
		private float neckHeight = 5;

		public Line Connector
		{
			get { return connector; }
			set { connector = value; }
		}
		/// <summary>
		/// There is no connector line by default.
		/// </summary>
		private Line connector = null;

		public float Angle
		{
			get { return angle; }
			// Math.IEEERemainder subtracts the nearest multiple of 2π, so 7 becomes about 0.717
			// and 4 becomes about −2.283, keeping the angle roughly within −π..π.
			set { angle = (float)Math.IEEERemainder(value, 2*Math.PI); }
		}
		private float angle;
	}
}
