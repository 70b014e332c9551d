/*
 * Holds up/down series drawing options: an opacity that starts at 1.0, a connector line, and top
 * and bottom backdrops that stay null until set. None of the setters check range, so opacity is
 * not held to 0 through 1.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class UpDownSeries : ChartObjectBase
	{
        private float opacity = 1.0f;
        private Line connector;
        private Backdrop topBackdrop;
        private Backdrop bottomBackdrop;

        public float Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				opacity = value;
			}
		}

		public Line Connector
		{
			get
			{
				return connector;
			}
			set
			{
				connector = value;
			}
		}

		public Backdrop TopBackdrop
		{
			get
			{
				return topBackdrop;
			}
			set
			{
				topBackdrop = value;
			}
		}

		public Backdrop BottomBackdrop
		{
			get
			{
				return bottomBackdrop;
			}
			set
			{
				bottomBackdrop = value;
			}
		}
	} 
}
