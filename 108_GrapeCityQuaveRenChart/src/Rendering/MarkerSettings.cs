/*
 * Adds marker options to the inherited line and fill: the marker type, which defaults to Circle, a
 * size clamped to 0..1, and a value and baseline stored as given.
 */
using System;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class MarkerSettings : LineStyle3
	{
		public DataPointMarker.MarkerType Marker
		{
			get { return marker; }
			set { marker = value; }
		}
		private DataPointMarker.MarkerType marker = DataPointMarker.MarkerType.Circle;
		
		public float Size
		{
			get { return size; }
			// Pulls the size into 0..1, e.g. 1.5 becomes 1 and −0.2 becomes 0.
			set { size = Math.Max(0, Math.Min(1, value)); }
		}
		private float size = 0.25f;

		public double Value
		{
			get { return value; }
			set { this.value = value; }
		}
		/// <summary>
		/// Value starts as NaN, which is unequal to everything including itself, so only
		/// double.IsNaN detects it.
		/// </summary>
		private double value = double.NaN;

		public double Baseline
		{
			get { return baseline; }
			set { baseline = value; }
		}
		private double baseline = 0f;

		public MarkerSettings() {}
		/// <summary>
		/// The base constructor copies only Line and Fill from a non-null source, so Join and Name
		/// keep their defaults before the marker type is set.
		/// </summary>
		public MarkerSettings(LineStyle3 source, DataPointMarker.MarkerType markerType) : base(source)
		{
			Marker = markerType;
		}
	}
}
