namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Helper class for different constant used through the components code.
	/// </summary>
	internal sealed class ChartConstants
	{
		/// <summary>
        /// The default offset to use when you need to explode slices of the pie block.
		/// </summary>
        internal const float ExplodeOffset = 1.5f;

		/// <summary>
        /// The valid value for any scale stripes, the value that is greater than any normal value for stripes.
		/// </summary>
        internal const float MaxStripeValue = 2;

		/// <summary>
        /// The default threshold value for invalidating the control when ValuesChanged events occur.
		/// </summary>
        internal const float InvalidateThreshold = 3;

		/// <summary>
        /// Const value that is used for determining the time slot for invalidators
		/// </summary>
        internal const float InvalidateTimeSlot = 0.4f;

		/// <summary>
        /// Used for determining the number of horizontal series in statistic chart.
		/// </summary>
        internal const int StatisticSeriesCount = 10;

		/// <summary>
        /// Maximum value for the headroom scale property.
		/// </summary>
        internal const float MaxHeadroom = 1.4f;

		/// <summary>
        /// The rate with which AutoResize property will change the chart's size.
		/// </summary>
        internal const float AutoResizeRate = 0.6f;
		
        /// <summary>
		/// The rate with which the open-high-low-close chart's body maximum height will exceed
		/// the width.
		/// </summary>
        internal const float OhlcBodyRatio = 1.2f;

		/// <summary>
		/// Gets the minimum item length used for drawing scatter charts.
		/// </summary>
        internal const int ScatterMinItemLength = 5;
		
		/// <summary>
		/// Gets the offset of the bar relative to its group position used for drawing statistic charts.
		/// </summary>
		internal const int StatisticBarOffset = 1;
		
		/// <summary>
		/// Gets the ratio of width of a bar relative to its group width.
		/// </summary>
        internal const float BarWidthRatio = 0.45f;

		/// <summary>
        /// The const value that specifies the minimum value of the zoom axis ratio to apply when resizing the control.
		/// </summary>
        internal const float MinZoomRatio = 1.5f;

		/// <summary>
        /// The const value that specifies the maximum value of the zoom axis ratio.
		/// </summary>
        internal const float MaxZoomRatio = 1.5f;

		/// <summary>
		/// A const value for the label width of the fake series object.
		/// </summary>
        internal const float FakeSeriesLabelWidth = 50;

		/// <summary>
        /// A const value for the label spacing of the fake series object.
		/// </summary>
        internal const float FakeSeriesLabelSpacing = 4;
		
		/// <summary>
		/// Default ratio of inner interior radius of polar chart.
		/// </summary>
		public const float PolarInnerRadiusRatio = 0.9f;

  		/// <summary>
		/// Default ratio the ploar chart height is stretched.
		/// </summary>
        public const double PolarStretchRatio = 1.0;

		/// <summary>
		/// Default space reserved for plot area header.
		/// </summary>
		public const float PlotAreaHeaderSpace = 0.2f;

		/// <summary>
		/// Default space reserved for plot area footer.
		/// </summary>
		public const float PlotAreaFooterSpace = 0.15f;

        /// <summary>
		/// Default threeshold for floating point number.
        /// </summary>
        public const float FloatThreshold = 0.03f;

        /// <summary>
        /// Default popup sizes for note pad
        /// </summary>
        public const float NotePadPopupSize = 3f;

		/// <summary>
		/// The private constructor keeps this holder of constants from being instantiated.
		/// </summary>
		private ChartConstants()
		{
		}
	}
}
