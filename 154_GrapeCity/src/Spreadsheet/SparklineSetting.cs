using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Holds a sparkline's display options: eight colors, blank-cell handling, axis scaling, line
    /// weight and flags for which points get emphasized. Both constructors leave every property
    /// set, either from defaults or from another instance. The attribute hides the type from editor
    /// completion lists, though it stays public.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SparklineSetting
    {
        /// <summary>
        /// The color backing fields are internal, so other code in the assembly can read or write
        /// them directly without going through the property accessors below.
        /// </summary>
        internal Color _seriesColor;
        internal Color _axisColor;
        internal Color _negativeColor;
        internal Color _lowColor;
        internal Color _highColor;
        internal Color _firstColor;
        internal Color _lastColor;
        internal Color _markersColor;

        #region ctor
        /// <summary>
        /// Public creation always starts from the defaults in InitializeSetting.
        /// </summary>
        public SparklineSetting()
        {
            InitializeSetting();
        }

        /// <summary>
        /// Sets only the colors, blank handling, line weight and manual bounds. The Show and
        /// Display flags, IsDateAxis and RightToLeft keep the language default of false, and both
        /// axis types keep the enum value 0.
        /// </summary>
        private void InitializeSetting()
        {
            // The chained assignment evaluates right to left, so all eight colors end up holding
            // the same EmptyInternal value.
            HighColor = LowColor = LastColor = FirstColor = MarkersColor = AxisColor = NegativeColor = SeriesColor = Color.EmptyInternal;
            DisplayBlanksAs = DisplayBlanksAs.Zero;
            LineWeight = 0.75;
            // Both manual bounds start at 0.0, so a new instance reports equal minimum and maximum
            // until a caller sets them.
            ManualMax = ManualMin = 0.0;
        }

        /// <summary>
        /// Only derived classes in the same assembly can call this constructor. A null source falls
        /// back to the same defaults as the public constructor instead of throwing.
        /// </summary>
        private protected SparklineSetting(SparklineSetting setting)
        {
            if(setting == null)
            {
                InitializeSetting();
                // Returning here matters because CopySettingsFrom dereferences its argument and
                // would throw on null.
                return;
            }
            CopySettingsFrom(setting);
        }
        #endregion

        #region public properties
        public Color AxisColor
        {
            get { return _axisColor; }
            set { _axisColor = value; }
        }

        public bool IsDateAxis { get; set; }

        public DisplayBlanksAs DisplayBlanksAs { get; set; }

        public bool DisplayXAxis { get; set; }

        public Color FirstColor
        {
            get { return _firstColor; }
            set { _firstColor = value; }
        }

        public Color LastColor
        {
            get { return _lastColor; }
            set { _lastColor = value; }
        }

        public Color HighColor
        {
            get { return _highColor; }
            set { _highColor = value; }
        }

        public Color LowColor
        {
            get { return _lowColor; }
            set { _lowColor = value; }
        }

        public Color NegativeColor
        {
            get { return _negativeColor; }
            set { _negativeColor = value; }
        }

        public Color MarkersColor
        {
            get { return _markersColor; }
            set { _markersColor = value; }
        }

        public double LineWeight { get; set; }

        public double ManualMax { get; set; }

        public double ManualMin { get; set; }

        public SparkScale MaxAxisType { get; set; }

        public SparkScale MinAxisType { get; set; }

        public bool RightToLeft { get; set; }

        public Color SeriesColor
        {
            get { return _seriesColor; }
            set { _seriesColor = value; }
        }

        public bool ShowFirst { get; set; }

        public bool ShowLast { get; set; }

        public bool ShowHigh { get; set; }

        public bool ShowLow { get; set; }

        public bool ShowNegative { get; set; }

        public bool ShowMarkers { get; set; }

        public bool DisplayHidden { get; set; }
        #endregion

        #region internal methods
        /// <summary>
        /// Copies all 24 public properties through their setters, so afterwards this instance
        /// matches the source on every public property. The argument must not be null, since the
        /// first line dereferences it.
        /// </summary>
        internal void CopySettingsFrom(SparklineSetting sparklineSetting)
        {
            SeriesColor = sparklineSetting.SeriesColor;
            NegativeColor = sparklineSetting.NegativeColor;
            AxisColor = sparklineSetting.AxisColor;
            MarkersColor = sparklineSetting.MarkersColor;
            FirstColor = sparklineSetting.FirstColor;
            LastColor = sparklineSetting.LastColor;
            HighColor = sparklineSetting.HighColor;
            LowColor = sparklineSetting.LowColor;
            DisplayBlanksAs = sparklineSetting.DisplayBlanksAs;
            IsDateAxis = sparklineSetting.IsDateAxis;
            ShowMarkers = sparklineSetting.ShowMarkers;
            ShowHigh = sparklineSetting.ShowHigh;
            ShowLow = sparklineSetting.ShowLow;
            ShowFirst = sparklineSetting.ShowFirst;
            ShowLast = sparklineSetting.ShowLast;
            ShowNegative = sparklineSetting.ShowNegative;
            DisplayXAxis = sparklineSetting.DisplayXAxis;
            DisplayHidden = sparklineSetting.DisplayHidden;
            RightToLeft = sparklineSetting.RightToLeft;
            MinAxisType = sparklineSetting.MinAxisType;
            MaxAxisType = sparklineSetting.MaxAxisType;
            ManualMax = sparklineSetting.ManualMax;
            ManualMin = sparklineSetting.ManualMin;
            LineWeight = sparklineSetting.LineWeight;
        }
        #endregion
    }
}
