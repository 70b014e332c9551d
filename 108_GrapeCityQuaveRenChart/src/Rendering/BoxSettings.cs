/*
 * Holds box drawing options as plain settable fields: a spacing that starts at 3, a divider line,
 * and front and back backdrops that stay null until assigned. No setter checks its value.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class BoxSettings : ChartObjectBase
	{
        private int spacing = 3;
        private Line divider;
        private Backdrop frontBackdrop;
        private Backdrop backBackdrop;

        public int Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		public Line Divider
		{
			get
			{
				return divider;
			}
			set
			{
				divider = value;
			}
		}

		public Backdrop FrontBackdrop
		{
			get
			{
				return frontBackdrop;
			}
			set
			{
				frontBackdrop = value;
			}
		}

		public Backdrop BackBackdrop
		{
			get
			{
				return backBackdrop;
			}
			set
			{
				backBackdrop = value;
			}
		}
	} 
}
