using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Shared chart defaults. Unless a comment gives another unit, float sizes are in twips, at 20
	/// twips per point, so 240 twips is 12pt.
	/// </summary>
	internal abstract class Constants
	{
		// twips = twenties points
		public const float TWIPSPERPOINT = 20;

		/// <summary>
		/// set tool min width 40 twips
		/// </summary>
		public const float MINIMAL_SELECTION_WIDTH = 40;

		/// <summary>
		/// set tool min height 40  twips
		/// </summary>
		public const float MINIMAL_SELECTION_HEIGHT = 40;

		public const int NTICK_DEFAULT = 8;
		public const float AXIS_ARROW_LEN_FACTOR = 1.5f;
		public const float AXIS_ARROW_MIN_WEIGHT = 40f; // twips
		/// <summary>
		/// Divisor, not a multiplier: the arrow weight is the tick weight divided by 3, so a
		/// 60-twip tick gives a 20-twip arrow.
		/// </summary>
		public const float AXIS_ARROW_WEIGHT_RATIO = 3f; // 1/3 of tick weight
		public const float AXIS_ARROW_TAIL_WIDTH_RATIO = 0.4f;
		public const float DEFAULT_AXIS_SCROLL_SIZE = 200; //twips
		/// <summary>
		/// Fraction of the data range added beyond the auto min and max. A 0 to 100 range becomes
		/// -5 to 105.
		/// </summary>
		public const float AXIS_AUTO_MINMAX_MARGIN = 0.05f; // axis's min/max margin rate:auto min/max 
		public const float AXIS_TITLE_GAPS = 100; //twips
		public const float AXIS_DEFAULT_ARROW_WEIGHT = 60; //twips

		/// <summary>
		/// Fraction of the available length the axis uses, kept between 0 and 1. At 0.99, 1000
		/// twips give a 990-twip axis.
		/// </summary>
		public const float AXIS_MARGIN = 0.99f; //axis length margin (0.f~1.f)
		public const float LEGEND_MARKER_HEIGHT_FACTOR = 1.0f;
		public const float LEGEND_MARKER_WIDTH_FACTOR = 1.2f;
		public const float LEGEND_GAPS = 100; //twips

		/// <summary>Count of series skin in legend</summary>
		public const int LEGEND_MARKER_COUNT = 1;
		public const float LEGEND_MARKER_SIZE_FACTOR = 0.45f;
		public const float LEGEND_CANDLE_MARKER_HEIGHT_FACTOR = 2;
		public const float LEGEND_BUBBLE_MARKER_SIZE_FACTOR = 1.5f;
		public const float LEGEND_SIDE_ELASTICITY = 50; //twips
		public const float PLOTAREA_MARGIN = 240; //twips
		public const float PLOTAREA_SPACING_RATIO = 0.02f;

		public const float CHARTAREA_SPACING_RATIO = 0.032f;
		public const float CHART_BARS_BORDER_SENSITIVITY = 80; //twips
		public const float CHART_FIN_WIDTH_RATIO = 0.4f; // Hiloopen/close width ratio
		public const float CHART_DEF_POINT_WIDTH = 0.55f;
		public const float CHART_MAX_POINT_WIDTH = 20f;
		public const float CHART_DEF_3LINEBREAK_POINT_WIDTH = 0.9f;
		/// <summary>
		/// One tenth, applied as the gap between stacked line, bar and pie layers.
		/// </summary>
		public const float LAYERS_Z_MARGIN_FACTOR = 1f / 10f; // margins between layers(line/bar/pie)

		/// <summary>Explode radius multiplier</summary>
		public const float DOUGHNUT_EXPLODE_FACTOR = 0.2f;

		/// <summary>size of hole in doughnut chart</summary>
		public const float DOUGHNUT_HOLESIZE_FACTOR = 0.4f;

		/// <summary>Outside label offset</summary>
		public const float DOUGHNUT_OUTSIDE_LABEL_OFFSET = 0.2f;

		/// <summary>Outside label tick length</summary>
		public const float DOUGHNUT_OUTSIDE_LABEL_TICKLEN = 0.15f;
		public const float DOUGHNUT_MARGIN_RATIO = 0.03f;

		/// <summary>Bubble stuff</summary>
		public const float MIN_BUBBLE_SIZE = 100; //twips
		/// <summary>Bubble stuff</summary>
		public const float MAX_BUBBLE_SIZE_FACTOR = 0.25f;

		/// <summary>Plot area depth</summary>
		public const float PLOTAREA_DEPTH_FACTOR = 0.25f;

		/// <summary>Plot area near/far distance ratio</summary>
		public const float PERSPECTIVE_RATIO = 2f;

		// chart component empty line end cap
		public static readonly string AXIS_ENDCAP_ARROW = "Arrow";
		public static readonly string AXIS_ENDCAP_NONE = "None";
		// default settings for charts
		public static readonly Length CHART_LINE_DEFAULTWEIGHT = new Length("3pt");

		/// <summary>each tick length of major scale in axis</summary>
		public static readonly Length CMAJOR_TICK_LENGTH = new Length("3pt");

		/// <summary>each tick length of minor scle in axis</summary>
		public static readonly Length CMINOR_TICK_LENGTH = new Length("2pt");

		/// <summary>Line(series) width in twips</summary>
		public static readonly Length CLINE_WEIGHT = Length.FromTwips(10, Length.Unit.Point);

		/// <summary>Default legend margin</summary>
		public static readonly Length CDEF_LEGENDMARGIN = new Length("20pt");

		/// <summary>default data marker size</summary>
		public static readonly Length CDEF_MARKER_SIZE = new Length("4pt");

		/// <summary>Depth line weight</summary>
		public static readonly Length CLINE3D_WEIGHT = new Length("3pt");

		/// <summary>max plot area wall thichness</summary>
		public static readonly Length CMAX_WALL_THICKNESS = new Length("15pt");

		/// <summary>default minor tick scale</summary>
		public const int CMINOR_TICK_SPACING = 5;

		/// <summary>
		/// Default palette colors used when no fore or back color is set.
		/// </summary>
		public static readonly Color CPALETTE_FORECOLOR = Color.DimGray;

		public static readonly Color CPALETTE_BACKCOLOR = Color.LightGray;
	}
}
