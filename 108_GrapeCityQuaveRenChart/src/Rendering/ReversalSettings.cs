/*
 * Holds reversal options: an amount type that starts as Fixed, a factor of 1, and upper and lower
 * lines left null until assigned. The class is not sealed, and ThicknessSettings extends it with a
 * thickness and two side backdrops.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ReversalSettings : ChartObjectBase
	{
        internal enum ReversalAmountType 
        {
            Percentage,
            Fixed
        } 

        private ReversalAmountType reversalAmount = ReversalAmountType.Fixed;
        private float reversalFactor = 1;
        private Line upperLine;
        private Line lowerLine;

        public ReversalAmountType ReversalAmount
		{
			get
			{
				return reversalAmount;
			}
			set
			{
				reversalAmount = value;
			}
		}

		public float ReversalFactor
		{
			get
			{
				return reversalFactor;
			}
			set
			{
				reversalFactor = value;
			}
		}

		public Line UpperLine
		{
			get
			{
				return upperLine;
			}
			set
			{
				upperLine = value;
			}
		}

		public Line LowerLine
		{
			get
			{
				return lowerLine;
			}
			set
			{
				lowerLine = value;
			}
		}
	} 
}
