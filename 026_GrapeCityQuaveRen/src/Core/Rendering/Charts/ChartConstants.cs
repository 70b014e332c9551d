/*
 * Holds shared numeric, length, string and color settings for chart layout and drawing. The class
 * has no instance members, and because it is abstract it cannot be created. Plain numbers are
 * compile-time constants. The Length, Color and end-cap string values are static readonly fields,
 * filled by field initializers or by the static constructor.
 */
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal abstract class ChartConstants
    {
        /// <summary>
        /// Points-to-twips factor: one point is 20 twips, so a 3pt length equals 60 twips.
        /// </summary>
        public const float TWIPSPERPOINT = 20f;
        public const float MINIMAL_SELECTION_WIDTH = 40f;
        public const float MINIMAL_SELECTION_HEIGHT = 40f;
        public const int NTICK_DEFAULT = 8;
        /// <summary>
        /// The (float) cast turns the double literal into a float constant; the value is the same
        /// as writing 1.5f.
        /// </summary>
        public const float AXIS_ARROW_LEN_FACTOR = (float)1.5;
        public const float AXIS_ARROW_MIN_WEIGHT = 40f;
        public const float AXIS_ARROW_WEIGHT_RATIO = 3F;
        public const float AXIS_ARROW_TAIL_WIDTH_RATIO = 0.4f;
        public const float DEFAULT_AXIS_SCROLL_SIZE = 200f;
        public const float AXIS_AUTO_MINMAX_MARGIN = (float)0.05;
        public const float AXIS_TITLE_GAPS = 100f;
        /// <summary>
        /// Assigned in the static constructor rather than inline; because they are readonly, they
        /// cannot be reassigned after type initialization.
        /// </summary>
        public static readonly string AXIS_ENDCAP_ARROW;
        public static readonly string AXIS_ENDCAP_NONE;
        public const float AXIS_DEFAULT_ARROW_WEIGHT = 60F;
        public const float AXIS_MARGIN = (float)0.99;
        public const float LEGEND_MARKER_HEIGHT_FACTOR = 1f;
        public const float LEGEND_MARKER_WIDTH_FACTOR = 1.2f;
        public const float LEGEND_GAPS = 100f;
        public const int LEGEND_MARKER_COUNT = 1;
        public const float LEGEND_MARKER_SIZE_FACTOR = 0.45f;
        public const float LEGEND_CANDLE_MARKER_HEIGHT_FACTOR = 2f;
        public const float LEGEND_BUBBLE_MARKER_SIZE_FACTOR = 1.5f;
        public const float LEGEND_SIDE_ELASTICITY = 50f;
        public const float PLOTAREA_MARGIN = 240f;
        public const float PLOTAREA_SPACING_RATIO = 0.02f;
        public const float CHARTAREA_SPACING_RATIO = (float)0.032;
        public const float CHART_BARS_BORDER_SENSITIVITY = 80f;
        public static readonly Length CHART_LINE_DEFAULTWEIGHT;
        public const float CHART_FIN_WIDTH_RATIO = 0.4f;
        public const float CHART_DEF_POINT_WIDTH = 0.55f;
        public const float CHART_MAX_POINT_WIDTH = 20f;
        public const float CHART_DEF_3LINEBREAK_POINT_WIDTH = 0.9f;
        public const float LAYERS_Z_MARGIN_FACTOR = 0.1f;
        public const float DOUGHNUT_EXPLODE_FACTOR = 0.2f;
        public const float DOUGHNUT_HOLESIZE_FACTOR = (float)0.4;
        public const float DOUGHNUT_OUTSIDE_LABEL_OFFSET = 0.2f;
        public const float DOUGHNUT_OUTSIDE_LABEL_TICKLEN = 0.15f;
        public const float DOUGHNUT_MARGIN_RATIO = 0.03f;
        public const float MIN_BUBBLE_SIZE = 100f;
        public const float MAX_BUBBLE_SIZE_FACTOR = 0.25f;
        public const float PLOTAREA_DEPTH_FACTOR = 0.25f;
        public const float PERSPECTIVE_RATIO = 2f;
        public static readonly Length CMAJOR_TICK_LENGTH;
        public static readonly Length CMINOR_TICK_LENGTH;
        public const int CMINOR_TICK_SPACING = 5;
        /// <summary>
        /// Created from a twips value of 10 with points as its unit. Inline initializers like this
        /// one and those below run in declaration order, before the static constructor body.
        /// </summary>
        public static readonly Length CLINE_WEIGHT = Length.FromTwips(10, Length.Unit.Points);
        public static readonly Length CDEF_LEGENDMARGIN = new Length("20pt");
        public static readonly Length CDEF_MARKER_SIZE = new Length("4pt");
        public static readonly Length CLINE3D_WEIGHT = new Length("3pt");
        public static readonly Length CMAX_WALL_THICKNESS = new Length("15pt");
        public static readonly Color CPALETTE_FORECOLOR = Color.DimGray;
        public static readonly Color CPALETTE_BACKCOLOR = Color.LightGray;
        /// <summary>
        /// Fills the readonly end-cap strings and default lengths. It runs once, before the first
        /// access to any static field. Reading only a const member does not trigger it, since const
        /// values are copied into the calling code at compile time.
        /// </summary>
        static ChartConstants()
        {
            AXIS_ENDCAP_ARROW = "Arrow";
            AXIS_ENDCAP_NONE = "None";
            CHART_LINE_DEFAULTWEIGHT = new Length("3pt");
            CMAJOR_TICK_LENGTH = new Length("3pt");
            CMINOR_TICK_LENGTH = new Length("2pt");
        }
    }
}
