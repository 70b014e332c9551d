/*
 * Holds one flat set of sparkline formatting: colours for the line, markers and individual points,
 * the show flags, spark type, line weight, blank handling, direction, axis and hidden-data
 * options, a date-axis flag and a min/max pair. It also carries two object lists, Annotations and
 * Tags. Instances can be duplicated through Clone and compared through IEquatable.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Every member is a plain get/set pair with no validation or defaults of its own, so a new
    /// instance starts with the language defaults: null lists, false flags and zero numbers.
    /// </summary>
    internal class SparklineStyle : IEquatable<SparklineStyle>,ICopyable<SparklineStyle>
    {
        /// <summary>
        /// Clone copies this list reference, so a style and its clone share the same Annotations
        /// list. Adding to one shows in the other.
        /// </summary>
        private List<object> annotations;
        public List<object> Annotations
        {
            get { return annotations; }
            set { annotations = value; }
        }
        private ExcelColor lineColor;
        public ExcelColor LineColor
        {
            get { return lineColor; }
            set { lineColor = value; }
        }
        private ExcelColor markerColor;
        public ExcelColor MarkerColor
        {
            get { return markerColor; }
            set { markerColor = value; }
        }
        private ExcelColor highColor;
        public ExcelColor HighColor
        {
            get { return highColor; }
            set { highColor = value; }
        }
        private ExcelColor lowColor;
        public ExcelColor LowColor
        {
            get { return lowColor; }
            set { lowColor = value; }
        }
        private ExcelColor firstColor;
        public ExcelColor FirstColor
        {
            get { return firstColor; }
            set { firstColor = value; }
        }
        private ExcelColor lastColor;
        public ExcelColor LastColor
        {
            get { return lastColor; }
            set { lastColor = value; }
        }
        private ExcelColor negativeColor;
        public ExcelColor NegativeColor
        {
            get { return negativeColor; }
            set { negativeColor = value; }
        }
        private SparkType sparkType;
        public SparkType SparkType
        {
            get { return sparkType; }
            set { sparkType = value; }
        }
        private ExcelColor markersColor;
        public ExcelColor MarkersColor
        {
            get { return markersColor; }
            set { markersColor = value; }
        }
        /// <summary>
        /// Stored as given; no range is enforced here, so zero or negative weights are kept
        /// unchanged.
        /// </summary>
        private double lineWeight;
        public double LineWeight
        {
            get { return lineWeight; }
            set { lineWeight = value; }
        }
        private bool showFirst;
        public bool ShowFirst
        {
            get { return showFirst; }
            set { showFirst = value; }
        }
        private bool showLast;
        public bool ShowLast
        {
            get { return showLast; }
            set { showLast = value; }
        }
        private bool showHigh;
        public bool ShowHigh
        {
            get { return showHigh; }
            set { showHigh = value; }
        }
        private bool showLow;
        public bool ShowLow
        {
            get { return showLow; }
            set { showLow = value; }
        }
        private bool showNegative;
        public bool ShowNegative
        {
            get { return showNegative; }
            set { showNegative = value; }
        }
        private bool showMarkers;
        public bool ShowMarkers
        {
            get { return showMarkers; }
            set { showMarkers = value; }
        }
        private DisplayBlanksAs displayBlanks;
        public DisplayBlanksAs DisplayBlanks
        {
            get { return displayBlanks; }
            set { displayBlanks = value; }
        }
        private bool rightToLeft;
        public bool RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }
        private bool showAxis;
        public bool ShowAxis
        {
            get { return showAxis; }
            set { showAxis = value; }
        }
        private bool showHiddenData;
        public bool ShowHiddenData
        {
            get { return showHiddenData; }
            set { showHiddenData = value; }
        }
        private bool dateAxis;
        public bool DateAxis
        {
            get { return dateAxis; }
            set { dateAxis = value; }
        }
        /// <summary>
        /// Like Annotations, this list is shared by reference between a style and its clone.
        /// </summary>
        private List<object> tags;
        public List<object> Tags
        {
            get { return tags; }
            set { tags = value; }
        }
        /// <summary>
        /// No check ties MinValue to MaxValue, so a minimum above the maximum is stored as is.
        /// </summary>
        private double minValue;
        public double MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }
        private double maxValue;
        public double MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }
        /// <summary>
        /// Member-by-member copy into a new instance. The value members are copied, while
        /// Annotations and Tags still refer to the same list objects.
        /// </summary>
        public SparklineStyle Clone() => new SparklineStyle
        {
            Annotations = Annotations,
            LineColor = LineColor,
            MarkerColor = MarkerColor,
            HighColor = HighColor,
            LowColor = LowColor,
            FirstColor = FirstColor,
            LastColor = LastColor,
            NegativeColor = NegativeColor,
            SparkType = SparkType,
            MarkersColor = MarkersColor,
            LineWeight = LineWeight,
            ShowFirst = ShowFirst,
            ShowLast = ShowLast,
            ShowHigh = ShowHigh,
            ShowLow = ShowLow,
            ShowNegative = ShowNegative,
            ShowMarkers = ShowMarkers,
            DisplayBlanks = DisplayBlanks,
            RightToLeft = RightToLeft,
            ShowAxis = ShowAxis,
            ShowHiddenData = ShowHiddenData,
            DateAxis = DateAxis,
            Tags = Tags,
            MinValue = MinValue,
            MaxValue = MaxValue
        };
        /// <summary>
        /// A null other returns false. Otherwise the result comes from the static
        /// object.Equals(this, other), which is the only comparison made here; no style member is
        /// compared field by field in this method.
        /// </summary>
        public bool Equals(SparklineStyle other) {
            if (other == null)
            {
                return false;
            }
            return Equals(this, other);
        }
    }
}
