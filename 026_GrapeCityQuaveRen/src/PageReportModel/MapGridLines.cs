using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a grid lines options.
    /// </summary>
    public sealed class MapGridLines
    {
        /// <summary>
        /// Constructor for the MapGridLines class.
        /// </summary>
        public MapGridLines()
        {
            // BorderColor is set through its Default member inside the existing object rather than
            // replaced; label color and font size take the shared defaults.
            Style = new Style
            {
                BorderColor =
                {
                    Default = Defaults.BorderColor
                },
                Color = Defaults.LabelColor,
                FontSize = Defaults.FontSize
            };
            // Booleans become "False" through bool.ToString, matching the DefaultValue attributes
            // on Hidden and ShowLabels.
            Hidden = ExpressionInfo.FromString(Defaults.Hidden.ToString());
            ShowLabels = ExpressionInfo.FromString(Defaults.ShowLabels.ToString());
            LabelPosition = ExpressionInfo.FromString(Defaults.LabelPosition.ToString());
            // Invariant culture keeps the text independent of the current culture; the default is
            // NaN, so it yields "NaN" parsed as a Float expression.
            Interval = ExpressionInfo.Parse(Defaults.Interval.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        /// <summary>
        /// The visual formatting of the grid lines.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Indicates whether the grid lines are hidden.
        /// </summary>
        /// <remarks>
        /// Possible property values are true or false.
        /// </remarks>
        [
        DefaultValue(typeof(bool), "False"),
        ExpressionBaseType(typeof(bool))
        ]
        public ExpressionInfo Hidden
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the interval (in map units) between grid lines.
        /// </summary>
        [DefaultValue(typeof(double), "NaN")]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo Interval { get; set; }

        /// <summary>
        /// Defines whether to show grid line labels.
        /// </summary>
        [ExpressionBaseType(typeof(bool))]
        [DefaultValue(typeof(bool), "False")]
        public ExpressionInfo ShowLabels
        {
            get;
            set;
        }

        /// <summary>
        /// The position of the label along the grid line.
        /// </summary>
        [ExpressionBaseType(typeof(LabelPositionType))]
        [DefaultValue(LabelPositionType.Near)]
        public ExpressionInfo LabelPosition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the labels from map grid lines.
        /// </summary>
        /// <returns>A collection of <see cref="ExpressionInfo" />.</returns>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Style expressions follow the four scalar ones and are skipped entirely when Style
            // has been set to null.
            yield return LabelPosition;
            yield return ShowLabels;
            yield return Interval;
            yield return Hidden;
            if (Style != null)
            {
                foreach (var expression in ((IExpressionSource)Style).GetExpressions())
                {
                    yield return expression;
                }
            }
        }

        public enum LabelPositionType
        {
            Near,
            OneQuarter,
            Center,
            ThreeQuarters,
            Far
        }

        /// <summary>
        /// The MapGridLines Property defaults.
        /// </summary>
        public static class Defaults
        {
            public const LabelPositionType LabelPosition = LabelPositionType.Near;
            /// <summary>
            /// NaN serves as the default interval and is also the value named by the DefaultValue
            /// attribute on Interval.
            /// </summary>
            public const double Interval = double.NaN;
            public const bool Hidden = false;
            public const bool ShowLabels = false;

            public static readonly string BorderColor;
            public static readonly string LabelColor;

            public static readonly string FontSize;

            static Defaults() 
            {
                // Chained assignment gives the border and the labels the same color string.
                BorderColor =
                LabelColor = "#c08080ff";

                FontSize = "8pt";
            }
        }
    }
}
