/*
 * Pairs a numeric bound with the fill used to draw a bullet chart band; both values are fixed at
 * construction.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;

namespace GrapeCity.QuaveRen.Rendering.Components.Bullet
{
	public sealed class Range
	{
		private readonly double _boundValue;
		private readonly FillStyle _backdrop;

		public Range(double boundValue, FillStyle fillStyle)
		{
			// A null fill is rejected so Backdrop is never null.
			if (fillStyle == null)
			{
				throw new ArgumentNullException("fillStyle");
			}
			this._boundValue = boundValue;
			this._backdrop = fillStyle;
		}

		public double BoundValue
		{
			get
			{
				return this._boundValue;
			}
		}

		public FillStyle Backdrop
		{
			get
			{
				return this._backdrop;
			}
		}
	}
}
