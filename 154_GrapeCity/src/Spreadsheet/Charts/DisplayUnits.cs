/*
 * Holds an axis's display-unit setting, which is either a custom divisor or a built-in unit,
 * together with an optional label, and divides axis values by that unit for display. DisplayUnits
 * reads and writes the dispUnits XML element. It forwards styling, text and format requests to its
 * DisplayUnitsLabel, mostly doing nothing when no label exists. DisplayUnitsLabel owns the label's
 * layout, shape properties, rich text and text properties, and takes its style defaults from the
 * AxisTitle chart element. The custom unit always takes precedence over the built-in unit, both
 * when computing values and when exporting.
 */
using System.Xml;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;

namespace GrapeCity.Spreadsheet.Charts
{
    public class DisplayUnits : IChartFormatOwner
    {
        /// <summary>
        /// Used only when no custom unit is set; any enum value without its own case in
        /// GetDisplayValue leaves values unscaled.
        /// </summary>
        internal DisplayUnit _builtInUnit;
        /// <summary>
        /// Custom divisor. NaN, set by the constructor, and 0 both mean "no custom unit".
        /// </summary>
        internal double _custUnit;
        /// <summary>
        /// Optional label. When it is null, the label-related members return null or do nothing.
        /// </summary>
        internal DisplayUnitsLabel _dispUnitsLbl;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayUnits"/> class.
        /// </summary>
        public DisplayUnits()
        {
            // Starting at NaN keeps HasCustomUnit false until Import or other code assigns a real
            // divisor.
            _custUnit = double.NaN;
        }
        internal bool HasCustomUnit { get { return IsValueCustomUnit(_custUnit); } }

        /// <summary>
        /// Setting null clears only the label's text document and keeps the label itself. Setting a
        /// non-null value creates the label on demand before storing the document.
        /// </summary>
        internal GrapeCity.Drawing.TextDocument TextDocument
        {
            get
            {
                return _dispUnitsLbl?.TextDocument;
            }
            set
            {
                if (value == null)
                {
                    if (_dispUnitsLbl != null)
                    {
                        // Delete only TextDocument
                        _dispUnitsLbl.TextDocument = null;
                    }
                }
                else
                {
                    if (_dispUnitsLbl == null)
                        _dispUnitsLbl = new DisplayUnitsLabel();

                    _dispUnitsLbl.TextDocument = value;
                }
            }
        }

        /// <summary>
        /// Rejects both NaN and 0, so GetDisplayValue can never divide by zero through the custom
        /// path. For example, 0 gives false, NaN gives false and 2.5 gives true.
        /// </summary>
        internal static bool IsValueCustomUnit(double custUnit)
        {
            return custUnit != 0 && double.IsNaN(custUnit) == false;
        }

        internal double GetDisplayValue(double value)
        {
            return GetDisplayValue(value, _custUnit, _builtInUnit);
        }

        /// <summary>
        /// The custom unit is checked first, so it overrides builtInUnit whenever it is set. For
        /// example, 2,500,000 with Millions gives 2.5, and the same value with custUnit 500 gives
        /// 5000 regardless of the built-in unit.
        /// </summary>
        internal static double GetDisplayValue(double value, double custUnit, DisplayUnit builtInUnit)
        {
            if (IsValueCustomUnit(custUnit))
                return value / custUnit;

            switch (builtInUnit)
            {
                // Any built-in unit without a case below returns the value unchanged.
                default:
                    return value;
                case DisplayUnit.Thousands:
                    return value / 1000;

                case DisplayUnit.TenThousands:
                    return value / 10000;

                case DisplayUnit.HundredThousands:
                    return value / 100000;

                case DisplayUnit.Millions:
                    return value / 1000000;

                case DisplayUnit.TenMillions:
                    return value / 10000000;

                case DisplayUnit.HundredMillions:
                    return value / 100000000;

                case DisplayUnit.Billions:
                    return value / 1000000000;

                case DisplayUnit.Trillions:
                    return value / 1000000000000;

                // Case order has no effect here. Hundreds simply sits last and divides by 100, so
                // 250 gives 2.5.
                case DisplayUnit.Hundreds:
                    return value / 100;
            }
        }

