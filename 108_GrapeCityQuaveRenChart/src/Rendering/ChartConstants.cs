namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Keeps all necessary constants.
	/// </summary>
	internal sealed class ChartConstants
	{
        // arrows for axes
        /// <summary>
        /// The arrow's length is AXIS_ARROW_LEN_FACTOR times the axis line width.
        /// </summary>
        internal const float AXIS_ARROW_LEN_FACTOR = 1.5f;
        /// <summary>
        /// Minimal width in pixels.
        /// </summary>
        internal const float AXIS_ARROW_MIN_WEIGHT = 2.0f;
        /// <summary>
        /// Arrow length is ratio times its width.
        /// </summary>
        internal const float AXIS_ARROW_WEIGHT_RATIO = 3.0f;
        /// <summary>
        /// Ratio of tail half-width and the whole arrow length.
        /// </summary>
        internal const float AXIS_ARROW_TAIL_WIDTH_RATIO = 0.4f;
        /// <summary>
        /// The unit is the same as the other size constants here; the value is a default that
        /// layout code can override.
        /// </summary>
        internal const int DEFAULT_AXIS_SCROLL_SIZE = 10;
        // legend section
        internal const float LEGEND_VERT_GAP_FACTOR = 1.4f;
        internal const float LEGEND_MARKER_HEIGHT_FACTOR = 0.6f;
        internal const float LEGEND_MARKER_WIDTH_FACTOR = 1.2f;
        /// <summary>
        /// The count of gaps used when the legend height is laid out; legend entry spacing scales
        /// with it.
        /// </summary>
        internal const int LEGEND_GAPS = 5;
        internal const int LEGEND_MARKER_COUNT = 1;
        internal const float LEGEND_MARKER_SIZE_FACTOR = 0.45f;
        internal const float LEGEND_CANDLE_MARKER_HEIGHT_FACTOR = 1.5f;
        internal const float LEGEND_BUBBLE_MARKER_SIZE_FACTOR = 1.5f;
        /// <summary>
        /// Limits how far the legend side can stretch, in pixels, before the layout pushes it back.
        /// </summary>
        internal const float LEGEND_SIDE_ELASTICITY = 50.0f;
        internal const float CHART_BARS_BORDER_SENSITIVITY = 4;

        public const float CHART_DEF_3LINEBREAK_POINT_WIDTH = 0.9f;

        /// <summary>
        /// The double cast of a float literal keeps the value exactly 1.0.
        /// </summary>
        public const double MIN_BUBBLE_SIZE = (double) 1.0f;

        public const float DOUGNNUT_OUTSIDE_LABEL_OFFSET = 0.2f;

        public const float DOUGHNUT_OUTSIDE_LABEL_TICKLEN = 0.15f;

        /// <summary>
        /// Donut is not drawn on the outmost circle but has a piece of margin, defined by ratio (to chart R).
        /// </summary>
        public const float DOUGHNUT_MARGIN_RATIO = 0.03f;

        /// <summary>
        /// Extra gap (in pixels) for funnel labels attached
        /// </summary>
        public const float FUNNEL_TICKLEN_GAP = 3.0f;
        
        /// <summary>
        /// The private constructor keeps this holder of constants from being instantiated.
        /// </summary>
        private ChartConstants()
		{
		}
	}
}
