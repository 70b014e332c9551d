/*
 * Models sparkline data and settings and converts them to compact JSON by building
 * Newtonsoft.Json.Linq objects by hand. Sparkline3 holds grids of cell values, optional date
 * values, source ranges as CellRange2 and a lazily created SparklineSettings. Its ToJson writes a
 * member only when it is set or differs from its default, and nests CellRange2.ToJson and
 * SparklineSettings.ToJson for the sub-objects. SparklineExItem pairs a name with any
 * IJsonSerializable payload and adds a fixed type name string. CascadeSparkline and
 * CascadeSparklineWrapper only hold data, while ImageSparkline writes its own JSON with the same
 * omit-when-unset pattern.
 */
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Rectangular block of cells given by its top-left row and column and its size; nothing is
    /// validated, so zero or negative counts are stored and serialized as given.
    /// </summary>
    internal class CellRange2 {
        private int row;
        private int column;
        private int rowCount;
        private int columnCount;
        public int Row {
            get {
                return this.row;
            }
            set {
                this.row = value;
            }
        }
        public int Column {
            get {
                return this.column;
            }
            set {
                this.column = value;
            }
        }
        public int RowCount {
            get {
                return this.rowCount;
            }
            set {
                this.rowCount = value;
            }
        }
        public int ColumnCount {
            get {
                return this.columnCount;
            }
            set {
                this.columnCount = value;
            }
        }
        public CellRange2(int row, int column, int rowCount, int columnCount) {
            this.Row = row;
            this.Column = column;
            this.RowCount = rowCount;
            this.ColumnCount = columnCount;
        }
        /// <summary>
        /// Always writes all four numbers, with the column values under the shorter keys "col" and
        /// "colCount"; for example CellRange2(2, 3, 5, 1) gives
        /// {"row":2,"col":3,"rowCount":5,"colCount":1}.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJson() {
            return new Newtonsoft.Json.Linq.JObject() {
                ["row"] = (Newtonsoft.Json.Linq.JToken)this.Row,
                ["col"] = (Newtonsoft.Json.Linq.JToken)this.Column,
                ["rowCount"] = (Newtonsoft.Json.Linq.JToken)this.RowCount,
                ["colCount"] = (Newtonsoft.Json.Linq.JToken)this.ColumnCount };
        }
    }

    /// <summary>
    /// Data for one sparkline: the plotted values, optional date-axis values, the sheet names and
    /// ranges they come from, and the display settings. ToJson and ToJsonString serialize it, and
    /// GetValues and GetDateValues reduce each grid to a flat list.
    /// </summary>
    internal class Sparkline3 : SparklineExValueInfo, IJsonSerializable {
        /// <summary>
        /// Jagged grid indexed as [row][column]. Flatten reads only its first row or its first
        /// column, so any other cells are carried into JSON but never returned by GetValues.
        /// </summary>
        private object[][] values;
        private object[][] dateValues;
        /// <summary>
        /// Stays null until the Setting getter first runs; read the property rather than this field
        /// so the lazy default is applied.
        /// </summary>
        private SparklineSettings setting;
        private bool displayDateAxis;
        private SparkType sparklineType;
        private Orientation2 dateAxisOrientation;
        private string dateAxisDataSheetName;
        private CellRange2 dateAxisData;
        private Orientation2 dataOrientation;
        private string dataSheetName;
        private CellRange2 data;
        public object[][] Values {
            get {
                return this.values;
            }
            set {
                this.values = value;
            }
        }
        public object[][] DateValues {
            get {
                return this.dateValues;
            }
            set {
                this.dateValues = value;
            }
        }
        /// <summary>
        /// The getter creates a default SparklineSettings on first read, so it never returns null.
        /// Assigning null only resets it, and the next read yields fresh defaults. ToJson relies on
        /// this when it calls Setting.IsDefault without a null check.
        /// </summary>
        public SparklineSettings Setting {
            get {
                if (this.setting == null) {
                    this.setting = new SparklineSettings();
                }
                return this.setting;
            }
            set {
                this.setting = value;
            }
        }
        public bool DisplayDateAxis {
            get {
                return this.displayDateAxis;
            }
            set {
                this.displayDateAxis = value;
            }
        }
        public SparkType SparklineType {
            get {
                return this.sparklineType;
            }
            set {
                this.sparklineType = value;
            }
        }
        public Orientation2 DateAxisOrientation {
            get {
                return this.dateAxisOrientation;
            }
            set {
                this.dateAxisOrientation = value;
            }
        }
        public string DateAxisDataSheetName {
            get {
                return this.dateAxisDataSheetName;
            }
            set {
                this.dateAxisDataSheetName = value;
            }
        }
        public CellRange2 DateAxisData {
            get {
                return this.dateAxisData;
            }
            set {
                this.dateAxisData = value;
            }
        }
        public Orientation2 DataOrientation {
            get {
                return this.dataOrientation;
            }
            set {
                this.dataOrientation = value;
            }
        }
        public string DataSheetName {
            get {
                return this.dataSheetName;
            }
            set {
                this.dataSheetName = value;
            }
        }
        public CellRange2 Data {
            get {
                return this.data;
            }
            set {
                this.data = value;
            }
        }
        /// <summary>
        /// The raw type goes to the base constructor first, and is then mapped to the SparkType
        /// stored here. WINLOSSSPARKLINE becomes ColumnStacked100. Any other value,
        /// CASCADESPARKLINE included, throws an ArgumentException whose message is the text "type".
        /// </summary>
        public Sparkline3(SparklineType type)
            : base(type) {
            switch(type) {
                case GrapeCity.Documents.Excel.SparklineType.LINESPARKLINE:
                    this.SparklineType = SparkType.Line;
                    break;

                case GrapeCity.Documents.Excel.SparklineType.COLUMNSPARKLINE:
                    this.SparklineType = SparkType.Column;
                    break;

                case GrapeCity.Documents.Excel.SparklineType.WINLOSSSPARKLINE:
                    this.SparklineType = SparkType.ColumnStacked100;
                    break;

                default:
                    throw new System.ArgumentException("type");
            }
        }
        /// <summary>
        /// Copies each inner array into its own nested JArray and keeps the row structure; for
        /// example {{1, 2}, {3}} becomes [[1,2],[3]]. A null source or a null row makes the foreach
        /// throw NullReferenceException, so ToJson calls this only after checking for null.
        /// </summary>
        private Newtonsoft.Json.Linq.JArray ToJsonArray(object[][] source) {
            Newtonsoft.Json.Linq.JArray w = new Newtonsoft.Json.Linq.JArray();
            foreach (var aj in source) {
                Newtonsoft.Json.Linq.JArray z = new Newtonsoft.Json.Linq.JArray();
                foreach (var ac in aj) {
                    z.Add(ac);
                }
                w.Add(z);
            }
            return w;
        }
        /// <summary>
        /// Renders the JSON from ToJson on one line with no indentation or whitespace between
        /// tokens.
        /// </summary>
        public string ToJsonString() {
            return ((Newtonsoft.Json.Linq.JToken)this.ToJson()).ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// Builds the JSON object key by key and leaves out false flags, null references and
        /// default settings, so a reader must treat a missing key as its default. Only
        /// sparklineType and sparkLineExType are always present.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJson() {
            Newtonsoft.Json.Linq.JObject w = new Newtonsoft.Json.Linq.JObject();
            if (this.Values != null) {
                w["values"] = (Newtonsoft.Json.Linq.JToken)(this.ToJsonArray(this.Values));
            }
            if (this.DateValues != null) {
                w["dateValues"] = (Newtonsoft.Json.Linq.JToken)(this.ToJsonArray(this.DateValues));
            }
            // The setting object is written only when at least one setting differs from its
            // default. Because the getter creates defaults on demand, this may allocate a settings
            // object on an instance that never had one.
            if (!this.Setting.IsDefault()) {
                w["setting"] = (Newtonsoft.Json.Linq.JToken)this.Setting.ToJson();
            }
            // A false flag is omitted instead of being written as false.
            if (this.DisplayDateAxis == true) {
                w["displayDateAxis"] = (Newtonsoft.Json.Linq.JToken)this.DisplayDateAxis;
            }
            // Written as the enum's underlying number, so reordering or renumbering SparkType
            // members changes the JSON output.
            w["sparklineType"] = (Newtonsoft.Json.Linq.JToken)(int)this.SparklineType;
            // The orientation depends on whether DateValues exists, not on DateAxisData. A range
            // with no value grid is therefore written without an orientation.
            if (this.DateValues != null) {
                w["dateAxisOrientation"] = (Newtonsoft.Json.Linq.JToken)(int)this.DateAxisOrientation;
            }
            if (this.DateAxisDataSheetName != null) {
                w["dateAxisDataSheetName"] = (Newtonsoft.Json.Linq.JToken)this.DateAxisDataSheetName;
            }
            if (this.DateAxisData != null) {
                w["dateAxisData"] = (Newtonsoft.Json.Linq.JToken)(this.DateAxisData.ToJson());
            }
            // Like the date axis, dataOrientation follows Values rather than the Data range.
            if (this.Values != null) {
                w["dataOrientation"] = (Newtonsoft.Json.Linq.JToken)(int)this.DataOrientation;
            }
            if (this.DataSheetName != null) {
                w["dataSheetName"] = (Newtonsoft.Json.Linq.JToken)this.DataSheetName;
            }
            if (this.Data != null) {
                w["data"] = (Newtonsoft.Json.Linq.JToken)(this.Data.ToJson());
            }
            // The base class's Owner value is written as an integer, which requires Owner to be an
            // enum or another type with an explicit int conversion.
            w["sparkLineExType"] = (Newtonsoft.Json.Linq.JToken)(int)base.Owner;
            return w;
        }
        /// <summary>
        /// Returns null when Values is null; otherwise returns a new list of one row or one column,
        /// as chosen by DataOrientation.
        /// </summary>
        public System.Collections.Generic.List<object> GetValues() {
            return Sparkline3.Flatten(this.Values, this.DataOrientation);
        }
        /// <summary>
        /// Same as GetValues, but reads DateValues with DateAxisOrientation, and returns null when
        /// there are no date values.
        /// </summary>
        public System.Collections.Generic.List<object> GetDateValues() {
            return Sparkline3.Flatten(this.DateValues, this.DateAxisOrientation);
        }
        /// <summary>
        /// Horizontal takes the whole first row; any other orientation takes the first cell of
        /// every row. For {{1,2,3},{4,5,6}}, Horizontal gives [1,2,3] and the other gives [1,4]. An
        /// empty outer array throws IndexOutOfRangeException when Horizontal and gives an empty
        /// list otherwise. A row with no cells throws in the vertical case.
        /// </summary>
        private static System.Collections.Generic.List<object> Flatten(object[][] source, Orientation2 orientation) {
            if (source == null) {
                return null;
            }
            System.Collections.Generic.List<object> w = new System.Collections.Generic.List<object>();
            if (orientation == Orientation2.Horizontal) {
                w.AddRange(source[0]);
            } else {
                for (int x = 0;x < source.Length;x++) {
                    w.Add(source[x][0]);
                }
            }
            return w;
        }
    }

    /// <summary>
    /// Display options for a sparkline. Every field starts at the value of its matching Default*
    /// static. IsDefault and ToJson compare against those statics, so a field initializer and its
    /// static must be changed together, or a fresh instance stops counting as default.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute(ItemNullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    internal class SparklineSettings {
        /// <summary>
        /// These initial strings repeat the Default* statics below. Comparisons are exact and
        /// case-sensitive, so "#a52a2a" is not treated as equal to DefaultNegativeColor.
        /// </summary>
        private string seriesColor = "#244062";
        private string negativeColor = "#A52A2A";
        private string axisColor = "#000000";
        private string markersColor = "#244062";
        private string firstMarkerColor = "#95B3D7";
        private string lastMarkerColor = "#95B3D7";
        private string highMarkerColor = "#0000FF";
        private string lowMarkerColor = "#0000FF";
        private double lineWeight = 1;
        private bool showMarkers;
        private bool showHigh;
        private bool showLow;
        private bool showFirst;
        private bool showLast;
        private bool showNegative;
        private DisplayBlanksAs displayEmptyCellsAs = DisplayBlanksAs.NotPlotted;
        private bool displayHidden;
        /// <summary>
        /// ManualMax and ManualMin are written by ToJson only when the matching axis type is not
        /// the default, but IsDefault checks them in every case.
        /// </summary>
        private double manualMax;
        private double manualMin;
        private SparkScale maxAxisType = SparkScale.SparkScaleSingle;
        private SparkScale minAxisType = SparkScale.SparkScaleSingle;
        private bool rightToLeft;
        /// <summary>
        /// Read in the shown code only by IsDefault. ToJson writes no key for it, so a true value
        /// can make Sparkline3 add a setting object that contains no keys.
        /// </summary>
        private bool hasExtraSettings;
        public static readonly string DefaultSeriesColor = "#244062";
        public static readonly string DefaultNegativeColor = "#A52A2A";
        public static readonly string DefaultAxisColor = "#000000";
        public static readonly string DefaultMarkersColor = "#244062";
        public static readonly string DefaultFirstMarkerColor = "#95B3D7";
        public static readonly string DefaultLastMarkerColor = "#95B3D7";
        public static readonly string DefaultHighMarkerColor = "#0000FF";
        public static readonly string DefaultLowMarkerColor = "#0000FF";
        public static readonly double DefaultLineWeight = 1;
        public static readonly DisplayBlanksAs DefaultDisplayBlanksAs = DisplayBlanksAs.NotPlotted;
        public static readonly SparkScale DefaultScale = SparkScale.SparkScaleSingle;
        public string SeriesColor {
            get {
                return this.seriesColor;
            }
            set {
                this.seriesColor = value;
            }
        }
        public string NegativeColor {
            get {
                return this.negativeColor;
            }
            set {
                this.negativeColor = value;
            }
        }
        public string AxisColor {
            get {
                return this.axisColor;
            }
            set {
                this.axisColor = value;
            }
        }
        public string MarkersColor {
            get {
                return this.markersColor;
            }
            set {
                this.markersColor = value;
            }
        }
        public string FirstMarkerColor {
            get {
                return this.firstMarkerColor;
            }
            set {
                this.firstMarkerColor = value;
            }
        }
        public string LastMarkerColor {
            get {
                return this.lastMarkerColor;
            }
            set {
                this.lastMarkerColor = value;
            }
        }
        public string HighMarkerColor {
            get {
                return this.highMarkerColor;
            }
            set {
                this.highMarkerColor = value;
            }
        }
        public string LowMarkerColor {
            get {
                return this.lowMarkerColor;
            }
            set {
                this.lowMarkerColor = value;
            }
        }
        public double LineWeight {
            get {
                return this.lineWeight;
            }
            set {
                this.lineWeight = value;
            }
        }
        public bool ShowMarkers {
            get {
                return this.showMarkers;
            }
            set {
                this.showMarkers = value;
            }
        }
        public bool ShowHigh {
            get {
                return this.showHigh;
            }
            set {
                this.showHigh = value;
            }
        }
        public bool ShowLow {
            get {
                return this.showLow;
            }
            set {
                this.showLow = value;
            }
        }
        public bool ShowFirst {
            get {
                return this.showFirst;
            }
            set {
                this.showFirst = value;
            }
        }
        public bool ShowLast {
            get {
                return this.showLast;
            }
            set {
                this.showLast = value;
            }
        }
        public bool ShowNegative {
            get {
                return this.showNegative;
            }
            set {
                this.showNegative = value;
            }
        }
        public DisplayBlanksAs DisplayEmptyCellsAs {
            get {
                return this.displayEmptyCellsAs;
            }
            set {
                this.displayEmptyCellsAs = value;
            }
        }
        public bool DisplayHidden {
            get {
                return this.displayHidden;
            }
            set {
                this.displayHidden = value;
            }
        }
        public double ManualMax {
            get {
                return this.manualMax;
            }
            set {
                this.manualMax = value;
            }
        }
        public double ManualMin {
            get {
                return this.manualMin;
            }
            set {
                this.manualMin = value;
            }
        }
        public SparkScale MaxAxisType {
            get {
                return this.maxAxisType;
            }
            set {
                this.maxAxisType = value;
            }
        }
        public SparkScale MinAxisType {
            get {
                return this.minAxisType;
            }
            set {
                this.minAxisType = value;
            }
        }
        public bool RightToLeft {
            get {
                return this.rightToLeft;
            }
            set {
                this.rightToLeft = value;
            }
        }
        public bool HasExtraSettings {
            get {
                return this.hasExtraSettings;
            }
            set {
                this.hasExtraSettings = value;
            }
        }
        /// <summary>
        /// Returns true only when every field equals its default, booleans are false and both
        /// manual bounds are 0. Colors are checked with DefaultX.Equals(value), so a null color
        /// returns false instead of throwing. Because ManualMax, ManualMin and HasExtraSettings
        /// count here but are only partly written by ToJson, a non-default result does not
        /// guarantee that ToJson writes any key.
        /// </summary>
        public bool IsDefault() {
            if (SparklineSettings.DefaultSeriesColor.Equals(this.SeriesColor) && SparklineSettings.DefaultNegativeColor.Equals(this.NegativeColor) && SparklineSettings.DefaultAxisColor.Equals(this.AxisColor) && SparklineSettings.DefaultMarkersColor.Equals(this.MarkersColor) && SparklineSettings.DefaultFirstMarkerColor.Equals(this.FirstMarkerColor) && SparklineSettings.DefaultLastMarkerColor.Equals(this.LastMarkerColor) && SparklineSettings.DefaultHighMarkerColor.Equals(this.HighMarkerColor) && SparklineSettings.DefaultLowMarkerColor.Equals(this.LowMarkerColor) && SparklineSettings.DefaultLineWeight == this.LineWeight && this.ShowMarkers == false && this.ShowHigh == false && this.ShowLow == false && this.ShowFirst == false && this.ShowLast == false && this.ShowNegative == false && (SparklineSettings.DefaultDisplayBlanksAs.Equals(this.DisplayEmptyCellsAs) && this.DisplayHidden == false && this.ManualMax == 0 && this.ManualMin == 0) && (SparklineSettings.DefaultScale.Equals(this.MaxAxisType) && SparklineSettings.DefaultScale.Equals(this.MinAxisType) && this.RightToLeft == false && this.HasExtraSettings == false)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes only values that differ from the defaults. For strings, != compares contents, so
        /// a null color counts as different and its key is written. A fresh instance with only
        /// ShowHigh set to true gives {"showHigh":true}.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJson() {
            Newtonsoft.Json.Linq.JObject bg = new Newtonsoft.Json.Linq.JObject();
            if (this.SeriesColor != SparklineSettings.DefaultSeriesColor) {
                bg["seriesColor"] = (Newtonsoft.Json.Linq.JToken)this.SeriesColor;
            }
            if (this.NegativeColor != SparklineSettings.DefaultNegativeColor) {
                bg["negativeColor"] = (Newtonsoft.Json.Linq.JToken)this.NegativeColor;
            }
            if (this.AxisColor != SparklineSettings.DefaultAxisColor) {
                bg["axisColor"] = (Newtonsoft.Json.Linq.JToken)this.AxisColor;
            }
            if (this.MarkersColor != SparklineSettings.DefaultMarkersColor) {
                bg["markersColor"] = (Newtonsoft.Json.Linq.JToken)this.MarkersColor;
            }
            if (this.FirstMarkerColor != SparklineSettings.DefaultFirstMarkerColor) {
                bg["firstMarkerColor"] = (Newtonsoft.Json.Linq.JToken)this.FirstMarkerColor;
            }
            if (this.LastMarkerColor != SparklineSettings.DefaultLastMarkerColor) {
                bg["lastMarkerColor"] = (Newtonsoft.Json.Linq.JToken)this.LastMarkerColor;
            }
            if (this.HighMarkerColor != SparklineSettings.DefaultHighMarkerColor) {
                bg["highMarkerColor"] = (Newtonsoft.Json.Linq.JToken)this.HighMarkerColor;
            }
            if (this.LowMarkerColor != SparklineSettings.DefaultLowMarkerColor) {
                bg["lowMarkerColor"] = (Newtonsoft.Json.Linq.JToken)this.LowMarkerColor;
            }
            // Exact double comparison: a weight of 1.0000001 is written, and only exactly 1 is
            // omitted.
            if (this.LineWeight != SparklineSettings.DefaultLineWeight) {
                bg["lineWeight"] = (Newtonsoft.Json.Linq.JToken)this.LineWeight;
            }
            if (this.ShowMarkers == true) {
                bg["showMarkers"] = (Newtonsoft.Json.Linq.JToken)this.ShowMarkers;
            }
            if (this.ShowHigh == true) {
                bg["showHigh"] = (Newtonsoft.Json.Linq.JToken)this.ShowHigh;
            }
            if (this.ShowLow == true) {
                bg["showLow"] = (Newtonsoft.Json.Linq.JToken)this.ShowLow;
            }
            if (this.ShowFirst == true) {
                bg["showFirst"] = (Newtonsoft.Json.Linq.JToken)this.ShowFirst;
            }
            if (this.ShowLast == true) {
                bg["showLast"] = (Newtonsoft.Json.Linq.JToken)this.ShowLast;
            }
            if (this.ShowNegative == true) {
                bg["showNegative"] = (Newtonsoft.Json.Linq.JToken)this.ShowNegative;
            }
            // The enum is written as its underlying integer, not its name.
            if (this.DisplayEmptyCellsAs != SparklineSettings.DefaultDisplayBlanksAs) {
                bg["displayEmptyCellsAs"] = (Newtonsoft.Json.Linq.JToken)(int)this.DisplayEmptyCellsAs;
            }
            if (this.DisplayHidden == true) {
                bg["displayHidden"] = (Newtonsoft.Json.Linq.JToken)this.DisplayHidden;
            }
            // A non-default axis type writes the coded type and the manual bound together. With
            // the default scale, neither key appears, whatever ManualMax holds.
            if (this.MaxAxisType != SparklineSettings.DefaultScale) {
                bg["maxAxisType"] = (Newtonsoft.Json.Linq.JToken)SparklineSettings.GetAxisTypeValue(this.MaxAxisType);
                bg["manualMax"] = (Newtonsoft.Json.Linq.JToken)this.ManualMax;
            }
            if (this.MinAxisType != SparklineSettings.DefaultScale) {
                bg["minAxisType"] = (Newtonsoft.Json.Linq.JToken)SparklineSettings.GetAxisTypeValue(this.MinAxisType);
                bg["manualMin"] = (Newtonsoft.Json.Linq.JToken)this.ManualMin;
            }
            if (this.RightToLeft == true) {
                bg["rightToLeft"] = (Newtonsoft.Json.Linq.JToken)this.RightToLeft;
            }
            return bg;
        }
        /// <summary>
        /// Maps SparkScaleCustom to 2 and every other scale, including any value besides the two
        /// named ones, to 0.
        /// </summary>
        private static int GetAxisTypeValue(SparkScale scale) {
            if (SparkScale.SparkScaleCustom.Equals(scale)) {
                return 2;
            }
            return 0;
        }
    }

    /// <summary>
    /// Data for a cascade sparkline that passes CASCADESPARKLINE to its base type. The arrays start
    /// empty rather than null, but the constructor stores whatever values array it is given, so
    /// passing null leaves Values null. The attribute tells Newtonsoft's serializer to skip null
    /// members when it serializes this class through reflection.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute(ItemNullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    internal class CascadeSparkline : SparklineExValueInfo {
        private double[] values = System.Array.Empty<double>();
        private double startValue;
        private string[] owner = System.Array.Empty<string>();
        private double? extensionName;
        private double? minValue;
        private string positiveColor = "#8CBF64";
        private string negativeColor = "#D6604D";
        private bool includeTotal;
        private string[] dataLabels = System.Array.Empty<string>();
        private string labelFormat;
        /// <summary>
        /// Keeps the caller's array reference itself, so later changes the caller makes to the
        /// array are visible through Values.
        /// </summary>
        public CascadeSparkline(double[] values, double startValue)
            : base(SparklineType.CASCADESPARKLINE) {
            this.values = values;
            this.startValue = startValue;
        }
        public double[] Values {
            get {
                return this.values;
            }
            set {
                this.values = value;
            }
        }
        public double StartValue {
            get {
                return this.startValue;
            }
            set {
                this.startValue = value;
            }
        }
        public string[] Owner {
            get {
                return this.owner;
            }
            set {
                this.owner = value;
            }
        }
        public double? ExtensionName {
            get {
                return this.extensionName;
            }
            set {
                this.extensionName = value;
            }
        }
        public double? MinValue {
            get {
                return this.minValue;
            }
            set {
                this.minValue = value;
            }
        }
        public string PositiveColor {
            get {
                return this.positiveColor;
            }
            set {
                this.positiveColor = value;
            }
        }
        public string NegativeColor {
            get {
                return this.negativeColor;
            }
            set {
                this.negativeColor = value;
            }
        }
        public bool IncludeTotal {
            get {
                return this.includeTotal;
            }
            set {
                this.includeTotal = value;
            }
        }
        public string[] DataLabels {
            get {
                return this.dataLabels;
            }
            set {
                this.dataLabels = value;
            }
        }
        public string LabelFormat {
            get {
                return this.labelFormat;
            }
            set {
                this.labelFormat = value;
            }
        }
    }

    /// <summary>
    /// Named wrapper that serializes any IJsonSerializable payload together with a fixed type name
    /// string.
    /// </summary>
    internal class SparklineExItem : ExtensionItemBase {
        private string name;
        private IJsonSerializable value;
        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
        public IJsonSerializable Value {
            get {
                return this.value;
            }
            set {
                this.value = value;
            }
        }
        /// <summary>
        /// Neither argument is checked; a null value only fails later, when ToJsonObject calls
        /// Value.ToJson.
        /// </summary>
        public SparklineExItem(string name, IJsonSerializable value) {
            this.Value = value;
            this.Name = name;
        }
        /// <summary>
        /// Static constant text, identical to CascadeSparklineWrapper.TypeNameValue, so both
        /// containers label their payloads the same way.
        /// </summary>
        public static string TypeName {
            get {
                return "SparklineExValue";
            }
        }
        /// <summary>
        /// Produces {"name":..., "value":{...}, "typeName":"SparklineExValue"}. The value is the
        /// payload's own ToJson object, so with a Sparkline3 payload it follows that class's rules
        /// for omitting keys.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJsonObject() {
            return new Newtonsoft.Json.Linq.JObject() {
                ["name"] = (Newtonsoft.Json.Linq.JToken)this.Name,
                ["value"] = (Newtonsoft.Json.Linq.JToken)this.Value.ToJson(),
                ["typeName"] = (Newtonsoft.Json.Linq.JToken)SparklineExItem.TypeName };
        }
        /// <summary>
        /// The same object rendered on one line without indentation.
        /// </summary>
        public string ToJsonString() {
            return ((Newtonsoft.Json.Linq.JToken)this.ToJsonObject()).ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>
    /// Holds a CascadeSparkline with a kind string and a type name. It has no ToJson method, so it
    /// is serialized through its public properties, and the attribute tells Newtonsoft to leave out
    /// members that are null.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute(ItemNullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    internal class CascadeSparklineWrapper {
        private string sparklineKind;
        private CascadeSparkline sparkline;
        private const string TypeNameValue = "SparklineExValue";

        /// <summary>
        /// Sets the kind to "CASCADESPARKLINE". It can be changed later through SparklineKind, but
        /// the type name is fixed.
        /// </summary>
        public CascadeSparklineWrapper(CascadeSparkline sparkline) {
            this.sparkline = sparkline;
            this.sparklineKind = "CASCADESPARKLINE";
        }
        public string SparklineKind {
            get {
                return this.sparklineKind;
            }
            set {
                this.sparklineKind = value;
            }
        }
        public CascadeSparkline Sparkline {
            get {
                return this.sparkline;
            }
            set {
                this.sparkline = value;
            }
        }
        /// <summary>
        /// Get-only, and it always returns the constant, so this member cannot be changed per
        /// instance.
        /// </summary>
        public string TypeName {
            get {
                return TypeNameValue;
            }
        }
    }

    /// <summary>
    /// Describes an image sparkline that is given either by a URL or by inline base64 data, with an
    /// optional size and alt text.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute(ItemNullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    internal class ImageSparkline : IJsonSerializable {
        private string url;
        private string imageBase64Data;
        /// <summary>
        /// Always serialized, even when it is 0, unlike the other image fields.
        /// </summary>
        private int drawType;
        private double? height;
        private double? width;
        private string altText;
        public string Url {
            get {
                return this.url;
            }
            set {
                this.url = value;
            }
        }
        public string ImageBase64Data {
            get {
                return this.imageBase64Data;
            }
            set {
                this.imageBase64Data = value;
            }
        }
        public int DrawType {
            get {
                return this.drawType;
            }
            set {
                this.drawType = value;
            }
        }
        public double? Height {
            get {
                return this.height;
            }
            set {
                this.height = value;
            }
        }
        public double? Width {
            get {
                return this.width;
            }
            set {
                this.width = value;
            }
        }
        public string AltText {
            get {
                return this.altText;
            }
            set {
                this.altText = value;
            }
        }
        /// <summary>
        /// Adds string keys only when they are non-null and size keys only when the nullable has a
        /// value, so an empty instance gives {"drawType":0}. When set, imageBase64Data is written
        /// before url.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJson() {
            Newtonsoft.Json.Linq.JObject m = new Newtonsoft.Json.Linq.JObject();
            if (this.ImageBase64Data != null) {
                m["imageBase64Data"] = (Newtonsoft.Json.Linq.JToken)this.ImageBase64Data;
            }
            if (this.Url != null) {
                m["url"] = (Newtonsoft.Json.Linq.JToken)this.Url;
            }
            m["drawType"] = (Newtonsoft.Json.Linq.JToken)this.DrawType;
            if (this.Height.HasValue) {
                m["height"] = (Newtonsoft.Json.Linq.JToken)this.Height;
            }
            if (this.Width.HasValue) {
                m["width"] = (Newtonsoft.Json.Linq.JToken)this.Width;
            }
            if (this.AltText != null) {
                m["altText"] = (Newtonsoft.Json.Linq.JToken)this.AltText;
            }
            return m;
        }
    }
}
