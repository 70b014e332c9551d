/*
 * Extends the reversal settings with a thickness that defaults to 10 and with left and right
 * backdrops. The thickness setter clamps negatives, so setting -5 stores 0.
 */
using System;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class ThicknessSettings : ReversalSettings
	{
        private float thickness = 10f;
        private Backdrop leftBackdrop;
        private Backdrop rightBackdrop;

        public float Thickness
		{
			get
			{
				return thickness;
			}
			set
			{
				thickness = Math.Max(0, value);
			}
		}

		public Backdrop LeftBackdrop
		{
			get
			{
				return leftBackdrop;
			}
			set
			{
				leftBackdrop = value;
			}
		}

		public Backdrop RightBackdrop
		{
			get
			{
				return rightBackdrop;
			}
			set
			{
				rightBackdrop = value;
			}
		}
	} 
}
