/*
 * Holds a set of sparklines that share one collection of display settings (type, colors, axis
 * scaling, point markers) inherited from SparklineSetting, plus an optional date-axis data source.
 * Members live in a DynamicArray and, when the group has a worksheet, are mirrored into that
 * worksheet's SparklineStorage; each member's data range is a SparklineDataSource that is attached
 * to the calc engine or left as raw reference text. Import and Export read and write the x14
 * sparklineGroup XML element, while GenerateSparklines and Modify turn a location list and
 * comma-separated source text into one sparkline per cell. The PlotBy value is cached and must be
 * invalidated through DirtyPlotBy whenever members or their cells change, and the explicit
 * interface members call NotifyUI after edits so the affected cells repaint.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Storages;
using Range = GrapeCity.Spreadsheet.API.Range;
using IRange = GrapeCity.Spreadsheet.IRange;
using MultiRange = GrapeCity.Spreadsheet.API.MultiRange;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A group of sparklines with shared settings; it also implements the point, axis and
    /// axis-direction interfaces itself, so Axes, Vertical, Horizontal and Points all return this
    /// same object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerDisplay("{Type}")]
    public sealed class SparklineGroup : SparklineSetting, ISparklineGroup,
        ISparkPoints, ISparkAxes, ISparkVerticalAxis, ISparkHorizontalAxis
    {
        /// <summary>
        /// Selectors handed to SparkColorAdapter to choose which color and visibility pair it reads
        /// and writes. Point_Markers has no case of its own in the adapter; the adapter's default
        /// branch serves it.
        /// </summary>
        private const byte Point_Negative = 0, Point_Markers = 1, Point_Lowpoint = 2, Point_Lastpoint = 3,
            Point_Highpoint = 4, Point_Firstpoint = 5, Axis_Horizontal = 6;

        /// <summary>
        /// Owning sheet, which may be null (Modify builds a temporary group with none). NotifyUI
        /// and AddSparkline check for null, but Clear, Delete, DirtyDataRange, ModifyLocation and
        /// the interface getters dereference it directly, so those need a group that has a
        /// worksheet.
        /// </summary>
        internal Worksheet _worksheet;
        /// <summary>
        /// Members in insertion order. Only the first _size entries of _innerArray are valid, which
        /// is why every loop here is bounded by _size rather than the array length.
        /// </summary>
        internal DynamicArray<Sparkline> _sparklines;
        /// <summary>
        /// Cached plot direction; null means stale and the PlotBy getter recomputes it through
        /// UpdatePlotBy on the next read.
        /// </summary>
        private SparklineRowCol? _plotBy;
        private object _tag;
        /// <summary>
        /// Exchanged through the gc:groupId attribute, and only when the import or export options
        /// include Exchangeable.
        /// </summary>
        private int _groupId;
        /// <summary>
        /// Optional date-axis source shared by the whole group; null when the group has no date
        /// axis.
        /// </summary>
        private SparklineDataSource _dateRange;
        private SparkType _type;

        /// <summary>
        /// Creates an empty group whose settings are whatever the base class starts with; Modify
        /// uses this with a null worksheet as a scratch container.
        /// </summary>
        public SparklineGroup(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _sparklines = new DynamicArray<Sparkline>(0);
        }

        /// <summary>
        /// Only read from XML when import options include Exchangeable, and only written when
        /// export options do.
        /// </summary>
        internal int GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        /// <summary>
        /// Sets the series and axis colors, and gives all six point colors (negative, markers,
        /// first, last, high, low) one shared value in a single chained assignment.
        /// </summary>
        internal void InitColorData()
        {
            _seriesColor = Color.FromArgb(0xFF376092);
            _axisColor = Color.FromArgb(0xFF000000);
            _negativeColor = _markersColor = _firstColor = _lastColor = _highColor = _lowColor
                = Color.FromArgb(0xFFD00000);
        }

        /// <summary>
        /// Copy constructor: the base copies the shared settings. When the source is itself a
        /// group, its Type is copied and its date range is rebuilt so that it points back to this
        /// new group rather than the source.
        /// </summary>
        public SparklineGroup(Worksheet worksheet, SparklineSetting sparklineSetting)
            : base(sparklineSetting)
        {
            _worksheet = worksheet;
            _sparklines = new DynamicArray<Sparkline>(0);
            SparklineGroup sparklineGroup = sparklineSetting as SparklineGroup;
            if (sparklineGroup != null)
            {
                Type = sparklineGroup.Type;
                SparklineDataSource dateRange = sparklineGroup.DateRange;
                if (dateRange != null)
                {
                    Expression expression = dateRange.Expression;
                    if (expression != null)
                    {
                        // Without a target worksheet the expression cannot be rebound, so the
                        // range is rebuilt from reference text. It uses A1 text when the source
                        // has no workbook or its engine is in A1 style, and R1C1 text otherwise.
                        if (worksheet == null)
                        {
                            string refers;
                            if (dateRange._workbook == null || dateRange._workbook._workbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1)
                            {
                                refers = dateRange.GetRefersTo(0, 0);
                            }
                            else
                            {
                                refers = dateRange.RefersToR1C1;
                            }
                            DateRange = SparklineDataSource.Create(null, refers, this, null, double.NaN, true);
                        }
                        else
                        {
                            // With a worksheet the already parsed expression is handed to Create
                            // directly instead of being reparsed from text.
                            DateRange = SparklineDataSource.Create(worksheet, expression, this, null, double.NaN);
                        }
                    }
                    else
                    {
                        // The source never got an expression (for example a range imported as raw
                        // text), so its stored _refersTo text is carried over unchanged.
                        DateRange = SparklineDataSource.Create(worksheet, dateRange._refersTo, this, null, double.NaN, true);
                    }
                }
            }
        }

        public SparklineDataSource DateRange
        {
            get { return _dateRange; }
            internal set { _dateRange = value; }
        }

        /// <summary>
        /// Repaints the group's cells without also flagging a selection change.
        /// </summary>
        public void NotifyUI()
        {
            NotifyUI(false);
        }

        /// <summary>
        /// Repaints the bounding rectangle of all member cells; when active is true the Selection
        /// category is added to Sparkline so the UI also treats it as a selection change. A group
        /// without a worksheet does nothing.
        /// </summary>
        internal void NotifyUI(bool active)
        {
            Worksheet worksheet = _worksheet;
            if (worksheet != null)
            {
                var range = GetUnionedRange();
                worksheet.NotifyUIManager(range.Row, range.Column, range.Row2, range.Column2, active ? ActionCategory.Sparkline | ActionCategory.Selection : ActionCategory.Sparkline);
            }
        }

        /// <summary>
        /// Bounding box of all member cells, grown from Reference.Empty by a Union with each cell.
        /// For members at (2,1) and (5,3) the result spans rows 2..5 and columns 1..3, including
        /// cells in between that hold no member. An empty group returns Reference.Empty.
        /// </summary>
        public Reference GetUnionedRange()
        {
            int count = _sparklines._size;
            if (count > 0)
            {
                var innerArray = _sparklines._innerArray;
                Reference reference = Reference.Empty;
                for (int i = 0; i < count; i++)
                {
                    var sparkline = innerArray[i];
                    reference.Union(new Reference(sparkline.Row, sparkline.Column));
                }
                return reference;
            }

            return Reference.Empty;
        }

        /// <summary>
        /// Unlike GetUnionedRange, this keeps only the member cells themselves: each one is passed
        /// to an AutoMergedCellStorage and its rectangles are returned. An empty group yields the
        /// shared empty array. The Location getter and ModifySourceData use it as the group's
        /// current locations.
        /// </summary>
        internal Reference[] GetRanges()
        {
            int count = _sparklines._size;
            if (count > 0)
            {
                AutoMergedCellStorage storage = new AutoMergedCellStorage();
                var innerArray = _sparklines._innerArray;
                for (int i = 0; i < count; i++)
                {
                    var sparkline = innerArray[i];
                    storage.Merge(sparkline.Row, sparkline.Column);
                }

                return storage.ToReferenceArray();
            }

            return EmptyArray<Reference>.Instance;
        }

        /// <summary>
        /// Public entry point; always mirrors the sparkline into the worksheet's storage when the
        /// group has one.
        /// </summary>
        public void AddSparkline(Sparkline sparkline)
        {
            AddSparkline(sparkline, true);
        }

        /// <summary>
        /// Membership is updated first. Then, if syncWorksheet is true and a worksheet exists, the
        /// sparkline is stored at its cell, and its data source is attached to the calc engine only
        /// when it has a parsed expression and _exprRangeIndex is 0. Sparklines that carry only raw
        /// reference text are not attached here.
        /// </summary>
        internal void AddSparkline(Sparkline sparkline, bool syncWorksheet)
        {
            AddSparklinePrivate(sparkline);
            if (syncWorksheet)
            {
                Worksheet worksheet = _worksheet;
                if (worksheet != null)
                {
                    worksheet.Sparklines[sparkline.Row, sparkline.Column] = sparkline;
                    SparklineDataSource dataRange = sparkline.DataRange;
                    if (dataRange._exprRangeIndex == 0 && dataRange._expression != null)
                    {
                        dataRange.AttachToCalcEngine();
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the data source first, then drops the member and invalidates PlotBy, because
        /// the set of members has changed. The worksheet's storage cell is nulled last, and only
        /// when a worksheet exists.
        /// </summary>
        public void RemoveSparkline(Sparkline sparkline)
        {
            sparkline.DataRange.DeleteInternal();
            _sparklines.Remove(sparkline);
            DirtyPlotBy();

            Worksheet worksheet = _worksheet;
            if (worksheet != null)
                worksheet.Sparklines[sparkline.Row, sparkline.Column] = null;
        }

        /// <summary>
        /// Membership only, with no worksheet storage update. The data source is marked dirty when
        /// it is bound to a workbook and is pointed back to this group. A sparkline already owned
        /// by this group is added only if it is missing from the list, so repeated calls never
        /// duplicate it. PlotBy is invalidated in every case.
        /// </summary>
        internal void AddSparklinePrivate(Sparkline sparkline)
        {
            SparklineDataSource dataRange = sparkline.DataRange;
            if (dataRange._workbook != null)
            {
                dataRange.SetDirty(false, false);
            }
            dataRange._sparklineGroup = this;

            if (sparkline.Group != this)
            {
                sparkline.Group = this;
                _sparklines.Add(sparkline);
            }
            else if (_sparklines.IndexOf(sparkline) < 0)
            {
                _sparklines.Add(sparkline);
            }

            DirtyPlotBy();
        }

        /// <summary>
        /// Reads the attributes of a sparklineGroup element, then its child elements. Attributes
        /// with unknown names are skipped, and an unrecognized type value leaves Type unchanged.
        /// Numbers are parsed with the invariant culture, so "1.5" parses the same whatever the
        /// thread culture is.
        /// </summary>
        internal void Import(XmlReader reader, ImportContext context)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string name = reader.LocalName;
                    switch (name)
                    {
                        case "manualMax":
                            ManualMax = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); break;
                        case "manualMin":
                            ManualMin = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); break;
                        case "lineWeight":
                            LineWeight = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); break;
                        case "type":
                            string type = reader.Value;
                            switch (type)
                            {
                                case "line": Type = SparkType.Line; break;
                                case "column": Type = SparkType.Column; break;
                                case "stacked":
                                    Type = SparkType.ColumnStacked100; break;
                            }
                            break;
                        case "dateAxis":
                            IsDateAxis = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "displayEmptyCellsAs":
                            {
                                DisplayBlanksAs = OpenXmlHelper.ParseDisplayBlanksAs(reader.Value);
                                break;
                            }
                        case "markers":
                            ShowMarkers = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "high":
                            ShowHigh = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "low":
                            ShowLow = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "first":
                            ShowFirst = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "last":
                            ShowLast = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "negative":
                            ShowNegative = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "displayXAxis":
                            DisplayXAxis = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "displayHidden":
                            DisplayHidden = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "minAxisType":
                            MinAxisType = ParseSparkScale(reader);
                            break;
                        case "maxAxisType":
                            MaxAxisType = ParseSparkScale(reader);
                            break;
                        case "rightToLeft":
                            RightToLeft = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "groupId":
                            {
                                // The stored group id is taken only for exchangeable imports;
                                // otherwise the attribute is read past and ignored.
                                if ((context._options & ImportOptions.Exchangeable) != 0)
                                    GroupId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                                break;
                            }
                    }
                } while (reader.MoveToNextAttribute());
            }

            // Every color is reset to one shared indexed value before the children are read, so
            // any color the file does not list keeps that value. Export later skips colors for
            // which IsIndexedColorNone is true.
            _seriesColor = _negativeColor = _axisColor = _markersColor = _firstColor = _lastColor = _highColor = _lowColor = Color.FromIndexedColorInternal(-4142);
            // Consumes consecutive child elements and stops at the first node that is not an
            // element, such as the group's end tag. Each case must therefore read its whole
            // element so that the next Read lands on a sibling.
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "colorSeries":
                        OpenXmlHelper.ReadCT_Color(reader, ref _seriesColor);
                        break;
                    case "colorNegative":
                        OpenXmlHelper.ReadCT_Color(reader, ref _negativeColor);
                        break;
                    case "colorAxis":
                        OpenXmlHelper.ReadCT_Color(reader, ref _axisColor);
                        break;
                    case "colorMarkers":
                        OpenXmlHelper.ReadCT_Color(reader, ref _markersColor);
                        break;
                    case "colorFirst":
                        OpenXmlHelper.ReadCT_Color(reader, ref _firstColor);
                        break;
                    case "colorLast":
                        OpenXmlHelper.ReadCT_Color(reader, ref _lastColor);
                        break;
                    case "colorHigh":
                        OpenXmlHelper.ReadCT_Color(reader, ref _highColor);
                        break;
                    case "colorLow":
                        OpenXmlHelper.ReadCT_Color(reader, ref _lowColor);
                        break;
                    // The f element holds the date-range formula as text: one Read moves onto the
                    // text node and a second moves past it. The data source is created without an
                    // expression and keeps the raw text in _refersTo, to be resolved later.
                    case "f":
                        {
                            reader.Read();
                            string f = reader.Value;
                            reader.Read();
                            DateRange = SparklineDataSource.Create(_worksheet, null, this, null, double.NaN, true);
                            DateRange._refersTo = f;
                        }
                        break;
                    // Sparkline children are read by ReadSparklines, which also adds each one to
                    // the group and to the worksheet.
                    case "sparklines":
                        ReadSparklines(reader);
                        break;
                    default:
                        OpenXmlHelper.IgnoreReadingElement(reader);
                        break;
                }
            }

        }

        /// <summary>
        /// Maps "group" and "custom"; any other value, including "individual" as written by Export,
        /// becomes SparkScale.Single.
        /// </summary>
        private SparkScale ParseSparkScale(XmlReader reader)
        {
            string value = reader.Value;
            switch (value)
            {
                case "group":
                    return SparkScale.Group;
                case "custom":
                    return SparkScale.Custom;
                default:
                    return SparkScale.Single;
            }
        }

        /// <summary>
        /// Accepts three expression kinds. A reference-returning function is evaluated at (row,
        /// column) and accepted only when it yields a reference on a worksheet. A constant range
        /// reference is made concrete for that cell by ApplyContext. A defined name is returned as
        /// dataNamedRange with an empty dataRange. Anything else returns false with both outputs
        /// reset.
        /// </summary>
        public static bool TryExtractDataRange(Worksheet worksheet, int row, int column, Expression expression,
                                               out WorksheetReference dataRange, out DefinedName dataNamedRange)
        {
            switch (expression._exprType)
            {
                case ExpressionTypes.ReferenceFunctionExpression:
                    {
                        IValue value;
                        worksheet.Evaluate(row, column, expression, out value, true);
                        switch (value.ValueType)
                        {
                            case ValueType.Reference:
                            case ValueType.ArrayReference:
                                // Only a worksheet source is accepted here; any other source
                                // object falls through to the false result.
                                Worksheet _worksheet = value.GetReferenceSource(null) as Worksheet;
                                if (_worksheet != null)
                                {
                                    dataRange = new WorksheetReference(_worksheet, (Reference)value.GetReference(null, 0));
                                    dataNamedRange = null;
                                    return true;
                                }
                                break;
                        }

                        break;
                    }
                case ExpressionTypes.RangeReferenceConstantExpression:
                    {
                        // ApplyContext resolves relative parts against (row, column), so the same
                        // expression can give different ranges for different cells.
                        RangeReference rangeReference = ((RangeReferenceExpression)expression).ConstantValue;
                        rangeReference.ApplyContext(row, column);
                        dataRange = new WorksheetReference(worksheet, (Reference)rangeReference);
                        dataNamedRange = null;
                        return true;
                    }
                case ExpressionTypes.DefinedNameExpression:
                    {
                        dataNamedRange = ((DefinedNameExpression)expression).GetDefinedName() as DefinedName;
                        if (dataNamedRange != null)
                        {
                            dataRange = WorksheetReference.Empty;
                            return true;
                        }
                        break;
                    }
            }
            dataRange = WorksheetReference.Empty;
            dataNamedRange = null;
            return false;
        }

        /// <summary>
        /// Reads each sparkline element: f supplies the data text and sqref the cell. The sqref
        /// must parse as a single A1 cell. sharedCol and reference persist across elements, but
        /// sharedRow is reset to -1 for each sparkline, so one whose sqref is missing or not a
        /// single cell is skipped rather than reusing a previous column.
        /// </summary>
        private void ReadSparklines(XmlReader reader)
        {
            int sharedCol = -1;
            RangeReference reference = default(RangeReference);
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == "sparkline")
                {
                    string dataSource = null;
                    int sharedRow = -1;
                    while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "f":
                                reader.Read();
                                dataSource = reader.Value;
                                reader.Read();
                                break;
                            case "sqref":
                                reader.Read();
                                if (FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref reference) &&
                                    reference.IsOneCell())
                                {
                                    sharedRow = reference.Row;
                                    sharedCol = reference.Column;
                                }
                                reader.Read();
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                    }

                    if (sharedRow >= 0)
                    {
                        // The sparkline is built without a formula, and the raw data text is
                        // stored afterwards. Because AddSparkline attaches only data sources that
                        // have an expression, these imported sparklines are stored but not
                        // attached at this point.
                        Sparkline sparkline = new Sparkline(sharedRow, sharedCol, this, null, true);
                        if (!string.IsNullOrEmpty(dataSource))
                        {
                            sparkline.DataRange._refersTo = dataSource;
                        }
                        AddSparkline(sparkline);
                    }
                }
                else
                    OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }

        /// <summary>
        /// Copies the group's settings for the target storage's worksheet and rebuilds the date
        /// range for the copy. Raw text is reused as text. An expression is deep-cloned into the
        /// target workbook's formula engine only when the two sheets belong to different workbook
        /// sets. The member sparklines are not copied here.
        /// </summary>
        internal SparklineGroup Clone(SparklineStorage target)
        {
            Worksheet worksheet = target.Worksheet;
            SparklineGroup sg = new SparklineGroup(worksheet, this);
            sg.Type = Type;

            SparklineDataSource dataRange = DateRange;
            if (dataRange != null)
            {
                if (dataRange._refersTo != null)
                {
                    sg.DateRange = SparklineDataSource.Create(null, dataRange._refersTo, sg, null, double.NaN, true);
                }
                else
                {
                    Expression expression = dataRange._expression;
                    if (_worksheet._workbookSet != worksheet._workbookSet)
                    {
                        expression = expression.CloneDeeply(worksheet._workbook._formulaEngine);
                    }
                    sg.DateRange = SparklineDataSource.Create(worksheet, expression, sg, null, double.NaN);
                }
            }

            return sg;
        }

        /// <summary>
        /// Writes one x14:sparklineGroup element, emitting only attributes whose values differ from
        /// the ones Import would leave unset or at their base. Every sparkline cell and its data
        /// range are shifted by the formula engine's translated row and column counts. For example,
        /// with a row delta of 2, a sparkline at row 5 is written at row 7.
        /// </summary>
        internal void Export(XmlWriter writer, ExportContext context, SparklineStorage customSparklineStorage)
        {
            var ic = SpreadsheetHelper.InvariantCultureInfo;
            FormulaEngine engine = context.Workbook.FormulaEngine;
            int relocateRowDelta = engine.ContextTranslatedRowCount + engine.AbsTranslatedRowCount;
            int relocateColDelta = engine.ContextTranslatedColumnCount + engine.AbsTranslatedColumnCount;

            writer.WriteStartElement("x14", "sparklineGroup", null);
            if (MaxAxisType == SparkScale.Custom)
                writer.WriteAttributeString("manualMax", ManualMax.ToString(ic));
            if (MinAxisType == SparkScale.Custom)
                writer.WriteAttributeString("manualMin", ManualMin.ToString(ic));
            // The lineWeight attribute is omitted only when the value is exactly 0.75.
            if (LineWeight != 0.75)
                writer.WriteAttributeString("lineWeight", LineWeight.ToString(ic));
            SparkType type = Type;
            if (type != SparkType.Line)
                writer.WriteAttributeString("type", SparkType2String(type));
            if (IsDateAxis)
                writer.WriteAttributeString("dateAxis", "1");
            if (DisplayBlanksAs != DisplayBlanksAs.Zero)
                writer.WriteAttributeString("displayEmptyCellsAs", OpenXmlHelper.Unparse(DisplayBlanksAs));
            if (ShowMarkers)
                writer.WriteAttributeString("markers", "1");
            if (ShowHigh)
                writer.WriteAttributeString("high", "1");
            if (ShowLow)
                writer.WriteAttributeString("low", "1");
            if (ShowFirst)
                writer.WriteAttributeString("first", "1");
            if (ShowLast)
                writer.WriteAttributeString("last", "1");
            if (ShowNegative)
                writer.WriteAttributeString("negative", "1");
            if (DisplayXAxis)
                writer.WriteAttributeString("displayXAxis", "1");
            if (DisplayHidden)
                writer.WriteAttributeString("displayHidden", "1");
            // Only Group and Custom are written; Single is omitted, and Import's default branch
            // maps a missing attribute back to Single.
            if (MinAxisType > SparkScale.Single && MinAxisType <= SparkScale.Custom)
                writer.WriteAttributeString("minAxisType", ScaleType2String(MinAxisType));
            if (MaxAxisType > SparkScale.Single && MaxAxisType <= SparkScale.Custom)
                writer.WriteAttributeString("maxAxisType", ScaleType2String(MaxAxisType));
            if (RightToLeft)
                writer.WriteAttributeString("rightToLeft", "1");
            // Mirrors Import: the group id is written under the gc prefix only for exchangeable
            // exports.
            if ((context.Options & ExportOptions.Exchangeable) != 0)
            {
                writer.WriteAttributeString("gc:groupId", GroupId.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }

            // A color is written only when it is neither the indexed "none" value nor empty. The
            // axis color goes through the AxisColor property, while the other colors use their
            // fields directly.
            if (!_seriesColor.IsIndexedColorNone && !_seriesColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorSeries", _seriesColor, "x14");
            }
            if (!_negativeColor.IsIndexedColorNone && !_negativeColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorNegative", _negativeColor, "x14");
            }
            if (!_axisColor.IsIndexedColorNone && !_axisColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorAxis", AxisColor, "x14");
            }
            if (!_markersColor.IsIndexedColorNone && !_markersColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorMarkers", _markersColor, "x14");
            }
            if (!_firstColor.IsIndexedColorNone && !_firstColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorFirst", _firstColor, "x14");
            }
            if (!_lastColor.IsIndexedColorNone && !_lastColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorLast", _lastColor, "x14");
            }
            if (!_highColor.IsIndexedColorNone && !_highColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorHigh", _highColor, "x14");
            }
            if (!_lowColor.IsIndexedColorNone && !_lowColor.IsEmpty())
            {
                OpenXmlHelper.WriteCT_Color(writer, context, "colorLow", _lowColor, "x14");
            }

            // The date range is exported relative to (0, 0) and is not shifted by the relocation
            // deltas.
            DateRange?.Export(writer, 0, 0);

            // Without custom storage every member is written. With custom storage, members whose
            // cell it reports as available are left out.
            bool isNullCustomSparklineStorage = customSparklineStorage == null;
            writer.WriteStartElement("x14", "sparklines", null);
            int count = _sparklines._size;
            var innerArray = _sparklines._innerArray;
            for (int i = 0; i < count; i++)
            {
                Sparkline sparkline = innerArray[i];
                int row = sparkline.Row;
                int column = sparkline.Column;

                if (isNullCustomSparklineStorage || !customSparklineStorage.IsAvailable(row, column))
                {
                    // The shift is applied before both the data-range export and the sqref, so the
                    // two stay consistent with each other.
                    row += relocateRowDelta;
                    column += relocateColDelta;

                    writer.WriteStartElement("x14", "sparkline", null);
                    if (sparkline.DataRange != null)
                    {
                        sparkline.DataRange.Export(writer, row, column);
                    }
                    writer.WriteStartElement("xm", "sqref", null);
                    writer.WriteRaw(FormulaEngine.UnparseA1Reference(row, column));			// 'raw' saves appending string.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Inverse of the type mapping in Import; Line, and any value without its own case, is
        /// written as "line".
        /// </summary>
        private string SparkType2String(SparkType type)
        {
            switch (type)
            {
                case SparkType.Column:
                    return "column";
                case SparkType.ColumnStacked100:
                    return "stacked";
                default:
                    return "line";
            }
        }

        /// <summary>
        /// Inverse of ParseSparkScale apart from Single, which is written as "individual" and read
        /// back through the default branch.
        /// </summary>
        private string ScaleType2String(SparkScale type)
        {
            switch (type)
            {
                case SparkScale.Group:
                    return "group";
                case SparkScale.Custom:
                    return "custom";
                default:
                    return "individual";
            }
        }

        /// <summary>
        /// Removes every member from the worksheet's storage, walking from the last member to the
        /// first. It leaves DateRange and the group's registration on the sheet alone; Delete
        /// handles those.
        /// </summary>
        public void Clear()
        {
            SparklineStorage sparklines = _worksheet.Sparklines;
            var innerArray = _sparklines._innerArray;
            for (int i = _sparklines._size - 1; i >= 0; i--)
            {
                Sparkline sparkline = innerArray[i];
                sparklines.Clear(sparkline.Row, sparkline.Column, true, false);
            }
        }

        /// <summary>
        /// The bounding range is captured before Clear so that the final repaint still covers the
        /// cells that held sparklines. After that the date range is released and the group is
        /// dropped from the sheet's group list.
        /// </summary>
        void ISparklineGroup.Delete()
        {
            var range = GetUnionedRange();
            Clear();
            DateRange?.DeleteInternal();
            _worksheet.Sparklines._sparklineGroups.Remove(this);
            _worksheet.NotifyUIManager(range.Row, range.Column, range.Row2, range.Column2, ActionCategory.Sparkline);
        }

        /// <summary>
        /// Builds one sparkline from formula text. If no data range results, nothing is added and
        /// no error is raised.
        /// </summary>
        public void AddSparkline(int row, int column, string formula, bool syncWorksheet, bool isA1Reference = true)
        {
            Sparkline sparkline = new Sparkline(row, column, this, formula, isA1Reference);
            if (sparkline.DataRange != null)
            {
                AddSparkline(sparkline, syncWorksheet);
            }
        }

        public Worksheet Worksheet
        {
            get { return _worksheet; }
        }

        public SparkType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Unlike the class property, this setter repaints, and only when the type actually
        /// changes.
        /// </summary>
        SparkType ISparklineGroup.Type
        {
            get { return Type; }
            set
            {
                if (Type != value)
                {
                    Type = value;
                    NotifyUI();
                }
            }
        }

        public int Count
        {
            get { return _sparklines._size; }
        }

        /// <summary>
        /// Returns null for an index at or past Count instead of throwing.
        /// </summary>
        public Sparkline this[int index]
        {
            get
            {
                return index < _sparklines._size ? _sparklines._innerArray[index] : null;
            }
        }

        /// <summary>
        /// An empty or null string removes the date range. A non-empty string replaces it only if
        /// Create returns a source, and the old one is released before the swap. Unlike the
        /// interface DateRange setter, this does not invalidate PlotBy.
        /// </summary>
        public void ModifyDateRange(string dateRange)
        {
            if (!string.IsNullOrEmpty(dateRange))
            {
                var dataRange = SparklineDataSource.Create(_worksheet, dateRange, this, null, double.NaN, true);
                if (dataRange != null)
                {
                    DateRange?.DeleteInternal();
                    DateRange = dataRange;
                }
            }
            else if (DateRange != null)
            {
                DateRange.DeleteInternal();
                DateRange = null;
            }
        }

        /// <summary>
        /// Moves the whole group so that the top-left of its bounding box lands on (dr, dc). For a
        /// box spanning rows 3..5 in column 2 and a target of (10, 4), the deltas are 7 and 2, so
        /// members go to rows 10..12 in column 4. Targets outside the sheet, or moves that would
        /// push the box's far edge past it, are ignored silently.
        /// </summary>
        void ISparklineGroup.ModifyLocation(int dr, int dc)
        {
            Worksheet worksheet = _worksheet;
            if (dr >= 0 && dr < worksheet.RowCount && dc >= 0 && dc < worksheet.ColumnCount)
            {
                var range = GetUnionedRange();
                int deltaRow = dr - range.Row;
                int deltaCol = dc - range.Column;
                if (range.Row2 + deltaRow < worksheet.RowCount && range.Column2 + deltaCol < worksheet.ColumnCount)
                {
                    // Each member is moved with its own notification turned off; the group
                    // repaints once before the move and once after.
                    NotifyUI(); // repaint the original location contents.
                    int count = _sparklines._size;
                    var innerArray = _sparklines._innerArray;
                    for (int i = 0; i < count; i++)
                    {
                        Sparkline spk = innerArray[i];
                        spk.ModifyLocation(spk.Row + deltaRow, spk.Column + deltaCol, false);
                    }

                    DirtyPlotBy();
                    NotifyUI();
                }
            }
        }

        void ISparklineGroup.ModifyLocation(string location)
        {
            ModifyLocation(location, true);
        }

        /// <summary>
        /// Reassigns members to the cells of a comma-separated location list parsed in the
        /// workbook's reference style. The number of cells must equal the member count, otherwise
        /// it returns false and changes nothing. Cells are taken row by row within each rectangle,
        /// in list order: "A1:B2" with four members puts members 0..3 at A1, B1, A2, B2.
        /// </summary>
        private bool ModifyLocation(string location, bool notifyUI)
        {
            Worksheet worksheet = _worksheet;
            Reference[] references = OpenXmlHelper.ParseSequenceReferences(location, ',', worksheet._workbookSet._calcEngine.IsA1Reference, false);
            int cellCount = SpreadsheetHelper.CountCells(references);
            int oldCount = _sparklines._size;
            if (oldCount == cellCount)
            {
                if (notifyUI)
                    NotifyUI();

                int idx = 0;
                var innerArray = _sparklines._innerArray;
                for (int i = 0; i < references.Length; i++)
                {
                    Reference cuboid = references[i];
                    for (int r = cuboid.Row, endRow = cuboid.Row2; r <= endRow; r++)
                    {
                        for (int c = cuboid.Column, endCol = cuboid.Column2; c <= endCol; c++)
                        {
                            innerArray[idx++].ModifyLocation(r, c, false);
                        }
                    }
                }

                DirtyPlotBy();
                if (notifyUI)
                    NotifyUI();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the current locations from GetRanges and replaces only the source data.
        /// </summary>
        void ISparklineGroup.ModifySourceData(string sourceData)
        {
            Modify(GetRanges(), sourceData);
        }

        /// <summary>
        /// Tries the location as one range first and falls back to a comma-separated A1 list. The
        /// change is applied only when the location names no sheet or names this group's own sheet.
        /// </summary>
        void ISparklineGroup.Modify(string location, string sourceData)
        {
            Worksheet worksheet = _worksheet;
            Reference[] locations;
            RangeReference temp;
            Worksheet sheet;
            if (UIHelper.ParseRangeReference(worksheet, 0, 0, location, true, true, out temp, out sheet))
            {
                locations = new Reference[] { (Reference)temp };
            }
            else
            {
                locations = OpenXmlHelper.ParseSequenceReferences(location, ',', true, false);
            }
            if (locations != null && (sheet == null || sheet == worksheet))
            {
                Modify(locations, sourceData);
            }
        }

        /// <summary>
        /// Sparklines are first generated into a scratch group with no worksheet. Only if that
        /// succeeds and produces at least one sparkline are the old members cleared and the new
        /// ones adopted. On failure the group is left untouched and false is returned.
        /// </summary>
        internal bool Modify(Reference[] locations, string sourceData, bool notifyUI = true)
        {
            SparklineGroup temp = new SparklineGroup(null);
            Worksheet worksheet = _worksheet;
            if (temp.GenerateSparklines(worksheet, locations, sourceData, true) && temp.Count > 0)
            {
                // Clear the original data.
                Clear();
                Sparkline[] sparklines = temp._sparklines._innerArray;
                for (int i = 0, count = temp._sparklines._size; i < count; i++)
                    AddSparklinePrivate(sparklines[i]);
                // The scratch group is then handed to the worksheet's storage so that it can
                // synchronize with the newly adopted members.
                worksheet.Sparklines.UpdateSparklineGroupPrivate(worksheet, temp, false);

                if (notifyUI)
                    NotifyUI();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates one sparkline per location cell from sourceData. cellCount starts as the number
        /// of location rectangles, not cells. With generating true, members are appended without
        /// clearing worksheet cells; with false, the target cells are cleared and
        /// AddSparklinePrivate is used. Returns false when the shapes cannot be matched, and
        /// sparklines added before that point are kept.
        /// </summary>
        internal bool GenerateSparklines(Worksheet worksheet, Reference[] locations, string sourceData, bool generating)
        {
            var cellCount = locations.Length;
            string[] array = null;
            RangeReference sharedRef = RangeReference.EmptyInternal;
            bool refIs3D = false;

            // When the source data is in one column, and you've selected more than one location, then each data row will be put in each location.
            // When the source data is in one row, and you've selected more than one location, then each data column will be put in each location.
            bool oneDataColMultipleLocations = cellCount == 1 && locations[0].ColumnCount == 1;
            bool oneDataRowMultipleLocations = cellCount == 1 && locations[0].RowCount == 1;
            if (cellCount > 1 || oneDataColMultipleLocations || oneDataRowMultipleLocations)
            {
                // With several entries, entry n feeds location n. A single entry for several
                // rectangles is shared, and if it parses as a range, the total number of location
                // cells must equal its cell count.
                array = sourceData.Split(',');
                var count = array.Length;
                if (count == 1)
                {
                    if (cellCount > 1)
                    {
                        array = null;
                        // When source data is 3D reference, we need to duplicate.
                        if (FormulaEngine.TryParseA1ReferenceInternal(sourceData, 0, 0, ref sharedRef))
                        {
                            refIs3D = true;
                            if (SpreadsheetHelper.CountCells(locations) != sharedRef.RowCount * sharedRef.ColumnCount)
                                return false;
                        }
                    }
                }
                else
                {
                    if (oneDataColMultipleLocations)
                    {
                        // A one-column location with as many rows as entries is split into
                        // single-cell locations, one per entry. For example, E1:E3 with
                        // "A1:C1,A2:C2,A3:C3" gives E1, E2 and E3 one entry each. If the counts
                        // differ, the rectangle is left whole.
                        if (locations[0].RowCount == count)
                        {
                            Reference range = locations[0];
                            int row = range.Row;
                            locations = new Reference[count];
                            for (int i = 0; i < count; i++)
                            {
                                range.Row = range.Row2 = row;
                                locations[i] = range;
                                row++;
                            }

                            cellCount = count;
                        }
                    }
                    else if (oneDataRowMultipleLocations)
                    {
                        // Same split along a row: a one-row location with as many columns as
                        // entries becomes one cell per entry.
                        if (locations[0].ColumnCount == count)
                        {
                            Reference range = locations[0];
                            int column = range.Column;
                            locations = new Reference[count];
                            for (int i = 0; i < count; i++)
                            {
                                range.Column = range.Column2 = column;
                                locations[i] = range;
                                column++;
                            }

                            cellCount = count;
                        }
                    }
                    else if (cellCount != count)
                    {
                        // Several locations need exactly one source entry each.
                        return false;
                    }
                }
            }
            SparklineStorage sparklines = worksheet.Sparklines;
            for (int n = 0; n < cellCount; n++)
            {
                Reference reference = locations[n];
                int row = reference.Row;
                int column = reference.Column;
                int rowCount = reference.RowCount;
                int colCount = reference.ColumnCount;

                // A single cell takes its own entry, or the whole sourceData when there is no
                // array. When it parses as a range, that range must be a single row or a single
                // column; a block with several rows and several columns fails the whole call.
                if (rowCount == 1)
                {
                    if (colCount == 1)
                    {
                        // Of single cell check whether it is in a row or in a column
                        string textSeried = array != null ? array[n] : sourceData;

                        if (!refIs3D)
                        {
                            RangeReference temp = RangeReference.EmptyInternal;
                            if (FormulaEngine.TryParseA1ReferenceInternal(textSeried, 0, 0, ref temp))
                            {
                                if (temp.RowCount > 1 && temp.ColumnCount > 1)
                                    return false;
                            }
                        }

                        if (!generating)
                            sparklines.Clear(row, column, rowCount, colCount, true, true);
                        if (!string.IsNullOrEmpty(textSeried))
                        {
                            Sparkline sparkline = new Sparkline(row, column, this, textSeried, true);
                            if (generating)
                                _sparklines.Add(sparkline);
                            else
                                AddSparklinePrivate(sparkline);
                        }
                    }
                    else // One single row
                    {
                        // A row of location cells needs sourceData to be a range with the same
                        // column count, and each location column takes the matching source column.
                        // Location A10:C10 with source A1:C5 gives A10 A1:A5, B10 B1:B5 and C10
                        // C1:C5. On a mismatch the rectangle is skipped without failing.
                        Worksheet sourceSheet;
                        if (!refIs3D && UIHelper.ParseRangeReference(worksheet, 0, 0, sourceData, true, true, out sharedRef, out sourceSheet)
                            && colCount == sharedRef.ColumnCount)
                        {
                            if (!generating)
                                sparklines.Clear(row, column, rowCount, colCount, true, true);

                            int startDataRow = sharedRef.Row;
                            int endDataRow = sharedRef.Row2;
                            bool sameSheet = sourceSheet == null || sourceSheet == worksheet;
                            for (int co = column, endCol = reference.Column2; co <= endCol; co++)
                            {
                                int c = sharedRef.Column + co - column;

                                string textSeriedData;
                                if (sameSheet)
                                {
                                    textSeriedData = FormulaEngine.UnparseA1Reference(startDataRow, c, endDataRow, c);
                                }
                                else
                                {
                                    // For a source on another sheet, the reference keeps the
                                    // original relative or absolute flags of its corners and is
                                    // written out with the sheet name.
                                    var temp = new RangeReference(startDataRow, c, sharedRef._topLeft._relation, endDataRow, c, sharedRef._bottomRight._relation);
                                    textSeriedData = FormulaEngine.UnparseA1Reference(temp, sourceSheet, null);
                                }

                                Sparkline sparkline = new Sparkline(row, co, this, textSeriedData, true);
                                if (generating)
                                    _sparklines.Add(sparkline);
                                else
                                    AddSparklinePrivate(sparkline);
                            }
                        }
                    }
                }
                else
                {
                    // One single column
                    Worksheet sourceSheet;
                    // A column of location cells is paired with source rows when the row counts
                    // match, otherwise with source columns when the location's row count equals
                    // the source's column count, and it fails otherwise. Location E1:E3 with
                    // source A1:C4 uses columns, so E1 gets A1:A4 and E3 gets C1:C4. A location
                    // rectangle with several rows and several columns produces nothing here.
                    if ((colCount == 1) && !refIs3D && UIHelper.ParseRangeReference(worksheet, 0, 0, sourceData, true, true, out sharedRef, out sourceSheet))
                    {
                        // When the source is square both tests would pass; rows are checked first,
                        // so a square source is always split by rows.
                        bool oneRow = rowCount == sharedRef.RowCount;
                        if (!oneRow)
                        {
                            if (rowCount != sharedRef.ColumnCount)
                                return false;
                        }

                        if (!generating)
                            sparklines.Clear(row, column, rowCount, colCount, true, true);

                        bool sameSheet = sourceSheet == null || sourceSheet == worksheet;
                        for (int ro = row, endRow = reference.Row2; ro <= endRow; ro++)
                        {
                            string textSeriedData;
                            if (oneRow)
                            {
                                int r = sharedRef.Row + ro - row;
                                if (sameSheet)
                                {
                                    textSeriedData = FormulaEngine.UnparseA1Reference(r, sharedRef.Column, r, sharedRef.Column2);
                                }
                                else
                                {
                                    var temp = new RangeReference(r, sharedRef.Column, sharedRef._topLeft._relation, r, sharedRef.Column2, sharedRef._bottomRight._relation);
                                    textSeriedData = FormulaEngine.UnparseA1Reference(temp, sourceSheet, null);
                                }
                            }
                            else
                            {
                                var c = sharedRef.Column + ro - row;
                                if (sameSheet)
                                {
                                    textSeriedData = FormulaEngine.UnparseA1Reference(sharedRef.Row, c, sharedRef.Row2, c);
                                }
                                else
                                {
                                    var temp = new RangeReference(sharedRef.Row, c, sharedRef._topLeft._relation, sharedRef.Row2, c, sharedRef._bottomRight._relation);
                                    textSeriedData = FormulaEngine.UnparseA1Reference(temp, sourceSheet, null);
                                }
                            }

                            Sparkline sparkline = new Sparkline(ro, column, this, textSeriedData, true);
                            if (generating)
                                _sparklines.Add(sparkline);
                            else
                                AddSparklinePrivate(sparkline);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Arbitrary caller data; the group stores it without reading it.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>Whether the rows/columns switch applies: only a group that plots by rows or by columns.</summary>
        public bool IsSwitchable() => PlotBy != SparklineRowCol.None;

        /// <summary>
        /// Reading recomputes the cached direction when it has been invalidated.
        /// </summary>
        public SparklineRowCol PlotBy
        {
            get
            {
                if (_plotBy == null)
                    UpdatePlotBy();
                return _plotBy.Value;
            }

            set
            {
                // Setting None, or the current value, does nothing, and so does any change while
                // the current direction is None. Each member's new data range is cut from the
                // union of all members' ranges on the first member's sheet.
                if (value != SparklineRowCol.None)
                {
                    SparklineRowCol oldPlotBy = PlotBy;
                    if (oldPlotBy != SparklineRowCol.None && value != oldPlotBy)
                    {
                        int size = _sparklines._size;
                        var innerArray = _sparklines._innerArray;
                        var union = innerArray[0].DataRange.Reference._range;
                        int i;
                        for (i = 1; i < size; i++)
                        {
                            WorksheetReference reference = innerArray[i].DataRange.Reference;
                            union.Union(ref reference._range);
                        }
                        var worksheet = innerArray[0].DataRange.Reference.WorksheetInternal;
                        // Member i gets row union.Row + i across the union's columns; in the other
                        // branch, member i gets column union.Column + i across its rows. With a
                        // union of A1:C3 and three members, switching to Rows gives A1:C1, A2:C2
                        // and A3:C3. Because UpdatePlotBy only reports a direction when the union
                        // is square, the number of rows equals the number of columns, so each
                        // member receives exactly one line.
                        if (value == SparklineRowCol.Rows)
                        {
                            var startCol = union.Column;
                            var endCol = union.Column2;
                            var startRow = union.Row;
                            for (i = 0; i < size; i++)
                            {
                                innerArray[i].ModifySourceData(new WorksheetReference(worksheet, startRow, startCol, startRow, endCol));
                                startRow++;
                            }
                        }
                        else
                        {
                            var startRow = union.Row;
                            var endRow = union.Row2;
                            var startCol = union.Column;
                            for (i = 0; i < size; i++)
                            {
                                innerArray[i].ModifySourceData(new WorksheetReference(worksheet, startRow, startCol, endRow, startCol));
                                startCol++;
                            }
                        }

                        // The cache is set directly because the new layout is known, and the span
                        // from the first to the last member cell is repainted.
                        _plotBy = value;
                        var first = _sparklines._innerArray[0];
                        var last = _sparklines._innerArray[_sparklines._size - 1];
                        worksheet.NotifyUIManager(first.Row, first.Column, last.Row, last.Column, ActionCategory.General);
                    }
                }
            }
        }

        /// <summary>
        /// Call after any change to members, locations or data ranges so that PlotBy is recomputed
        /// lazily.
        /// </summary>
        internal void DirtyPlotBy()
        {
            _plotBy = null;
        }

        /// <summary>
        /// Leaves the direction as None unless all of these hold. There must be more than one
        /// member, none using a defined-name source. Member cells must form an unbroken run down a
        /// column or across a row in list order. Data ranges must be on one sheet and step by one
        /// row or one column each. The combined data block must be square. Members at E1, E2, E3
        /// with data A1:C1, A2:C2, A3:C3 give Rows.
        /// </summary>
        internal void UpdatePlotBy()
        {
            _plotBy = SparklineRowCol.None;
            int count = _sparklines._size;
            if (count > 1)
            {
                var innerArray = _sparklines._innerArray;
                var spk = innerArray[0];
                if (!spk.DataRange.IsDefinedNameDataSource())
                {
                    bool isRowsMode;
                    WorksheetReference srcReference = spk.DataRange.Reference;
                    int row = spk.Row, col = spk.Column;
                    Reference loc = new Reference(row, col, row, col);      // A little bit tricky.
                    spk = innerArray[1];
                    // Sparkline's location
                    row = spk.Row;
                    col = spk.Column;
                    // The second member sets the location direction: directly below means a
                    // vertical run, directly to the right a horizontal one, and anything else ends
                    // with None.
                    if (row == loc.Row2 + 1)
                    {
                        isRowsMode = true;
                        loc.Row2 = row;
                    }
                    else if (col == loc.Column2 + 1)
                    {
                        isRowsMode = false;
                        loc.Column2 = col;
                    }
                    else
                        return;

                    // The data direction (isRows) is found separately from the location direction,
                    // so members across a row can still plot by rows. For the second member only
                    // the start row or start column is compared.
                    WorksheetReference dataRef = spk.DataRange.Reference;
                    if (dataRef.WorksheetInternal == srcReference.WorksheetInternal)
                    {
                        bool isRows;
                        if (dataRef._range.Row == srcReference._range.Row + 1)
                        {
                            isRows = true;
                            srcReference._range.Row2 = dataRef._range.Row;
                        }
                        else if (dataRef._range.Column == srcReference._range.Column + 1)
                        {
                            isRows = false;
                            srcReference._range.Column2 = dataRef._range.Column;
                        }
                        else
                            return;

                        // From the third member on, each data range must be exactly one row (or
                        // one column) that continues the block and spans the same columns (or
                        // rows), and its cell must extend the location run.
                        for (int i = 2; i < count; i++)
                        {
                            spk = innerArray[i];
                            if (spk.DataRange.IsDefinedNameDataSource())
                                return;

                            row = spk.Row;
                            col = spk.Column;
                            if (isRowsMode)
                            {
                                if (row != loc.Row2 + 1)
                                    return;
                                loc.Row2 += 1;
                            }
                            else
                            {
                                if (col != loc.Column2 + 1)
                                    return;
                                loc.Column2 += 1;
                            }

                            dataRef = spk.DataRange.Reference;
                            if (isRows)
                            {
                                if (dataRef.WorksheetInternal != srcReference.WorksheetInternal ||
                                    dataRef._range.RowCount != 1 ||
                                    dataRef._range.Row != srcReference._range.Row2 + 1 ||
                                    dataRef._range.Column != srcReference._range.Column ||
                                    dataRef._range.Column2 != srcReference._range.Column2)
                                    return;

                                srcReference._range.Row2 += 1;
                            }
                            else
                            {
                                if (dataRef.WorksheetInternal != srcReference.WorksheetInternal ||
                                    dataRef._range.ColumnCount != 1 ||
                                    dataRef._range.Column != srcReference._range.Column2 + 1 ||
                                    dataRef._range.Row != srcReference._range.Row ||
                                    dataRef._range.Row2 != srcReference._range.Row2)
                                    return;

                                srcReference._range.Column2 += 1;
                            }
                        }

                        // A square block means swapping direction in the PlotBy setter gives each
                        // member exactly one line, so only then is a direction reported.
                        if (srcReference._range.RowCount == srcReference._range.ColumnCount)
                        {
                            _plotBy = isRows ? SparklineRowCol.Rows : SparklineRowCol.Columns;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the date range as text in the workbook's reference style (A1 or R1C1), or an
        /// empty string when there is none.
        /// </summary>
        string ISparklineGroup.DateRange
        {
            get
            {
                SparklineDataSource dataRange = DateRange;
                if (dataRange != null)
                {
                    if (!_worksheet._workbookSet._calcEngine.IsA1Reference)
                    {
                        return dataRange.RefersToR1C1;
                    }

                    return dataRange.GetRefersTo(0, 0);
                }

                return "";
            }
            // An empty value removes the date range. Text that Create rejects leaves the current
            // one in place. PlotBy is invalidated in every case.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    DateRange?.DeleteInternal();
                    DateRange = null;
                }
                else
                {
                    var dataRange = SparklineDataSource.Create(_worksheet, value, this, null, double.NaN, true);
                    if (dataRange != null)
                    {
                        DateRange?.DeleteInternal();
                        DateRange = dataRange;
                    }
                }

                DirtyPlotBy();
            }
        }

        /// <summary>
        /// Returns a Range when the member cells reduce to one rectangle, and a MultiRange
        /// otherwise (an empty group gives a MultiRange over no rectangles).
        /// </summary>
        IRange ISparklineGroup.Location
        {
            get
            {
                Worksheet worksheet = _worksheet;
                Reference[] references = GetRanges();
                int count = references.Length;
                if (count == 1)
                {
                    return new Range(worksheet, references[0]);
                }

                return new MultiRange(worksheet, references, 0, 0);
            }
            // Only a MultiRange with exactly one single-cell range per member is accepted; range i
            // becomes the cell of member i. Any other value, including a plain Range, is ignored.
            set
            {
                if (value is MultiRange multiRange)
                {
                    int count = _sparklines._size;
                    Range[] ranges = multiRange._ranges;
                    if (ranges.Length == count)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            var range = ranges[i];
                            if (range.RowCount > 1 || range.ColumnCount > 1)
                                return;
                        }

                        var innerArray = _sparklines._innerArray;
                        for (int i = 0; i < count; i++)
                        {
                            var range = ranges[i];
                            innerArray[i].ModifyLocation(range.Row, range.Column, false);
                        }

                        DirtyPlotBy();
                        NotifyUI();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the text from each member's data range, grouped by worksheet and merged into
        /// rectangles per sheet, then joined with commas. The sheet name is omitted for ranges on
        /// the group's own sheet. If any member's reference is invalid, the whole result is
        /// "#REF!".
        /// </summary>
        string ISparklineGroup.SourceData
        {
            get
            {
                bool A1 = _worksheet._workbookSet._calcEngine.IsA1Reference;
                int last = _sparklines._size - 1;
                var innerArray = _sparklines._innerArray;

                Dictionary<Worksheet, AutoMergedCellStorage> refereceStorages = new Dictionary<Worksheet, AutoMergedCellStorage>();
                for (int i = 0; i <= last; i++)
                {
                    Sparkline sl = innerArray[i];
                    WorksheetReference reference = sl.DataRange.Reference;
                    if (reference.IsValid(false))
                    {
                        AutoMergedCellStorage referenceStorage;
                        if (!refereceStorages.TryGetValue(reference.WorksheetInternal, out referenceStorage))
                        {
                            referenceStorage = new AutoMergedCellStorage();
                            refereceStorages.Add(reference.WorksheetInternal, referenceStorage);
                        }
                        RangeReference range = (RangeReference)reference._range;
                        // UpdateRelations sets the relative or absolute flags that the source
                        // carries, so the text shows the same $ markers the user entered.
                        sl.DataRange.UpdateRelations(ref range);
                        referenceStorage.Merge(range);
                    }
                    else
                    {
                        return "#REF!";
                    }
                }

                StringBuilder builder = StringBuilderCache.Acquire();
                foreach (var kvp in refereceStorages)
                {
                    Worksheet sheet = kvp.Key;
                    if (sheet == _worksheet) sheet = null;
                    AutoMergedCellStorage referenceStorage = kvp.Value;
                    for (int i = 0, count = referenceStorage.Count; i < count; i++)
                    {
                        RangeReference r = referenceStorage[i];
                        if (A1)
                        {
                            FormulaEngine.UnparseA1Reference(r, builder, sheet, null);
                        }
                        else
                        {
                            FormulaEngine.UnparseR1C1Reference(r, builder, sheet, null);
                        }

                        builder.Append(',');
                    }
                }

                int length = builder.Length;
                if (length > 0)
                    builder.Length = length - 1;     // Remove the last comma.
                return StringBuilderCache.GetStringAndRelease(builder);
            }
            // Reuses ModifySourceData, so the value is applied to the group's current locations.
            set
            {
                ((ISparklineGroup)this).ModifySourceData(value);
            }
        }

        /// <summary>
        /// Reads the backing array directly, unlike the class indexer, which returns null at or
        /// past Count.
        /// </summary>
        ISparkline ISparklineGroup.this[int index]
        {
            get { return _sparklines._innerArray[index]; }
        }

        DisplayBlanksAs ISparklineGroup.DisplayBlanksAs
        {
            get { return DisplayBlanksAs; }
            // Marks only the members' data ranges dirty, without the group data, then repaints; it
            // does so even when the value has not changed.
            set
            {
                DisplayBlanksAs = value;
                DirtyDataRange(false);
                NotifyUI();
            }
        }

        /// <summary>
        /// Marks every member's data range dirty and passes includeGroupData along; when it is true
        /// the date range is also marked dirty. The calc engine then runs its pending finalize work
        /// before this returns, so a following repaint sees the new state.
        /// </summary>
        internal void DirtyDataRange(bool includeGroupData)
        {
            var innerArray = _sparklines._innerArray;
            for (int i = 0, count = _sparklines._size; i < count; i++)
            {
                innerArray[i].DataRange.SetDirty(true, includeGroupData);
            }

            if (includeGroupData)
                DateRange?.SetDirty(true, true);

            _worksheet._workbookSet._calcEngine.ExecutePendingFinalize();
        }

        /// <summary>
        /// Changes only on a real difference, and dirties the group data as well as the members'
        /// data ranges.
        /// </summary>
        bool ISparklineGroup.DisplayHidden
        {
            get { return DisplayHidden; }
            set
            {
                if (DisplayHidden != value)
                {
                    DisplayHidden = value;
                    DirtyDataRange(true);

                    NotifyUI();
                }
            }
        }

        /// <summary>
        /// Values outside 0..1584 inclusive are ignored without notice; NaN fails both comparisons
        /// and is ignored too.
        /// </summary>
        double ISparklineGroup.LineWeight
        {
            get { return LineWeight; }
            set
            {
                if (value >= 0 && value <= 1584)
                {
                    LineWeight = value;
                    NotifyUI();
                }
            }
        }

        /// <summary>
        /// Stores the color and repaints, with no check for an unchanged value.
        /// </summary>
        Color ISparklineGroup.SeriesColor
        {
            get { return SeriesColor; }
            set
            {
                SeriesColor = value;
                NotifyUI();
            }
        }

        ISparkAxes ISparklineGroup.Axes
        {
            get { return this; }
        }

        ISparkVerticalAxis ISparkAxes.Vertical
        {
            get { return this; }
        }

        /// <summary>
        /// The scale-type and custom-value setters on this axis store the value without validation
        /// and always repaint.
        /// </summary>
        SparkScale ISparkVerticalAxis.MinScaleType
        {
            get { return MinAxisType; }
            set
            {
                MinAxisType = value;
                NotifyUI();
            }
        }

        SparkScale ISparkVerticalAxis.MaxScaleType
        {
            get { return MaxAxisType; }
            set
            {
                MaxAxisType = value;
                NotifyUI();
            }
        }

        double ISparkVerticalAxis.CustomMinScaleValue
        {
            get { return ManualMin; }
            set
            {
                ManualMin = value;
                NotifyUI();
            }
        }

        double ISparkVerticalAxis.CustomMaxScaleValue
        {
            get { return ManualMax; }
            set
            {
                ManualMax = value;
                NotifyUI();
            }
        }

        /// <summary>
        /// A new adapter is returned on each read; it holds only the group and a selector, so
        /// separate adapters read and write the same group values.
        /// </summary>
        ISparkColor ISparkHorizontalAxis.Axis
        {
            get { return new SparkColorAdapter(this, Axis_Horizontal); }
        }

        bool ISparkHorizontalAxis.RightToLeftPlotOrder
        {
            get { return RightToLeft; }
            set
            {
                RightToLeft = value;
                NotifyUI();
            }
        }

        /// <summary>
        /// Turning the date axis off also releases and discards the date range; turning it on keeps
        /// whatever range is already set.
        /// </summary>
        bool ISparkHorizontalAxis.IsDateAxis
        {
            get { return IsDateAxis; }
            set
            {
                IsDateAxis = value;
                if (value == false)
                {
                    DateRange?.DeleteInternal();
                    DateRange = null;
                }
                NotifyUI();
            }
        }

        ISparkHorizontalAxis ISparkAxes.Horizontal
        {
            get { return this; }
        }

        ISparkPoints ISparklineGroup.Points
        {
            get { return this; }
        }

        /// <summary>
        /// Each point accessor returns a fresh adapter bound to its selector; the values themselves
        /// live on the group.
        /// </summary>
        ISparkColor ISparkPoints.Negative
        {
            get { return new SparkColorAdapter(this, Point_Negative); }
        }

        ISparkColor ISparkPoints.Markers
        {
            get { return new SparkColorAdapter(this, Point_Markers); }
        }

        ISparkColor ISparkPoints.Lowpoint
        {
            get { return new SparkColorAdapter(this, Point_Lowpoint); }
        }

        ISparkColor ISparkPoints.Lastpoint
        {
            get { return new SparkColorAdapter(this, Point_Lastpoint); }
        }

        ISparkColor ISparkPoints.Highpoint
        {
            get { return new SparkColorAdapter(this, Point_Highpoint); }
        }

        ISparkColor ISparkPoints.Firstpoint
        {
            get { return new SparkColorAdapter(this, Point_Firstpoint); }
        }

        /// <summary>
        /// Presents one of the group's color and visibility pairs as an ISparkColor, chosen by the
        /// selector byte.
        /// </summary>
        private class SparkColorAdapter : ISparkColor
        {
            private SparklineGroup _spklGroup;
            private byte _type;

            public SparkColorAdapter(SparklineGroup spklGroup, byte type)
            {
                _spklGroup = spklGroup;
                this._type = type;
            }

            public Color Color
            {
                get
                {
                    // Point_Markers, and any selector value without a case, is served by the
                    // default branch.
                    switch (this._type)
                    {
                        case Point_Negative:
                            return _spklGroup.NegativeColor;
                        case Point_Lowpoint:
                            return _spklGroup.LowColor;
                        case Point_Lastpoint:
                            return _spklGroup.LastColor;
                        case Point_Highpoint:
                            return _spklGroup.HighColor;
                        case Point_Firstpoint:
                            return _spklGroup.FirstColor;
                        case Axis_Horizontal: return _spklGroup.AxisColor;
                        default:
                            return _spklGroup.MarkersColor;
                    }
                }

                set
                {
                    switch (this._type)
                    {
                        case Point_Negative:
                            _spklGroup.NegativeColor = value;
                            break;
                        case Point_Lowpoint:
                            _spklGroup.LowColor = value;
                            break;
                        case Point_Lastpoint:
                            _spklGroup.LastColor = value;
                            break;
                        case Point_Highpoint:
                            _spklGroup.HighColor = value;
                            break;
                        case Point_Firstpoint:
                            _spklGroup.FirstColor = value;
                            break;
                        case Axis_Horizontal:
                            _spklGroup.AxisColor = value; break;
                        default:
                            _spklGroup.MarkersColor = value;
                            break;
                    }
                    // Every set repaints the whole group, even when the value is unchanged.
                    _spklGroup.NotifyUI();
                }
            }

            public bool Visible
            {
                get
                {
                    switch (this._type)
                    {
                        case Point_Negative:
                            return _spklGroup.ShowNegative;
                        case Point_Lowpoint:
                            return _spklGroup.ShowLow;
                        case Point_Lastpoint:
                            return _spklGroup.ShowLast;
                        case Point_Highpoint:
                            return _spklGroup.ShowHigh;
                        case Point_Firstpoint:
                            return _spklGroup.ShowFirst;
                        case Axis_Horizontal: return _spklGroup.DisplayXAxis;
                        default:
                            return _spklGroup.ShowMarkers;
                    }
                }

                set
                {
                    switch (this._type)
                    {
                        case Point_Negative:
                            _spklGroup.ShowNegative = value;
                            break;
                        case Point_Lowpoint:
                            _spklGroup.ShowLow = value;
                            break;
                        case Point_Lastpoint:
                            _spklGroup.ShowLast = value;
                            break;
                        case Point_Highpoint:
                            _spklGroup.ShowHigh = value;
                            break;
                        case Point_Firstpoint:
                            _spklGroup.ShowFirst = value;
                            break;
                        case Axis_Horizontal:
                            _spklGroup.DisplayXAxis = value; break;
                        default:
                            _spklGroup.ShowMarkers = value;
                            break;
                    }
                    // As with Color, the repaint happens after every set, whatever the previous
                    // value was.
                    _spklGroup.NotifyUI();
                }
            }
        }
    }
}
