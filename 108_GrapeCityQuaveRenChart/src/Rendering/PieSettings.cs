/*
 * Holds pie options on top of the inherited line and fill. InnerRatio and Ratio are clamped to
 * 0..1, Scale is capped at 2, and Rotation is wrapped to one turn.
 */
using System;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class PieSettings : LineStyle3
	{
		public float InnerRatio
		{
			get { return innerRatio; }
			set { innerRatio = Math.Max(0, Math.Min(1, value)); }
		}
		private float innerRatio;

		public float Scale
		{
			get { return scale; }
			// Values above 2 become 2, and zero or negative values reset to 1, e.g. 3 becomes 2,
			// 0.5 stays 0.5, and −1 becomes 1.
			set { scale = Math.Min(2, value); if(scale <= 0) scale = 1; }
		}
		private float scale = 1;

		public float Ratio
		{
			get { return ratio; }
			set { ratio = Math.Max(0, Math.Min(1, value)); }
		}
		private float ratio;

		public bool Explode
		{
			get { return explode; }
			set { explode = value; }
		}
		private bool explode = false;

		public bool Shadow
		{
			get { return shadow; }
			set { shadow = value; }
		}
		private bool shadow = true;

		public float Rotation
		{
			get { return rotation; }
			// Subtracts the nearest multiple of 2π, so 7 radians becomes about 0.717.
			set { rotation = (float)Math.IEEERemainder(value, 2*Math.PI); }
		}
		private float rotation;
	}
}