        /// <summary>
        /// Generace DisplayUnit text depending on units
        /// </summary>
        internal string GetAutoDisplayUnitText()
        {
            // Built-in units get their text from the GetDisplayAxisUnit extension. A custom unit
            // becomes "x" followed by the number in invariant culture, so 2500 gives "x2500" and
            // 0.5 gives "x0.5" on every machine culture.
            if (!this.HasCustomUnit)
            {
                return _builtInUnit.GetDisplayAxisUnit();
            }
            else
            {
                return "x" + _custUnit.ToString(SpreadsheetHelper.InvariantCultureInfo);
            }
        }

        /// <summary>
        /// Expects the reader to be on the dispUnits start element and reads its children until the
        /// first EndElement it meets, which is taken as the close of dispUnits. Child readers and
        /// IgnoreReadingElement have to consume their own elements, or an inner end tag would stop
        /// the import early.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "custUnit":
                                _custUnit = reader.GetValAttributeAsDouble();
                                break;
                            case "builtInUnit":
                                _builtInUnit = reader.ReadBuiltInUnit();
                                break;
                            case "dispUnitsLbl":
                                // A dispUnitsLbl element always replaces any existing label with a
                                // freshly imported one.
                                _dispUnitsLbl = new DisplayUnitsLabel();
                                _dispUnitsLbl.Import(reader, packagePart, context);
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes exactly one of custUnit or builtInUnit. When no custom unit is set, builtInUnit
        /// is written even at its default value. rImageId is passed by reference so that image ids
        /// the label's export consumes carry back to the caller.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "dispUnits", null);
            if (HasCustomUnit)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "custUnit", _custUnit, prefix);
            }
            else
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "builtInUnit", _builtInUnit.GetAxisUnit(), prefix);
            }

            if (_dispUnitsLbl != null)
            {
                _dispUnitsLbl.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Both units are value types and are copied directly. The label is deep-copied through
        /// DisplayUnitsLabel.Clone, so the two instances share no label state.
        /// </summary>
        internal DisplayUnits Clone()
        {
            var ret = new DisplayUnits();
            ret._builtInUnit = _builtInUnit;
            ret._custUnit = _custUnit;
            ret._dispUnitsLbl = _dispUnitsLbl?.Clone();
            return ret;
        }

        /// <summary>
        /// Only the label carries style-dependent formatting, so with no label this does nothing.
        /// </summary>
        internal void ApplyChartStyle(ChartObject chartObject)
        {
            if (_dispUnitsLbl != null)
            {
                _dispUnitsLbl.ApplyChartStyle(chartObject);
            }
        }

        /// <summary>
        /// Forwards keepCustomSettingsOnly unchanged. Without a label, nothing is cleared.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            if (_dispUnitsLbl != null)
            {
                _dispUnitsLbl.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
            }
        }

        #region IChartFormatOwner
        /// <summary>
        /// The getter returns null when there is no label. The setter silently drops the value in
        /// that case instead of creating a label.
        /// </summary>
        ShapeProperties IChartFormatOwner.ShapeProperties
        {
            get { return _dispUnitsLbl?.ShapeProperties; }
            set { if (_dispUnitsLbl != null) _dispUnitsLbl.ShapeProperties = value; }
        }

        GrapeCity.Drawing.TextDocument IChartFormatOwner.TextDocument
        {
            get
            {
                // Picks the text source in order: no rich text means the auto unit text, rich text
                // without a document means its plain text, and a rich text document is returned as
                // is.
                ChartText tx = _dispUnitsLbl._tx;
                string text;
                if (tx == null)
                    text = GetAutoDisplayUnitText();
                else if (tx.TextDocument == null)
                    text = tx.Text;
                else
                    return tx.TextDocument;

                // For the plain-text cases, the text properties are cloned so the label's _txPr is
                // not modified. The text is set on the copy, and the first paragraph's runs are
                // replaced by a single default TextFormat covering the whole string. For "x2500"
                // that is positions 0 to 5.
                GrapeCity.Drawing.TextDocument textDocument = _dispUnitsLbl._txPr.Clone();
                textDocument.Text = text;
                textDocument[0].Runs = new IntervalArray<TextFormat>();
                textDocument[0].Runs.Fill(0, text.Length, new TextFormat());
                return textDocument;
            }
            set
            {
                // Copies the incoming formatting into _txPr and, when a rich text document exists,
                // into that document too, so the two stay consistent.
                value.EditInPlace = false;
                _dispUnitsLbl._txPr.CopyFrom(value);
                if (value != null)
                {
                    var tx = _dispUnitsLbl._tx;
                    if (tx != null && tx.TextDocument != null)
                        tx.TextDocument.CopyFrom(value);
                }
            }
        }

        /// <summary>
        /// Text can only be set on an existing label; without one the call is ignored.
        /// </summary>
        void IChartFormatOwner.SetText(string text, ChartObject chartObject)
        {
            if (_dispUnitsLbl != null)
            {
                _dispUnitsLbl.SetText(text);
            }
        }

        SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            // Always reports the default scheme color, independent of the chart object.
            return SchemeColor.Default;
        }

        GrapeCity.Drawing.TextDocument IChartFormatOwner.GetAutoTextDocument(ChartObject chartObject)
        {
            return _dispUnitsLbl?.GetAutoTextDocument(chartObject);
        }

        void IChartFormatOwner.OnUpdatedText()
        {
            if (_dispUnitsLbl != null)
            {
                _dispUnitsLbl.OnUpdatedText();
            }
        }

        /// <summary>
        /// Display units report no parent in the format-owner chain.
        /// </summary>
        IChartFormatOwner IChartFormatOwner.Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The shape type is fixed, and ChangeShapeType below does nothing.
        /// </summary>
        bool IChartFormatOwner.CanChangeShapeType
        {
            get
            {
                return false;
            }
        }

        void IChartFormatOwner.ChangeShapeType(AutoShapeType shapeType)
        {
        }

        /// <summary>
        /// Returns null when there is no label; otherwise the label's AxisTitle-based auto format
        /// is used.
        /// </summary>
        ShapeProperties IChartFormatOwner.GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return _dispUnitsLbl?.GetAutoFormat(theme, chartObject);
        }
        #endregion
    }

    /// <summary>
    /// The label part of display units. _tx holds explicit rich text, _txPr holds text properties,
    /// and _spPr and _layout hold shape format and position. Any of them may be null.
    /// </summary>
    internal class DisplayUnitsLabel
    {
        internal ManualLayout _layout;
        internal ShapeProperties _spPr;
        internal ChartText _tx;
        internal GrapeCity.Drawing.TextDocument _txPr;

        #region IChartFormatOwner
        public ShapeProperties ShapeProperties
        {
            get
            {
                return _spPr;
            }
            set
            {
                _spPr = value;
            }
        }

        public IChartFormatOwner Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Display-unit labels are styled as axis titles, so the default shape properties come from
        /// the AxisTitle element of the chart style.
        /// </summary>
        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return chartObject.Style.GetChartElementSpPr(ChartElement.AxisTitle, theme);
        }

        /// <summary>
        /// The getter prefers the rich text document when one exists and falls back to _txPr. The
        /// setter writes to whichever place the getter would read.
        /// </summary>
        public GrapeCity.Drawing.TextDocument TextDocument
        {
            get
            {
                if (_tx != null && _tx.TextDocument != null)
                    return _tx.TextDocument;
                return _txPr;
            }
            set
            {
                if (_tx != null && _tx.TextDocument != null)
                    _tx.TextDocument = value;
                else
                    _txPr = value;
            }
        }

        public bool CanChangeShapeType
        {
            get { return false; }
        }

        public void SetText(string text)
        {
            // _tx is passed by reference so ChartText.SetText can create or replace it. _txPr is
            // supplied alongside it.
            ChartText.SetText(ref _tx, text, _txPr);
        }

        internal GrapeCity.Drawing.TextDocument GetTextDocument(Workbook workbook, ChartObject chartObject, out bool autoGenerate)
        {
            // Delegates to the title text logic with the AxisTitle element; autoGenerate is set by
            // that helper.
            return Title.GetText(workbook, chartObject, _tx, _spPr, _txPr, out autoGenerate, ChartElement.AxisTitle, null);
        }
        #endregion

        /// <summary>
        /// Uses the same read-until-EndElement loop as DisplayUnits.Import. Each recognised child
        /// replaces its field, and unknown children are skipped.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "layout":
                                _layout = reader.ReadManualLayout();
                                break;
                            case "tx":
                                _tx = new ChartText();
                                _tx.Import(reader, packagePart, context, false);
                                break;
                            case "spPr":
                                _spPr = new ShapeProperties(false);
                                _spPr.Import(reader, packagePart, context, null);
                                break;
                            case "txPr":
                                _txPr = new GrapeCity.Drawing.TextDocument(true);
                                _txPr.ReadBody(reader, packagePart, context, context.Worksheet, true);
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes the children in the fixed sequence layout, tx, spPr, txPr and omits any that are
        /// null.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "dispUnitsLbl", null);

            if (_layout != null)
            {
                _layout.Export(writer, packagePart, context, parent, prefix);
            }
            if (_tx != null)
            {
                _tx.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            }
            if (_spPr != null)
            {
                _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            }
            if (_txPr != null)
            {
                _txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
            }

            writer.WriteEndElement();
        }

        internal DisplayUnitsLabel Clone()
        {
            var ret = new DisplayUnitsLabel();
            // The layout is cloned only when present, so a null layout stays null in the copy.
            ret._layout = _layout == null ? null : _layout.Clone();
            // The shape properties copy keeps the Mutable flag of the source.
            ret._spPr = _spPr == null ? null : _spPr.Clone(_spPr.Mutable);
            // The rich text copy is made through the generic Clone(true) and cast back to
            // ChartText.
            ret._tx = _tx?.Clone(true) as ChartText;
            // The text properties copy keeps the EditInPlace flag of the source.
            ret._txPr = _txPr == null ? null : _txPr.CloneDocument(_txPr.EditInPlace, true);

            return ret;
        }

        public GrapeCity.Drawing.TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            // Starts from the style's default axis-title text format for the workbook and lets the
            // chart object adjust it before returning it.
            var textDocument = chartObject.Style.GetDefaultTextFormat(ChartElement.AxisTitle, chartObject.Worksheet.Workbook, chartObject);
            chartObject.PrepareAutoTextDocument(textDocument);
            return textDocument;
        }

        public void OnUpdatedText()
        {
            // Pushes _txPr formatting into the rich text document after a text update, but only
            // when both exist.
            if (_tx != null && _tx.TextDocument != null && _txPr != null)
            {
                _tx.TextDocument.CopyFrom(_txPr);
            }
        }

        internal void ApplyChartStyle(ChartObject chartObject)
        {
            // The results of the style helpers are assigned back, so the returned instances
            // replace the current fields, including fields that were null.
            _spPr = chartObject.ApplyChartStyle(_spPr, ChartElement.AxisTitle, null);
            _txPr = chartObject.GetChartElementTextDocument(ChartElement.AxisTitle, null, _txPr);

            if (_tx != null)
                _tx.ApplyChartStyle(chartObject, ChartElement.AxisTitle, null);
        }

        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            // Clears shape and text properties against the AxisTitle defaults, then does the same
            // for the rich text if present.
            _spPr = chartObject.ClearToMatchStyle(_spPr, ChartElement.AxisTitle, keepCustomSettingsOnly, true, null, false);
            _txPr = chartObject.ClearToMatchStyle(_txPr, ChartElement.AxisTitle, keepCustomSettingsOnly);

            if (_tx != null)
                _tx.ClearToMatchStyle(chartObject, ChartElement.AxisTitle, keepCustomSettingsOnly);
        }

        /// <summary>
        /// Sets the rotation on the rich text body first and then on TextDocument. When rich text
        /// exists, TextDocument resolves to that same document, so it is set twice. Otherwise the
        /// second step updates _txPr.
        /// </summary>
        internal void SetRotation(int rotation)
        {
            var tx = _tx;
            if (tx != null && tx.TextDocument != null && tx.TextDocument.BodyProperties != null)
            {
                tx.TextDocument.BodyProperties.Rotation = rotation;
            }

            var textDocument = this.TextDocument;
            if (textDocument != null && textDocument.BodyProperties != null)
                textDocument.BodyProperties.Rotation = rotation;
        }
    }
}
