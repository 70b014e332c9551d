/*
 * Holds the fixed sizes, colors, ratios and counts shared by chart rendering code as members of
 * one abstract class. Length and Color values are static readonly fields built once when the type
 * is initialized. The numeric values are const, so the compiler copies them into each caller, and
 * a changed const only takes effect in callers that are rebuilt.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    /// <summary>
    /// Constant class used throughout the chart rendering.
    /// </summary>
    internal abstract class Constants
    {
        /// <summary>
        /// Protected, so the abstract class can only be derived from; every field is static or
        /// const and is read through the type name.
        /// </summary>
        protected Constants()
        {
        }

        public static readonly string AXIS_ENDCAP_ARROW = "Arrow";
        public static readonly string AXIS_ENDCAP_NONE = "None";
        /// <summary>
        /// Twentieth-of-a-point units: 20 twips make one point, so 100 twips is 5 points.
        /// </summary>
        public const float TWIPSPERPOINT = 20;

        public static readonly Length CHART_LINE_DEFAULTWEIGHT = new Length("3pt");
        public static readonly Length CMAJOR_TICK_LENGTH = new Length("3pt");
        public static readonly Length CMINOR_TICK_LENGTH = new Length("2pt");
        /// <summary>
        /// Built from twips rather than a point string; at 20 twips per point this is half a point,
        /// a sixth of CHART_LINE_DEFAULTWEIGHT.
        /// </summary>
        public static readonly Length CLINE_WEIGHT = Length.FromTwips(10);
        public static readonly Length CDEF_LEGENDMARGIN = new Length("20pt");
        public static readonly Length CDEF_MARKER_SIZE = new Length("4pt");
        public static readonly Length CLINE3D_WEIGHT = new Length("3pt");
        public static readonly Length CMAX_WALL_THICKNESS = new Length("15pt");
        public static readonly Color CPALETTE_FORECOLOR = Color.DimGray;
        public static readonly Color CPALETTE_BACKCOLOR = Color.LightGray;

        public const float MINIMAL_SELECTION_WIDTH = 40;
        public const float MINIMAL_SELECTION_HEIGHT = 40;
        /// <summary>
        /// Declared int, unlike most neighbours, so arithmetic with it stays integral unless a
        /// float operand joins.
        /// </summary>
        public const int NTICK_DEFAULT = 8;
        public const float AXIS_ARROW_LEN_FACTOR = 1.5f;
        public const float AXIS_ARROW_MIN_WEIGHT = 40;
        public const float AXIS_ARROW_WEIGHT_RATIO = 3.0f;
        public const float AXIS_ARROW_TAIL_WIDTH_RATIO = 0.4f;
        public const float DEFAULT_AXIS_SCROLL_SIZE = 200;
        public const float AXIS_AUTO_MINMAX_MARGIN = 0.05f;
        public const float AXIS_TITLE_GAPS = 100;
        public const float AXIS_DEFAULT_ARROW_WEIGHT = 60;
        public const float AXIS_MARGIN = 0.99f; // 1% 
        public const float LEGEND_MARKER_HEIGHT_FACTOR = 1.0f;
        public const float LEGEND_MARKER_WIDTH_FACTOR = 1.2f;
        public const float LEGEND_GAPS = 100;
        public const int LEGEND_MARKER_COUNT = 1;
        public const float LEGEND_MARKER_SIZE_FACTOR = 0.45f;
        public const float LEGEND_CANDLE_MARKER_HEIGHT_FACTOR = 2.0f;
        public const float LEGEND_BUBBLE_MARKER_SIZE_FACTOR = 1.5f;
        public const float LEGEND_SIDE_ELASTICITY = 50;
        public const float PLOTAREA_MARGIN = 240; // 12 pt
        public const float PLOTAREA_SPACING_RATIO = (float)0.02;
        public const float CHARTAREA_SPACING_RATIO = (float)0.032; //Grow the ChartArea to enable PlotArea growing
        public const float CHART_BARS_BORDER_SENSITIVITY = 80;
        public const float CHART_FIN_WIDTH_RATIO = 0.4f;

        public const float CHART_DEF_POINT_WIDTH = 0.55f;
        public const float CHART_MAX_POINT_WIDTH = 20;
        public const float CHART_DEF_3LINEBREAK_POINT_WIDTH = 0.9f;

        public const float LAYERS_Z_MARGIN_FACTOR = 0.1f;
        public const float DOUGHNUT_EXPLODE_FACTOR = 0.2f;
        public const float DOUGHNUT_HOLESIZE_FACTOR = 0.4f;
        public const float DOUGHNUT_OUTSIDE_LABEL_OFFSET = 0.2f;
        public const float DOUGHNUT_OUTSIDE_LABEL_TICKLEN = 0.15f;
        public const float DOUGHNUT_MARGIN_RATIO = 0.03f; // 3%
        public const float MIN_BUBBLE_SIZE = 100;
        public const float MAX_BUBBLE_SIZE_FACTOR = 0.25f;
        public const float PLOTAREA_DEPTH_FACTOR = 0.25F;
        public const float PERSPECTIVE_RATIO = 2F; // bar = 2x depth
        public const int CMINOR_TICK_SPACING = 5;
    }
}
