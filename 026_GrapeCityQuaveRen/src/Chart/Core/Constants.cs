/*
 * Groups fixed numeric factors used in chart layout: axis arrow proportions and scroll size,
 * legend spacing and marker sizing, bar border sensitivity, three-line-break point width, minimum
 * bubble size, and doughnut and funnel label offsets.
 */
namespace GrapeCity.QuaveRen.Chart.Core
{
	internal sealed class Constants
	{
		internal const float AXIS_ARROW_LEN_FACTOR = 1.5f;
		internal const float AXIS_ARROW_MIN_WEIGHT = 2f;
		internal const float AXIS_ARROW_WEIGHT_RATIO = 3f;
		internal const float AXIS_ARROW_TAIL_WIDTH_RATIO = 0.4f;
		internal const int DEFAULT_AXIS_SCROLL_SIZE = 10;
		internal const float LEGEND_VERT_GAP_FACTOR = 1.4f;
		internal const float LEGEND_MARKER_HEIGHT_FACTOR = 0.6f;
		internal const float LEGEND_MARKER_WIDTH_FACTOR = 1.2f;
		internal const int LEGEND_GAPS = 5;
		internal const int LEGEND_MARKER_COUNT = 1;
		internal const float LEGEND_MARKER_SIZE_FACTOR = 0.45f;
		internal const float LEGEND_CANDLE_MARKER_HEIGHT_FACTOR = 1.5f;
		internal const float LEGEND_BUBBLE_MARKER_SIZE_FACTOR = 1.5f;
		internal const float LEGEND_SIDE_ELASTICITY = 50f;
		internal const float CHART_BARS_BORDER_SENSITIVITY = 4f;
		public const float CHART_DEF_3LINEBREAK_POINT_WIDTH = 0.9f;
		public const double MIN_BUBBLE_SIZE = 1d;
		public const float DOUGNNUT_OUTSIDE_LABEL_OFFSET = 0.2f;
		public const float DOUGHNUT_OUTSIDE_LABEL_TICKLEN = 0.15f;
		public const float DOUGHNUT_MARGIN_RATIO = 0.03f;
		public const float FUNNEL_TICKLEN_GAP = 3f;
		/// <summary>
		/// Private and empty, so no instance can be made; the members are const and are read
		/// through the type name.
		/// </summary>
		private Constants()
		{
		}
	}
}
