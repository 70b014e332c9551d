/*
 * Exposes a flat set of nullable properties backed by thirteen small holder objects, each created
 * only when one of its properties is first set, so a getter reads null until its holder has been
 * written. Cells is a list of ConditionalSpec entries kept in axisOptions. BuildSelectItems or
 * BuildComboItems turns Cells into a cached list of items, and SyncCells writes whichever cached
 * list exists back into Cells. The expected order is to build a list, edit the returned list in
 * place, then call SyncCells. The caches are filled once and do not follow later changes to Cells.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    internal class ColumnSpec
    {
        /// <summary>
        /// Each holder below stays null until a setter of this class writes to it. Assigning null
        /// still creates the holder, so after Width = null the chartOptions object exists and all
        /// its members are null.
        /// </summary>
        private ChartOptions chartOptions;
        private CellFormat cellFormat;
        private ConditionalRule conditionalRule;
        private AxisOptions axisOptions;
        private DocumentProperties2 documentProperties;
        private LegendEntry legendEntry;
        private LevelledText levelledText;
        private KeyPair keyPair;
        private StyleSettings styleSettings;
        private string identifier;
        /// <summary>
        /// Cache filled by BuildSelectItems. Once it is non-null, SyncCells writes it back into
        /// Cells and ignores SelectFieldValueList.
        /// </summary>
        private List<SelectFieldItem> SelectFieldItemList;
        /// <summary>
        /// Cache filled by BuildComboItems, holding ComboBoxCellItem objects mixed with plain
        /// double, string or bool values. SyncCells reads it only when SelectFieldItemList is null.
        /// </summary>
        private List<object> SelectFieldValueList;
        private KeyFlag keyFlag;
        private StyleDefinition3 styleDefinition;
        private ChartStyle chartStyle;
        private ShapeFormat shapeFormat;
        /// <summary>
        /// Read and replaced only through Extras; no other member of the class uses it.
        /// </summary>
        private JObject _ExtendProperties;

        /// <summary>
        /// Left, Top, Width, Height, Caption and Tooltip all share chartOptions. Caption reads its
        /// Footer member and Tooltip its Caption member, so those two values are stored separately.
        /// </summary>
        public double? Left { get => chartOptions?.Left; set { if (chartOptions == null) chartOptions = new ChartOptions(); chartOptions.Left = value; } }
        public double? Top { get => chartOptions?.Top; set { if (chartOptions == null) chartOptions = new ChartOptions(); chartOptions.Top = value; } }
        public double? Width { get => chartOptions?.Width; set { if (chartOptions == null) chartOptions = new ChartOptions(); chartOptions.Width = value; } }
        public double? Height { get => chartOptions?.Height; set { if (chartOptions == null) chartOptions = new ChartOptions(); chartOptions.Height = value; } }
        public string Caption { get => chartOptions?.Footer; set { if (chartOptions == null) chartOptions = new ChartOptions(); chartOptions.Footer = value; } }
        /// <summary>
        /// Prefix, Suffix, Format and Level share cellFormat; the other members of CellFormat
        /// cannot be reached through this class.
        /// </summary>
        public string Prefix { get => cellFormat?.Prefix; set { if (cellFormat == null) cellFormat = new CellFormat(); cellFormat.Prefix = value; } }
        public string Suffix { get => cellFormat?.Suffix; set { if (cellFormat == null) cellFormat = new CellFormat(); cellFormat.Suffix = value; } }
        public string Format { get => cellFormat?.Format; set { if (cellFormat == null) cellFormat = new CellFormat(); cellFormat.Format = value; } }
        public int? Level { get => cellFormat?.Level; set { if (cellFormat == null) cellFormat = new CellFormat(); cellFormat.Level = value; } }
        /// <summary>
        /// Font, Color, Pattern, Alignment and Wrap share conditionalRule and map onto its Caption,
        /// TextTrue, TextIndeterminate, TextFalse and IsThreeState members, in that order.
        /// </summary>
        public JsonTableData Font { get => conditionalRule?.Caption; set { if (conditionalRule == null) conditionalRule = new ConditionalRule(); conditionalRule.Caption = value; } }
        public string Color { get => conditionalRule?.TextTrue; set { if (conditionalRule == null) conditionalRule = new ConditionalRule(); conditionalRule.TextTrue = value; } }
        public string Pattern { get => conditionalRule?.TextIndeterminate; set { if (conditionalRule == null) conditionalRule = new ConditionalRule(); conditionalRule.TextIndeterminate = value; } }
        public string Alignment { get => conditionalRule?.TextFalse; set { if (conditionalRule == null) conditionalRule = new ConditionalRule(); conditionalRule.TextFalse = value; } }
        public bool? Wrap { get => conditionalRule?.IsThreeState; set { if (conditionalRule == null) conditionalRule = new ConditionalRule(); conditionalRule.IsThreeState = value; } }
        /// <summary>
        /// axisOptions backs MinValue, MaxValue, Required and Order here, and also Cells and Hidden
        /// further down. Setting any one of them creates the holder the others read from.
        /// </summary>
        public int? MinValue { get => axisOptions?.Size; set { if (axisOptions == null) axisOptions = new AxisOptions(); axisOptions.Size = value; } }
        public int? MaxValue { get => axisOptions?.Weight; set { if (axisOptions == null) axisOptions = new AxisOptions(); axisOptions.Weight = value; } }
        public bool? Required { get => axisOptions?.Bold; set { if (axisOptions == null) axisOptions = new AxisOptions(); axisOptions.Bold = value; } }
        public int? Order { get => axisOptions?.Spacing; set { if (axisOptions == null) axisOptions = new AxisOptions(); axisOptions.Spacing = value; } }
        public string Title { get => documentProperties?.Face; set { if (documentProperties == null) documentProperties = new DocumentProperties2(); documentProperties.Face = value; } }
        public string Subtitle { get => documentProperties?.Script; set { if (documentProperties == null) documentProperties = new DocumentProperties2(); documentProperties.Script = value; } }
        public string Note { get => documentProperties?.Language; set { if (documentProperties == null) documentProperties = new DocumentProperties2(); documentProperties.Language = value; } }
        public int? Count { get => documentProperties?.Points; set { if (documentProperties == null) documentProperties = new DocumentProperties2(); documentProperties.Points = value; } }
        public string Placeholder { get => documentProperties?.Anchor; set { if (documentProperties == null) documentProperties = new DocumentProperties2(); documentProperties.Anchor = value; } }
        public bool? Visible { get => documentProperties?.Wrap; set { if (documentProperties == null) documentProperties = new DocumentProperties2(); documentProperties.Wrap = value; } }
        public ShapeData Fill { get => legendEntry?.Mode; set { if (legendEntry == null) legendEntry = new LegendEntry(); legendEntry.Mode = value; } }
        /// <summary>
        /// NumberFormat and DisplayFormat both read and write legendEntry.Primary, so assigning one
        /// replaces the value the other returns.
        /// </summary>
        public ListGroup NumberFormat { get => legendEntry?.Primary; set { if (legendEntry == null) legendEntry = new LegendEntry(); legendEntry.Primary = value; } }
        public ListGroup DisplayFormat { get => legendEntry?.Primary; set { if (legendEntry == null) legendEntry = new LegendEntry(); legendEntry.Primary = value; } }
        public int? IndentLevel { get => levelledText?.Level; set { if (levelledText == null) levelledText = new LevelledText(); levelledText.Level = value; } }
        public string Description { get => keyPair?.Value; set { if (keyPair == null) keyPair = new KeyPair(); keyPair.Value = value; } }

        /// <summary>
        /// Creates styleSettings on first use. The setters for Value, Ordinal, Selected,
        /// Background, X, Y and Index call it before they write.
        /// </summary>
        private void EnsureStyleSettings()
        {
            if (styleSettings == null)
                styleSettings = new StyleSettings();
        }

        public DoubleOrTextValue Value { get => styleSettings?.Fill; set { EnsureStyleSettings(); styleSettings.Fill = value; } }
        public int? Ordinal { get => styleSettings?.Count; set { EnsureStyleSettings(); styleSettings.Count = value; } }
        public bool? Selected { get => styleSettings?.Enabled; set { EnsureStyleSettings(); styleSettings.Enabled = value; } }
        /// <summary>
        /// Both build methods read Cells and SyncCells replaces it. Assigning Cells directly clears
        /// neither cached list, so a later build call still returns the list built before.
        /// </summary>
        public IReadOnlyList<ConditionalSpec> Cells { get => axisOptions?.Rules; set { if (axisOptions == null) axisOptions = new AxisOptions(); axisOptions.Rules = value; } }
        public MarginSize Background { get => styleSettings?.Margin; set { EnsureStyleSettings(); styleSettings.Margin = value; } }
        public double? X { get => styleSettings?.Width; set { EnsureStyleSettings(); styleSettings.Width = value; } }
        public double? Y { get => styleSettings?.Height; set { EnsureStyleSettings(); styleSettings.Height = value; } }
        public string Tooltip { get => chartOptions?.Caption; set { if (chartOptions == null) chartOptions = new ChartOptions(); chartOptions.Caption = value; } }
        public int? Index { get => styleSettings?.Index; set { EnsureStyleSettings(); styleSettings.Index = value; } }
        public string Identifier { get => identifier; set => identifier = value; }

        /// <summary>
        /// On the first call, converts each Cells entry to a SelectFieldItem; every later call
        /// returns that same cached list even if Cells has changed. With Cells null the result is
        /// an empty list, which is still cached.
        /// </summary>
        public IList<SelectFieldItem> BuildSelectItems()
        {
            if (SelectFieldItemList == null)
            {
                SelectFieldItemList = new List<SelectFieldItem>();
                if (Cells != null)
                {
                    foreach (ConditionalSpec item in Cells)
                    {
                        // An entry without a Rule holds a plain value, taken in the order
                        // BuildComboItems uses; it becomes an item with that value and no text.
                        // Entries with no value at all are dropped.
                        if (item.Rule == null)
                        {
                            // Threshold is chosen first, then Name, then Flag. Boxing a Flag that
                            // has no value gives null, so an entry with none of the three fails
                            // the check below.
                            object plain = item.Threshold.HasValue ? (object)item.Threshold.Value : item.Name ?? (object)item.Flag;
                            if (plain != null)
                                SelectFieldItemList.Add(new SelectFieldItem() { Value = plain });
                            continue;
                        }
                        // An entry with a Rule always yields an item; when Rule.Value is null,
                        // only Text is set.
                        SelectFieldItem sf = new SelectFieldItem() { Text = item.Rule.Text };
                        if (item.Rule.Value != null)
                        {
                            // When both parts are set, the text wins because it is assigned
                            // second: DoubleValue 2 with TextValue "two" gives Value "two".
                            if (item.Rule.Value.DoubleValue.HasValue)
                                sf.Value = item.Rule.Value.DoubleValue.Value;
                            if (item.Rule.Value.TextValue != null)
                                sf.Value = item.Rule.Value.TextValue;
                        }
                        SelectFieldItemList.Add(sf);
                    }
                }
            }
            return SelectFieldItemList;
        }

        /// <summary>
        /// Builds the list once, using ComboBoxCellItem objects for Rule entries and raw values for
        /// plain entries, and returns the cached list on later calls. SyncCells reads this list
        /// back only if BuildSelectItems was never called.
        /// </summary>
        public IList<object> BuildComboItems()
        {
            if (SelectFieldValueList == null)
            {
                SelectFieldValueList = new List<object>();
                if (Cells != null)
                {
                    foreach (var item in Cells)
                    {
                        object jd = null;
                        if (item.Rule != null)
                        {
                            ComboBoxCellItem cb = new ComboBoxCellItem() { Text = item.Rule.Text };
                            if (item.Rule.Value != null)
                            {
                                // As in BuildSelectItems, a TextValue overrides a DoubleValue
                                // assigned just before it.
                                if (item.Rule.Value.DoubleValue.HasValue)
                                    cb.Value = item.Rule.Value.DoubleValue.Value;
                                if (item.Rule.Value.TextValue != null)
                                    cb.Value = item.Rule.Value.TextValue;
                            }
                            jd = cb;
                        }
                        else if (item.Threshold.HasValue)
                            jd = item.Threshold.Value;
                        else if (item.Name != null)
                            jd = item.Name;
                        else if (item.Flag.HasValue)
                            jd = item.Flag.Value;
                        // An entry with no Rule, Threshold, Name or Flag leaves jd null and is
                        // skipped, so the list can be shorter than Cells. For three entries with
                        // an empty one in the middle, two values come back.
                        if (jd != null)
                            SelectFieldValueList.Add(jd);
                    }
                }
            }
            return SelectFieldValueList;
        }

        /// <summary>
        /// Protected is the only property stored in keyFlag; Hidden on the next line is stored in
        /// axisOptions beside the Cells list.
        /// </summary>
        public bool? Protected { get => keyFlag?.Enabled; set { if (keyFlag == null) keyFlag = new KeyFlag(); keyFlag.Enabled = value; } }
        public bool? Hidden { get => axisOptions?.Italic; set { if (axisOptions == null) axisOptions = new AxisOptions(); axisOptions.Italic = value; } }
        public IndexedRef BorderLeft { get => styleDefinition?.Top; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Top = value; } }
        public IndexedRef BorderRight { get => styleDefinition?.Bottom; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Bottom = value; } }
        public IndexedRef BorderTop { get => styleDefinition?.Left; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Left = value; } }
        public IndexedRef BorderBottom { get => styleDefinition?.Right; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Right = value; } }
        public IndexedRef BorderDiagonal { get => styleDefinition?.Diagonal; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Diagonal = value; } }
        public bool? DiagonalUp { get => styleDefinition?.Bold; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Bold = value; } }
        public bool? DiagonalDown { get => styleDefinition?.Italic; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Italic = value; } }
        public bool? Outline { get => styleDefinition?.Underline; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Underline = value; } }
        public bool? Shadow { get => styleDefinition?.Strike; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Strike = value; } }
        public bool? Hyperlink { get => styleDefinition?.Shadow; set { if (styleDefinition == null) styleDefinition = new StyleDefinition3(); styleDefinition.Shadow = value; } }
        /// <summary>
        /// BorderColor, OuterLeft, OuterRight, OuterTop and ShowBorders share chartStyle.
        /// </summary>
        public string BorderColor { get => chartStyle?.Kind; set { if (chartStyle == null) chartStyle = new ChartStyle(); chartStyle.Kind = value; } }
        public IndexedRef OuterLeft { get => chartStyle?.Start; set { if (chartStyle == null) chartStyle = new ChartStyle(); chartStyle.Start = value; } }
        public IndexedRef OuterRight { get => chartStyle?.Middle; set { if (chartStyle == null) chartStyle = new ChartStyle(); chartStyle.Middle = value; } }
        public IndexedRef OuterTop { get => chartStyle?.End; set { if (chartStyle == null) chartStyle = new ChartStyle(); chartStyle.End = value; } }
        public bool? ShowBorders { get => chartStyle?.Visible; set { if (chartStyle == null) chartStyle = new ChartStyle(); chartStyle.Visible = value; } }

        /// <summary>
        /// Creates shapeFormat on first use for the six setters that follow.
        /// </summary>
        private void EnsureShapeFormat()
        {
            if (shapeFormat == null)
                shapeFormat = new ShapeFormat();
        }

        public double? Rotation { get => shapeFormat?.Opacity; set { EnsureShapeFormat(); shapeFormat.Opacity = value; } }
        public string TextAlignment { get => shapeFormat?.Color; set { EnsureShapeFormat(); shapeFormat.Color = value; } }
        public bool? Justify { get => shapeFormat?.Underline; set { EnsureShapeFormat(); shapeFormat.Underline = value; } }
        public bool? WrapText { get => shapeFormat?.Strike; set { EnsureShapeFormat(); shapeFormat.Strike = value; } }
        public bool? ShrinkToFit { get => shapeFormat?.Hidden; set { EnsureShapeFormat(); shapeFormat.Hidden = value; } }
        public string Orientation { get => shapeFormat?.Tag; set { EnsureShapeFormat(); shapeFormat.Tag = value; } }
        /// <summary>
        /// The getter hands out the stored JObject itself, so edits made through the returned
        /// object change this instance's value.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject Extras { get => _ExtendProperties; set => _ExtendProperties = value; }

        /// <summary>
        /// Maps a boxed value to its stored form. Float, double, int and long go to DoubleValue, so
        /// int 5 becomes 5.0. Any other type, including decimal or bool, becomes TextValue through
        /// ToString. Null maps to null, not to an empty value.
        /// </summary>
        private static DoubleOrTextValue ToCellValue(object value)
        {
            if (value == null)
                return null;
            switch (value)
            {
                case float f:
                case double db:
                case int i32:
                case long lg:
                    // A double holds integers exactly only up to 2^53, so a larger long is rounded
                    // when converted.
                    return new DoubleOrTextValue() { DoubleValue = Convert.ToDouble(value) };
                default:
                    return new DoubleOrTextValue() { TextValue = value.ToString() };
            }
        }

        /// <summary>
        /// Replaces Cells with a new list built from whichever cache exists; if neither build
        /// method has run, Cells is left as it is. Edits to a list returned by a build method reach
        /// Cells only through this call.
        /// </summary>
        internal void SyncCells()
        {
            // Each value is stored as in the combo path: float, double, int and long become
            // DoubleValue, any other value becomes TextValue through ToString.
            if (SelectFieldItemList != null)
                this.Cells = SelectFieldItemList?.Select(a => new ConditionalSpec() { Rule = new CellDetail() { Text = Convert.ToString(a.Text, CultureInfo.InvariantCulture), Value = ToCellValue(a.Value) } }).ToList();
            else if (SelectFieldValueList != null)
                this.Cells = SelectFieldValueList?.Select(
                    a =>
                    {
                        ConditionalSpec sf = new ConditionalSpec();
                        // A ComboBoxCellItem becomes an entry with a Rule; any other element is a
                        // plain value and goes to the else branch.
                        if (a as ComboBoxCellItem is ComboBoxCellItem comboboxItem)
                        {
                            sf.Rule = new CellDetail();
                            // A null or empty Text is not copied, so the Rule's Text stays null
                            // instead of holding an empty string.
                            if (!string.IsNullOrEmpty(comboboxItem.Text))
                                sf.Rule.Text = comboboxItem.Text;
                            if (comboboxItem.Value != null)
                            {
                                if (sf.Rule.Value == null)
                                    sf.Rule.Value = new DoubleOrTextValue();
                                switch (comboboxItem.Value)
                                {
                                    case float f:
                                    case double db:
                                    case int i32:
                                    case long lg:
                                        sf.Rule.Value.DoubleValue = Convert.ToDouble(comboboxItem.Value);
                                        break;
                                    default:
                                        sf.Rule.Value.TextValue = comboboxItem.Value.ToString();
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Only double, string and bool plain values are stored, as Threshold,
                            // Name and Flag. Any other type, such as an int 4, still yields an
                            // entry but with none of the three set, so the new Cells has as many
                            // entries as the cached list.
                            switch (a)
                            {
                                case double db:
                                    sf.Threshold = db;
                                    break;
                                case string str:
                                    sf.Name = str;
                                    break;
                                case bool n:
                                    sf.Flag = n;
                                    break;
                            }

                        }
                        return sf;
                    }
                ).ToList();
        }
    }
}
