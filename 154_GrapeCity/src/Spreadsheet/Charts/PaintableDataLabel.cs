/*
 * Holds the formatting state of one chart data label and turns it into something that can be
 * painted. State lives in two visibility bitmasks (parts shown, and parts explicitly assigned),
 * optional shape and text properties, a separator, a position, a number format and optional custom
 * text. Paint calls Format to get a text document: either the custom text merged with the default
 * formatting, or text built from the enabled parts joined by the separator. Paint then resolves
 * text and shape colors and wraps the result in a DataLabelShape, adding a legend key symbol when
 * asked. Import reads the OpenXML label children, including one known extension, and Export writes
 * them back in a fixed order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Acts as a format owner with no parent. Subclasses decide how instances are created, how
    /// custom text is detected and cleared, how unknown XML children are read and how the chart
    /// style is applied.
    /// </summary>
    internal abstract class PaintableDataLabel : IChartFormatOwner
    {
        /// <summary>
        /// Extension URI compared exactly on import and written on export; the extension carries
        /// the range-text flag and the callout shape type.
        /// </summary>
        private protected const string EXT_DATALABEL = "{CE6537A1-D6FC-4f65-9D91-7224C49458BB}";

        /// <summary>
        /// Parts currently shown; Get and every Show property test bits of this mask.
        /// </summary>
        private protected DataLabelVisibilities _visibility;
        /// <summary>
        /// Parts that were assigned through Set, whether to true or false, so IsSet can tell an
        /// explicit false from a value never given. For example, Set(Value, false) clears Value
        /// here in _visibility but adds it to this mask.
        /// </summary>
        private protected DataLabelVisibilities _visibilitySet;
        /// <summary>
        /// Null means no separator was given: Format then asks the owning labels for their default,
        /// and ExportNode writes no separator element.
        /// </summary>
        private string _separator;

        /// <summary>
        /// A non-null value makes Format build the label text from this label's own text
        /// properties. A shape type other than Unspecified also makes Export write the extension
        /// block.
        /// </summary>
        private ShapeProperties _spPr;
        /// <summary>
        /// Unspecified until set by import, copy or layout code; ResetLayout and SetDeleted put it
        /// back.
        /// </summary>
        private protected DataLabelPosition _dLblPos;
        /// <summary>
        /// Custom label text; when it has a text document, Format returns that document instead of
        /// composing text from the visibility flags.
        /// </summary>
        internal ChartText _tx;

        /// <summary>
        /// Text properties; when present, Format starts from them and PaintingTextDocument prefers
        /// them over the custom text.
        /// </summary>
        private protected TextDocument _txPr;
        /// <summary>
        /// Number format for values and percentages; its SourceLinked flag makes FormatValue take
        /// per-point formats from the series.
        /// </summary>
        internal LinkedNumberFormat _numFmt;

        internal abstract bool HasCustomTextField();
        internal abstract void ClearCustomText(TextDocument defaultTxDoc);
        private protected abstract PaintableDataLabel CreateInstance();
        private protected abstract void ImportNode(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context);

        internal abstract void ApplyChartStyle(ChartObject chartObject, Chart chart, BaseDataLabels dataLabels);

        /// <summary>
        /// All visibility bits start clear, so nothing is shown until Set, ApplyDataLabels or
        /// Import turns parts on.
        /// </summary>
        protected PaintableDataLabel()
        {
            _numFmt = LinkedNumberFormat.Default;
            _dLblPos = DataLabelPosition.Unspecified;
        }

        /// <summary>
        /// A data label has no parent format owner.
        /// </summary>
        public IChartFormatOwner Parent => null;

        /// <summary>
        /// Reads the data label shape properties from the chart style, taking the theme from the
        /// chart object's workbook.
        /// </summary>
        public ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
            => chartObject.Style.GetChartElementSpPr(ChartElement.DataLabel, chartObject.Worksheet._workbook.Theme, true);

        /// <summary>
        /// Data labels always report the default scheme color as their automatic color.
        /// </summary>
        GrapeCity.Core.SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
            => GrapeCity.Core.SchemeColor.Default;

        /// <summary>
        /// Forwards to the custom text's DumpData with the other label's custom text; nothing
        /// happens when this label has no custom text.
        /// </summary>
        internal void DumpData(PaintableDataLabel other)
        {
            _tx?.DumpData(other._tx);
        }

        /// <summary>
        /// Unlike Delete, also drops the custom text, so later painting composes text from the
        /// visibility flags again.
        /// </summary>
        internal virtual void CleanData()
        {
            // Clear reference to calculation engine.
            if (_tx != null)
            {
                _tx.DeleteInternal(false);
                _tx = null;
            }
        }

        /// <summary>
        /// Releases the custom text's internal state but keeps the reference.
        /// </summary>
        internal virtual void Delete()
        {
            _tx?.DeleteInternal(false);
        }

        public string Separator
        {
            get { return this._separator; }
            set { this._separator = value; }
        }

        /// <summary>
        /// Only the custom text is tied to the calculation engine; without it this does nothing.
        /// </summary>
        internal virtual void DetachFromCalcEngine()
        {
            _tx?.DetachFromCalcEngine();
        }

        /// <summary>
        /// Restores formula bindings for the custom text against the workbook; without custom text
        /// this does nothing.
        /// </summary>
        internal virtual void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
        {
            _tx?.LoadFormulaBindings(workbook, chartObj, true);
        }

        /// <summary>
        /// Export writes the extension element only when this is true: range text is shown, or a
        /// shape type is set.
        /// </summary>
        private protected virtual bool HasDataLabelExtension => ShowRange || (ShapeProperties != null && ShapeProperties._autoShapeType != AutoShapeType.Unspecified);

        /// <summary>
        /// With initTxPr false the text properties are left as they are.
        /// </summary>
        internal virtual void Initialize(ChartObject chartObject, Workbook workbook, bool initTxPr = true)
        {
            if (initTxPr)
            {
                // Takes the style's default data label text format for this workbook and chart.
                _txPr = chartObject.Style.GetDefaultTextFormat(ChartElement.DataLabel, workbook, chartObject);
                // With EditInPlace false, Format clones the document before writing text into it,
                // so painting never changes these stored properties.
                _txPr.EditInPlace = false;

                // [CAL-42472][PortSD][Excel] Need to unset bodypr rotation for data label when do the chart export .
                var bodyProperties = _txPr.BodyProperties;
                // Default body properties are supplied when the style has none, so the rotation
                // can be adjusted below.
                if (bodyProperties == null)
                    _txPr.BodyProperties = bodyProperties = DataLabels.GetDefaultBodyProperties();

                // An explicit zero replaces the default rotation marker.
                if (bodyProperties.IsRotationDefault)
                    bodyProperties.Rotation = 0.0;
            }
        }

        internal DataLabelPosition DataLabelPosition { get { return _dLblPos; } set {  _dLblPos = value; } }

        internal DataLabelVisibilities Visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        /// <summary>
        /// All requested bits must have been set: IsSet(Value | SeriesName) is false when only
        /// Value was assigned.
        /// </summary>
        internal bool IsSet(DataLabelVisibilities visibility)
        {
            return (_visibilitySet & visibility) == visibility;
        }

        /// <summary>
        /// True when any of the requested bits is shown.
        /// </summary>
        internal bool Get(DataLabelVisibilities visibility)
        {
            return (_visibility & visibility) != 0;
        }

        /// <summary>
        /// The bits always join _visibilitySet, even when value is false.
        /// </summary>
        internal void Set(DataLabelVisibilities visibility, bool value)
        {
            if (value)
                _visibility |= visibility;
            else
                _visibility &= ~visibility;
            _visibilitySet |= visibility;
        }

        /// <summary>
        /// Shape and text properties are cloned; the number format and the masks are copied by
        /// assignment. With includeChartText false the clone has no custom text, which
        /// CloneWithCalculatedText relies on before attaching its own. cloneFormula is passed on to
        /// the custom text's Clone.
        /// </summary>
        internal virtual PaintableDataLabel Clone(bool cloneFormula = true, bool includeChartText = true)
        {
            var ins = CreateInstance();
            ins._visibility = this._visibility;
            ins._visibilitySet = this._visibilitySet;
            ins._separator = this._separator;
            ins._spPr = this._spPr == null ? null : this._spPr.Clone();
            ins._dLblPos = this._dLblPos;
            if (includeChartText)
                ins._tx = (ChartText)_tx?.Clone(cloneFormula);
            ins._txPr = this._txPr == null ? null : this._txPr.CloneDocument(false, true);
            ins._numFmt = this._numFmt;
            return ins;
        }

        /// <summary>
        /// The base class never reports itself as deleted and ignores assignment; subclasses can
        /// override both.
        /// </summary>
        internal virtual bool Deleted
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// On true, detaches and drops the custom text, drops the text properties, hides every part
        /// and clears the position. Shape properties, separator and _visibilitySet are kept. On
        /// false only Deleted is assigned.
        /// </summary>
        internal virtual void SetDeleted(bool value)
        {
            Deleted = value;
            if (value)
            {
                if (_tx != null)
                {
                    _tx.DetachFromCalcEngine();
                    _tx = null;
                }
                _txPr = null;
                _visibility = DataLabelVisibilities.None;
                _dLblPos = DataLabelPosition.Unspecified;
            }
        }

        /// <summary>
        /// By default the shape properties are copied and the text properties are not. A null
        /// property on the source never overwrites this label's own. Number format, position and
        /// both masks are always copied. Custom text is never copied.
        /// </summary>
        internal void CopySettings(PaintableDataLabel dataLabel, bool ignoreSpPr = false, bool ignoreTxPr = true)
        {
            this.Separator = dataLabel.Separator;
            if (!ignoreSpPr)
            {
                if (dataLabel.ShapeProperties != null)
                    this.ShapeProperties = dataLabel.ShapeProperties.Clone();
            }
            if (!ignoreTxPr)
            {
                if (dataLabel._txPr != null)
                    this._txPr = dataLabel._txPr.CloneDocument(false, true);
            }
            _numFmt = dataLabel._numFmt;
            _dLblPos = dataLabel.DataLabelPosition;
            _visibility = dataLabel._visibility;
            _visibilitySet = dataLabel._visibilitySet;
        }

        /// <summary>
        /// Only when there are no shape properties are the text properties pushed into the custom
        /// text's document; otherwise nothing changes.
        /// </summary>
        internal void SyncTextFormat()
        {
            if (ShapeProperties == null && _tx != null && _txPr != null)
                _tx.TextDocument?.CopyFrom(_txPr);
        }

        /// <summary>
        /// Removes the given bits from both masks, so those parts count as hidden and never
        /// assigned.
        /// </summary>
        internal void ResetDataLabelVisibilities(DataLabelVisibilities visibilities)
        {
            this._visibility = this._visibility & ~visibilities;
            this._visibilitySet = this._visibilitySet & ~visibilities;
        }

        /// <summary>
        /// Clears both masks at once, leaving every part hidden and unassigned.
        /// </summary>
        internal void ResetDataLabelVisibilities()
        {
            this._visibilitySet = this._visibility = DataLabelVisibilities.None;
        }

        /// <summary>
        /// Each Show property reads one bit of _visibility and writes through Set, so any
        /// assignment also marks that bit as explicitly set. Range text is the one flag saved only
        /// in the extension block.
        /// </summary>
        public virtual bool ShowRange
        {
            get { return (_visibility & DataLabelVisibilities.ValueFromCells) != 0; }
            set { Set(DataLabelVisibilities.ValueFromCells, value); }
        }

        public virtual bool ShowValue
        {
            get { return (_visibility & DataLabelVisibilities.Value) != 0; }
            set { Set(DataLabelVisibilities.Value, value); }
        }

        public virtual bool ShowSeriesName
        {
            get { return (_visibility & DataLabelVisibilities.SeriesName) != 0; }
            set { Set(DataLabelVisibilities.SeriesName, value); }
        }

        public virtual bool ShowPercentage
        {
            get { return (_visibility & DataLabelVisibilities.Percentage) != 0; }
            set { Set(DataLabelVisibilities.Percentage, value); }
        }

        public virtual bool ShowBubbleSize
        {
            get { return (_visibility & DataLabelVisibilities.BubbleSize) != 0; }
            set { Set(DataLabelVisibilities.BubbleSize, value); }
        }

        public virtual bool ShowCategoryName
        {
            get { return (_visibility & DataLabelVisibilities.CategoryName) != 0; }
            set { Set(DataLabelVisibilities.CategoryName, value); }
        }

        public virtual bool ShowLeaderLines
        {
            get { return (_visibility & DataLabelVisibilities.LeaderLines) != 0; }
            set { Set(DataLabelVisibilities.LeaderLines, value); }
        }

        /// <summary>
        /// Unlike the other Show properties this one is not virtual; when true, Paint adds a legend
        /// key symbol before the text.
        /// </summary>
        public bool ShowLegendKey
        {
            get { return (_visibility & DataLabelVisibilities.LegendKey) != 0; }
            set { Set(DataLabelVisibilities.LegendKey, value); }
        }

        /// <summary>
        /// Plain field access; a non-null value changes how Format picks its base text document.
        /// </summary>
        public ShapeProperties ShapeProperties
        {
            get { return this._spPr; }
            set { this._spPr = value; }
        }

        /// <summary>
        /// This is the text properties document, not the custom text; see PaintingTextDocument for
        /// what painting uses.
        /// </summary>
        public TextDocument TextDocument
        {
            get { return this._txPr; }
            set { this._txPr = value; }
        }

        /// <summary>
        /// The base class always allows shape type changes.
        /// </summary>
        public virtual bool CanChangeShapeType
        {
            get { return true; }
        }

        /// <summary>
        /// Requires ShapeProperties to be non-null; the new type is applied to the existing shape
        /// properties.
        /// </summary>
        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
            this.ShapeProperties.ChangeShapeType(type);
        }

        /// <summary>
        /// Writes into the text properties document, not the custom text; TextDocument must be
        /// non-null.
        /// </summary>
        public void SetText(string text, ChartObject chartObject)
        {
            this.TextDocument.Text = text;
        }

        /// <summary>
        /// Prefers the text properties over the custom text's document; null when both are absent.
        /// </summary>
        internal TextDocument PaintingTextDocument => _txPr ?? (TextDocument)_tx?.TextDocument;

        /// <summary>
        /// A label without shape properties is never a callout.
        /// </summary>
        internal static bool IsCallout(ShapeProperties spPr)
        {
            return spPr != null && IsCallout(spPr._autoShapeType);
        }

        /// <summary>
        /// Only the three wedge callout shapes count as callouts; every other shape type is painted
        /// as a plain data label.
        /// </summary>
        internal static bool IsCallout(AutoShapeType autoShapeType)
        {
            switch (autoShapeType)
            {
                case AutoShapeType.WedgeRectCallout:
                case AutoShapeType.WedgeRoundRectCallout:
                case AutoShapeType.WedgeEllipseCallout:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for a non-finite value or when Format yields no document. Text color is
        /// chosen in this order: a color from the number format (such as a colored format section)
        /// wins; otherwise scheme-based fills are resolved through the chart's color style with
        /// this point's vary-color position. The shape properties then get the style colors and
        /// zoom-scaled line widths.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        public GrapeCity.Spreadsheet.Charts.Drawing.DataLabelShape Paint(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, Series series, Axis catAxis, IValueAxis valueAxis, INumericValues valueSource, int seriesIndex, IAxisDataSource xValSource, string catName,
           int dataPointIndex, double value, double sum, ShapeProperties backgroundSpPr = null)
        {
            // Infinite and NaN values get no label.
            if (CoreRT.IsInfinityOrNaN(value))
                return null;
            var formatColor = FormatColorEnum.None;
            // formatColor is set by Format only when the value part was formatted and no
            // percentage followed it.
            var tx = Format(context, drawingContext, chart, series, seriesIndex, catAxis, valueAxis, valueSource, value, sum, xValSource, catName, dataPointIndex, backgroundSpPr, out formatColor);
            if (tx == null)
                return null;

            var chartObject = context.ChartObject;
            ChartStyle chartStyle = chartObject.Style;
            ColorStyle colorStyle = chartObject.ColorStyle;

            // Callouts take their default shape properties from a separate chart element.
            var isCallout = IsCallout(_spPr);
            ShapeProperties spPr = chart.GetPaintingDataLabelSpPr(chartObject, _spPr, isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel);
            // Maps the plotted index back to the index in the source data when the values come
            // from NumberData; otherwise the plotted index is used unchanged.
            int dataPointIndex2 = ((valueSource as NumberData)?.GetSourceDataPointIndex(dataPointIndex)) ?? dataPointIndex;
            // Format's document must have at least one paragraph; its default fill drives the
            // color choice below.
            var fill = tx[0].DefaultFormat.Fill;

            // innerNum and numCount give this point's position among the varied colors; they feed
            // both text and shape color resolution.
            var (innerNum, numCount) = chart.GetVaryColor(chartObject, series, dataPointIndex2);

            int chartIndex;
            GrapeCity.Spreadsheet.Charts.Drawing.DataLabelShape shape;
            // A number format color replaces the fill of the whole text.
            if (formatColor != FormatColorEnum.None)
            {
                var textFormat = new TextFormat();
                textFormat.Fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.ToColor(formatColor));
                tx.ApplyFormat(textFormat);
            }
            else if (fill.IsSchemeBased() || HasRunStyleColor(tx))
            {
                // Resolves the first paragraph's scheme fill through the color style into a
                // concrete fill.
                GrapeCity.Core.SchemeColor autoColor = fill.GetColor();
                var finalTextFill = fill.ApplyStyleColors(colorStyle, innerNum, numCount);
                tx[0].DefaultFormat.Fill = finalTextFill;

                // Runs that carry their own scheme-based fill get the same resolved fill, so every
                // run matches the default text color.
                for (int i = 0, paragraphCount = tx.ParagraphCount; i < paragraphCount; i++)
                {
                    var paragraph = tx[i];
                    for (int j = 0, runCount = paragraph.TextRunCount; j < runCount; j++)
                    {
                        var format = paragraph.GetRun(j, out int start, out int end);
                        if (format != null && format.Fill != null && format.Fill.IsSchemeBased())
                        {
                            format.Fill = finalTextFill;
                        }
                    }
                }
            }

            // The chart's index within the plot area is stored on the shape together with the
            // series and source point index.
            chartIndex = context.ChartObject.PlotArea.GetChartIndex(chart);
            spPr = spPr.ApplyChartStyleColor(colorStyle, innerNum, numCount);
            // Line widths are scaled by the drawing context's zoom including DPI.
            spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, Utils.ZoomScaleIncludeDpi(drawingContext));
            shape = new GrapeCity.Spreadsheet.Charts.Drawing.DataLabelShape(spPr, tx, chartIndex, seriesIndex, dataPointIndex2);

            // Legend entry settings give the key size, the default left inset and the line height
            // used to lay the symbol next to the text.
            if (this.ShowLegendKey)
            {
                Size legendKeySize;
                double defaultInsetLeft, lineHeight;
                Legend.GetLegendEntrySettings(context, drawingContext, chart, series, false, tx, out legendKeySize, out defaultInsetLeft, out lineHeight);
                shape.LineHeight = lineHeight;
                var plotArea = context.ChartObject.PlotArea;
                // When categories appear in the legend, the symbol follows the category; otherwise
                // it follows the data point's own formatting.
                if (plotArea.ShowCategoryInLegend(context.ChartObject))
                    spPr = Legend.GetCategoryLegendSymbolSpPr(context, chart, series, dataPointIndex2, dataPointIndex2, -1);
                else
                {
                    var dataPointSpPr = chart.GetDataPointSpPr(context, series, null, dataPointIndex2, chart.GetDataPointCount(), -1);
                    spPr = chart.GetDataLabelLegendEntrySpPr(context, drawingContext, dataPointSpPr, series, dataPointIndex2);
                }
                var symbolShape = Legend.PaintLegendSymbol(context, drawingContext, chart, series, dataPointIndex2, spPr, legendKeySize);
                // The text's left inset becomes the default inset minus the key width; for example
                // an inset of 20 and a key width of 8 give 12.
                if (symbolShape != null)
                {
                    shape.SymbolShape = symbolShape;
                    shape.SymbolWidth = legendKeySize.Width;
                    shape.TextShape.TextDocument.BodyProperties.InsetLeft = defaultInsetLeft - legendKeySize.Width;
                }
            }
            return shape;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Naming", "CA1720")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Keep this code easy to check with other platform")]
        private bool HasRunStyleColor(GrapeCity.Drawing.TextDocument txDoc)
        {
            for (int i = 0, paragraphCount = txDoc.ParagraphCount; i < paragraphCount; i++)
            {
                var paragraph = txDoc[i];
                for (int j = 0, runCount = paragraph.TextRunCount; j < runCount; j++)
                {
                    var format = paragraph.GetRun(j, out int start, out int end);
                    if (format != null && format.Fill != null && format.Fill.IsSchemeBased())
                        return true;
                }
            }
            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        private void GenerateDefaultTextColor(Workbook workbook, ColorStyle colorStyle, Series series, TextDocument tx, ShapeProperties backgroundSpPr, bool overrideTextColor)
        {
            var paragraph = tx[0];

            if (!overrideTextColor)
            {
                var brush = paragraph.DefaultFormat.Fill;
                if (brush == null && paragraph.TextRunCount == 1)
                {
                    var textFormat = paragraph.GetRun(0, out var start, out var end);
                    if (textFormat.Fill != null && (end - start + 1) == tx.Length)
                    {
                        paragraph.DefaultFormat.Fill = textFormat.Fill;
                    }
                }

                return;
            }

            Color textColor;
            // With no usable background fill the series' default label color is used; otherwise a
            // contrasting text color is picked from the background fill.
            if (backgroundSpPr == null || backgroundSpPr._fill == null || ReferenceEquals(backgroundSpPr._fill, Brush.Empty))
            {
                textColor = series.GetDefaultDataLabelColor();
            }
            else
            {
                textColor = ColorHelper.GetAutoTextColor(workbook, backgroundSpPr._fill);
            }

            // The chosen color becomes a solid ARGB fill on the first paragraph's default format.
            paragraph.DefaultFormat.Fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateArgbColor(textColor.ToArgb()));
        }

        /// <summary>
        /// Bubble size and leader lines are ignored. Exactly category name plus percentage gives a
        /// line break; every other mix gives a comma and space. For example, CategoryName |
        /// Percentage | LeaderLines gives "\r\n", and adding Value gives ", ".
        /// </summary>
        internal string GetDefautSeparator()
        {
            var visility = _visibility;
            visility &= ~(DataLabelVisibilities.BubbleSize | DataLabelVisibilities.LeaderLines);
            if (visility == (DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage))
                return "\r\n";

            return ", ";
        }

        /// <summary>
        /// An explicit separator gets a trailing space unless it is a single space or a newline;
        /// for example ";" becomes "; ".
        /// </summary>
        private bool ShouldAddSpaceCharacter(string separator)
        {
            return separator != " " && separator != "\n";
        }

        /// <summary>
        /// Builds the document Paint draws. It first picks a base document and its default text
        /// color, then returns the custom text if there is one. Otherwise it composes text from the
        /// enabled parts, and finally ensures alignment and body properties. numberFormatColor
        /// reports a color taken from the value's number format.
        /// </summary>
        private TextDocument Format(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, Series series, int seriesIndex, Axis catAxis, IValueAxis valueAxis, INumericValues valueSource, double value, double sum, IAxisDataSource xValSource, string catName, int dataPointIndex, ShapeProperties backgroundSpPr, out FormatColorEnum numberFormatColor)
        {
            numberFormatColor = FormatColorEnum.None;
            var workbook = context.Worksheet._workbook;
            var showPercent = this.ShowPercentage;
            var supportOverrideTextColor = chart.SupportOverrideTextColor;
            TextDocument paintDoc;
            // When this label has its own text or shape properties, the base document comes from
            // its own text properties.
            if (this._txPr != null || this._spPr != null)
            {
                paintDoc = context.ChartObject.GetChartElementTextDocument(IsCallout(_spPr) ? ChartElement.DataLabelCallout : ChartElement.DataLabel, workbook, _txPr);
                var paintPara = paintDoc[0];
                // When the text properties already define a fill, the chart's automatic text color
                // override is turned off so that fill is kept.
                var textDocAlreadySetFormat = this._txPr != null && paintPara != null && paintPara.DefaultFormat != null && paintPara.DefaultFormat.Fill != null;
                supportOverrideTextColor = supportOverrideTextColor && !textDocAlreadySetFormat;
                GenerateDefaultTextColor(workbook, context.ChartObject.ColorStyle, series, paintDoc, backgroundSpPr, supportOverrideTextColor);
            }
            else
            {
                // Otherwise the series' label settings, or failing those the chart's, supply the
                // base document.
                var dataLabels = series.DataLabels ?? chart.DataLabels;
                paintDoc = context.ChartObject.GetChartElementTextDocument(IsCallout(dataLabels._spPr) ? ChartElement.DataLabelCallout : ChartElement.DataLabel, workbook, dataLabels._txPr);
                if (paintDoc.BodyProperties != null)
                {
                    // Clones before resetting insets so a shared document that is not editable in
                    // place stays unchanged.
                    if (!paintDoc.EditInPlace)
                        paintDoc = paintDoc.CloneDocument(true, true);
                    paintDoc.BodyProperties.ResetInsets();
                }
                GenerateDefaultTextColor(workbook, context.ChartObject.ColorStyle, series, paintDoc, backgroundSpPr, supportOverrideTextColor);
            }

            // Custom text wins over composed text. Its document gets the base paragraph's default
            // format merged in, and body properties built from the base document overlaid with the
            // custom ones.
            if (_tx != null)
            {
                TextDocument textDoc = _tx.TextDocument;
                if (textDoc != null)
                {
                    if (paintDoc.ParagraphCount > 0)
                        textDoc = textDoc.MergeDefaultFormat(paintDoc[0].DefaultFormat);
                    if (textDoc.BodyProperties != null && paintDoc.BodyProperties != null)
                    {
                        TextBodyProperties bodyProperties = (TextBodyProperties)paintDoc.BodyProperties.Clone();
                        bodyProperties.MergeFrom(textDoc.BodyProperties);
                        textDoc.BodyProperties = bodyProperties;
                    }
                    return textDoc;
                }
            }

            string str;
            // Text is composed only when the base document carries no text of its own.
            if (string.IsNullOrEmpty(paintDoc.Text))
            {
                // An explicit separator from this label wins; otherwise the owning labels supply
                // the default.
                var separator = this._separator;
                if (separator != null)
                {
                    if (ShouldAddSpaceCharacter(separator))
                        separator += " ";
                }
                else
                    separator = (series.DataLabels ?? chart.DataLabels).GetDefautSeparator();

                // Parts are appended in a fixed order: range text, series name, category, value,
                // bubble size, percentage. showValue records that something came before, so the
                // separator goes only between parts. For example, series name "Sales" and value
                // "12" with separator ", " give "Sales, 12".
                var sb = StringBuilderCache.Acquire();
                var showValue = false;
                if (ShowRange)
                {
                    var dataLabelsRange = series.DataLabelsRange;
                    if (dataLabelsRange != null)
                    {
                        int dataPointIndex2 = ((valueSource as NumberData)?.GetSourceDataPointIndex(dataPointIndex)) ?? dataPointIndex;
                        var values = dataLabelsRange.Values;
                        // Points past the last range entry's index are skipped; otherwise a binary
                        // search on Index finds this point, and no match appends nothing.
                        if (values != null && values.Length > 0 && dataPointIndex2 <= values[values.Length - 1].Index)
                        {
                            var index = ArrayHelper.BinarySearch(values, dataPointIndex2, 0, values.Length);
                            if (index >= 0)
                                sb.Append(values[index].Text);
                        }

                        showValue = true;
                    }
                }
                if (this.ShowSeriesName)
                {
                    if (showValue)
                        sb.Append(separator);
                    sb.Append(series.GetDisplayName(context.ChartObject, chart));
                    showValue = true;
                }
                if (this.ShowCategoryName)
                {
                    // A category value from the axis source is formatted through the category
                    // axis; without one the given category name is used as is.
                    if (xValSource != null && chart.TryGetCategoryAxisValue(xValSource, dataPointIndex, out var displayValue))
                    {
                        var result = FormatValue(workbook, context, drawingContext, series, dataPointIndex, catAxis as IValueAxis, xValSource as INumberFormats, displayValue, false);
                        if (result.Success)
                        {
                            if (showValue)
                                sb.Append(separator);
                            sb.Append(result.Text);
                            showValue = true;
                        }
                    }
                    else
                    {
                        if (showValue)
                            sb.Append(separator);
                        sb.Append(catName);
                    }
                    showValue = true;
                }
                // The value part is left out while an inner level is being painted.
                var shouldShowValue = this.ShowValue && !context.PaintingInnerLevel;
                if (shouldShowValue)
                {
                    var result = FormatValue(workbook, context, drawingContext, series, dataPointIndex, valueAxis, valueSource as INumberFormats, value, showPercent);
                    if (result.Success)
                    {
                        // The value's format color is reported to Paint, but a following
                        // percentage clears it again.
                        numberFormatColor = result.Color;
                        if (showValue)
                            sb.Append(separator);
                        sb.Append(result.Text);
                        showValue = true;
                    }
                }
                // Bubble size is shown only when the chart type supports it; NaN sizes and failed
                // formatting append nothing.
                if (ShowBubbleSize && (chart.SupportedDataLabelVisibilities & DataLabelVisibilities.BubbleSize) != 0)
                {
                    var bubble = series as BubbleSeries;
                    var bubbleSize = bubble.GetBubbleSizeValue(dataPointIndex);
                    if (!double.IsNaN(bubbleSize))
                    {
                        var result = FormatValue(workbook, context, drawingContext, series, dataPointIndex, null, bubble.GetBubbleSizeSource(false), bubbleSize, false);
                        if (result.Success)
                        {
                            if (showValue)
                                sb.Append(separator);
                            sb.Append(result.Text);
                            showValue = true;
                        }
                    }
                }
                // With a percentage shown the label is not tinted by the value's number format
                // color.
                if (showPercent)
                {
                    numberFormatColor = FormatColorEnum.None;
                    var result = GetPercentageFormat(workbook, series, value, sum);
                    if (result.Success)
                    {
                        if (showValue)
                            sb.Append(separator);
                        sb.Append(result.Text);
                        showValue = true;
                    }
                }
                str = StringBuilderCache.GetStringAndRelease(sb);
                // Composed text is written into a clone unless the document is editable in place;
                // an empty result leaves the base document unchanged.
                if (!string.IsNullOrEmpty(str))
                {
                    if (!paintDoc.EditInPlace)
                        paintDoc = paintDoc.CloneDocument(true, true);
                    paintDoc.Text = str;
                }
            }

            // A first paragraph with unspecified alignment is centered.
            if (paintDoc.ParagraphCount > 0 && paintDoc[0].TextAlign == TextAlign.Unspecified)
                paintDoc[0].TextAlign = TextAlign.Center;

            // A document without body properties gets wrapping body properties with reset insets.
            if (paintDoc.BodyProperties == null)
            {
                var bodyProperties = new TextBodyProperties();
                bodyProperties.WrapText = true;
                bodyProperties.ResetInsets();
                paintDoc.BodyProperties = bodyProperties;
            }

            return paintDoc;
        }

        /// <summary>
        /// Returns a copy of this label whose custom text carries the current values for one data
        /// point. When the custom text has no document, a document is built from its cached values.
        /// When it is not bound to the calculation engine, its field runs are replaced with
        /// formatted values. All other settings come from Clone without custom text.
        /// </summary>
        private protected BaseDataLabel CloneWithCalculatedText(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, Series series, Axis catAxis, IValueAxis valueAxis, INumericValues valueSource, double value, double sum, IAxisDataSource xValSource, string catName, int dataPointIndex, DataLabels dataLabels)
        {
            var workbook = context.Worksheet.Workbook;
            var tx = (ChartText)_tx?.Clone(false);
            var paintDoc = tx?.TextDocument;

            if (_tx != null)
            {
                var textDoc = _tx.TextDocument;
                if (textDoc == null)
                {
                    // The new document starts from this label's text properties, else the labels'
                    // text properties, else an empty document.
                    tx.TextDocument = paintDoc = (_txPr ?? dataLabels.TextDocument)?.CloneDocument(true, true) ?? new TextDocument();
                    var values = _tx.Values;
                    if (values != null)
                    {
                        var sb = StringBuilderCache.Acquire();
                        // Cached values are joined with single spaces; the trailing space is
                        // removed below. For example, "A" and "B" give "A B".
                        foreach (var v in values)
                        {
                            sb.Append(v.Text);
                            sb.Append(' ');
                        }
                        if (sb.Length > 0)
                            sb.Length--;
                        var text = StringBuilderCache.GetStringAndRelease(sb);
                        if (!string.IsNullOrEmpty(text))
                            paintDoc.Text = text;
                    }
                }
                else
                {
                    // Body properties start from the labels' document and are overlaid with the
                    // custom document's own.
                    if (dataLabels.TextDocument?.BodyProperties != null)
                    {
                        var bodyProperties = (TextBodyProperties)dataLabels.TextDocument.BodyProperties.Clone();
                        if (paintDoc.BodyProperties != null)
                            bodyProperties.MergeFrom(paintDoc.BodyProperties);
                        paintDoc.BodyProperties = bodyProperties;
                    }

                    // Field runs are replaced only when the custom text is not bound to the
                    // calculation engine. Runs are walked from last to first, so a replacement can
                    // only touch runs already handled.
                    if (!_tx.IsAttachedToCalcEngine())
                    {
                        for (int i = 0, paragraphCount = paintDoc.ParagraphCount; i < paragraphCount; i++)
                        {
                            var paragraph = textDoc[i];
                            var textRunCount = paragraph.TextRunCount;
                            for (int j = textRunCount - 1; j >= 0; j--)
                            {
                                var textFormat = paragraph.GetRun(j, out int start, out int end);
                                if (textFormat != null)
                                {
                                    // A run's text names the field it stands for; runs with any
                                    // other text are left unchanged.
                                    switch (textFormat.Text)
                                    {
                                        case "XVALUE":
                                        case "CATEGORYNAME":
                                            {
                                                if (xValSource != null && chart.TryGetCategoryAxisValue(xValSource, dataPointIndex, out var displayValue))
                                                {
                                                    var result = FormatValue(workbook, context, drawingContext, series, dataPointIndex, catAxis as IValueAxis, xValSource as INumberFormats, displayValue, false);
                                                    if (result.Success)
                                                    {
                                                        paintDoc.ReplaceText(i, j, result.Text);
                                                    }
                                                }
                                                else
                                                    paintDoc.ReplaceText(i, j, catName);
                                                break;
                                            }
                                        case "YVALUE":
                                        case "VALUE":
                                            {
                                                // Value fields stay unreplaced while an inner level
                                                // is painted.
                                                if (context.PaintingInnerLevel)
                                                    break;
                                                var result = FormatValue(workbook, context, drawingContext, series, dataPointIndex, valueAxis, valueSource as INumberFormats, value, this.ShowPercentage);
                                                if (result.Success)
                                                {
                                                    paintDoc.ReplaceText(i, j, result.Text);
                                                }
                                                break;
                                            }
                                        case "SERIESNAME":
                                            {
                                                paintDoc.ReplaceText(i, j, series.GetDisplayName(context.ChartObject, chart));
                                                break;
                                            }
                                        case "BUBBLESIZE":
                                            {
                                                var bubble = series as BubbleSeries;
                                                if (bubble == null)
                                                    break;
                                                var bubbleSize = bubble.GetBubbleSizeValue(dataPointIndex);
                                                if (double.IsNaN(bubbleSize))
                                                    break;
                                                var result = FormatValue(workbook, context, drawingContext, series, dataPointIndex, null, bubble.GetBubbleSizeSource(false), bubbleSize, false);
                                                if (result.Success)
                                                {
                                                    paintDoc.ReplaceText(i, j, result.Text);
                                                }
                                                break;
                                            }
                                        case "PERCENTAGE":
                                            {
                                                // Without a finite sum the percentage field is left
                                                // unchanged.
                                                if (CoreRT.IsInfinityOrNaN(sum))
                                                    break;
                                                var result = GetPercentageFormat(workbook, series, value, sum);
                                                if (result.Success)
                                                {
                                                    paintDoc.ReplaceText(i, j, result.Text);
                                                }
                                                break;
                                            }
                                        case "CELLREF":
                                            {
                                                // Only TextField2 runs carry a data source; their
                                                // values are joined with spaces, and reference
                                                // errors are written with the tokenizer's error
                                                // text.
                                                var run = textFormat as TextField2;
                                                if (run == null)
                                                    break;
                                                var values = run.DataSource.Values;
                                                var result = string.Empty;
                                                if (values != null)
                                                {
                                                    var sb = StringBuilderCache.Acquire();
                                                    foreach (var item in values)
                                                    {
                                                        if (sb.Length > 0)
                                                            sb.Append(' ');
                                                        if (item.IsReferenceError())
                                                            sb.Append(GrapeCity.CalcEngine.Tokenizer.ERROR_2_CHAR_MAP[4]);
                                                        else
                                                            sb.Append(item.Text);
                                                    }
                                                    result = StringBuilderCache.GetStringAndRelease(sb);
                                                }
                                                paintDoc.ReplaceText(i, j, result);
                                                break;
                                            }
                                        case "CELLRANGE":
                                            {
                                                // Uses the same range lookup as Format; a point with
                                                // no matching entry gets empty text.
                                                var dataLabelsRange = series.DataLabelsRange;
                                                if (dataLabelsRange == null)
                                                    break;

                                                var dataPointIndex2 = ((valueSource as NumberData)?.GetSourceDataPointIndex(dataPointIndex)) ?? dataPointIndex;
                                                var values = dataLabelsRange.Values;
                                                var result = string.Empty;
                                                if (values != null)
                                                {
                                                    var length = values.Length;
                                                    if (length > 0 && dataPointIndex2 <= values[length - 1].Index)
                                                    {
                                                        var index = ArrayHelper.BinarySearch(values, dataPointIndex2, 0, values.Length);
                                                        if (index >= 0)
                                                        {
                                                            result = values[index].Text;
                                                        }
                                                    }
                                                }
                                                paintDoc.ReplaceText(i, j, result);
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                        tx.TextDocument = paintDoc;
                    }
                }
            }

            // The clone is made without custom text so the computed text can be attached in its
            // place.
            var instance = (BaseDataLabel)Clone(false, false);
            instance._tx = tx;
            return instance;
        }

        /// <summary>
        /// True when any run of the custom text is a category or x-value field; false without
        /// custom text.
        /// </summary>
        internal bool HasCategoryName()
        {
            var paintDoc = _tx?.TextDocument;
            if (paintDoc != null)
            {
                int paragraphCount = paintDoc.ParagraphCount;
                if (paragraphCount > 0)
                {
                    for (int i = 0; i < paragraphCount; i++)
                    {
                        var paragraph = paintDoc[i];
                        for (int j = 0, runCount = paragraph.TextRunCount; j < runCount; j++)
                        {
                            var textFormat = paragraph.GetRun(j, out int start, out int end);
                            if (textFormat != null)
                            {
                                switch (textFormat.Text)
                                {
                                    case "XVALUE":
                                    case "CATEGORYNAME":
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Divides the value by the sum, then lets the series adjust the share for display; for
        /// example 25 of 200 gives 0.125 before that adjustment. A general number format is
        /// replaced by a built-in format for the workbook culture; any other format is applied as
        /// is.
        /// </summary>
        private FormatResult GetPercentageFormat(Workbook workbook, Series series, double value, double sum)
        {
            value /= sum;

            value = series.EnsureDisplayDataLabelPercent(value);

            if (_numFmt.IsGeneralFormat(workbook))
            {
                var format = BuiltInNumberFormats.GetBuiltInNumberFormat(10, workbook.WorkbookSet.Culture);
                var formatter = format.GetFormatter(workbook, workbook._workbookSet.Culture);
                return formatter.Format(value, workbook.FormatOptions);
            }

            return _numFmt.Format(workbook, value);
        }

        /// <summary>
        /// Negative infinity is shown as "#N/A" text. The value axis first converts the value for
        /// display. With a source-linked format the series supplies a per-point format, and a
        /// general result is auto-formatted to fit the chart width, falling back to ToString.
        /// Otherwise percentages use the general format and other values use this label's format.
        /// </summary>
        private FormatResult FormatValue(Workbook workbook, ChartPaintingContext context, IDrawingContext drawingContext, Series series, int dataPointIndex, IValueAxis valueAxis, INumberFormats numberFormats, double value, bool showPercent)
        {
            if (double.IsNegativeInfinity(value)) return FormatResult.Create("#N/A", DisplayValueStyle.Text);

            if (valueAxis != null)
                value = valueAxis.GetDisplayValue(context.ChartObject, value);

            if (_numFmt.SourceLinked)
            {
                NumberFormat format;
                if (series.SupportNumberFormatSourceLinked)
                {
                    // When no formats were passed, the series is asked for its formats; if there
                    // are still none, General is used.
                    if (numberFormats == null)
                        numberFormats = series.GetNumberFormats(context);
                    format = numberFormats == null ? NumberFormat.General : numberFormats.GetNumberFormat(dataPointIndex);
                }
                else
                {
                    format = NumberFormat.General;
                }

                var formatter = format.GetFormatter(workbook, workbook._workbookSet.Culture);
                if (formatter.IsGeneral())
                {
                    var textDoc = context.GetDisplayTextFormat(ChartElement.DataLabel, _txPr);
                    var text = drawingContext.GetAutoNumberFormatText(value, context.ChartSize.Width, textDoc[0].DefaultFormat);
                    if (text == null)
                        text = value.ToString();
                    return FormatResult.Create(text, DisplayValueStyle.Text);
                }

                return formatter.Format(value, workbook.FormatOptions);
            }
            return showPercent ? LinkedNumberFormat.Format(workbook, value, ref NumberFormat.GeneralInternal) : this._numFmt.Format(workbook, value);
        }

        /// <summary>
        /// Writes the number format, then the shape properties, then the text properties, then the
        /// separator, each only when present; subclasses can add their own children.
        /// </summary>
        private protected virtual void ExportNode(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            _numFmt.Export(writer, prefix);
            if (_spPr != null)
            {
                _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            }
            if (_txPr != null)
            {
                _txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
            }
            if (this._separator != null)
            {
                writer.WriteStartElement(prefix, "separator", null);
                writer.WriteString(this._separator);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Expects the reader on a non-empty separator element. Only the first character of its
        /// content is kept, for example "; " gives ";", and the reader is then moved to the end
        /// element. An element with no content gives null.
        /// </summary>
        internal static string ReadSeparator(XmlReader reader)
        {
            string val = null;
            var chars = new char[1];
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                int count = reader.ReadValueChunk(chars, 0, 1);
                if (count > 0)
                    val = new string(chars, 0, count);

                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                }
            }
            return val;
        }

        /// <summary>
        /// Reads child elements until the end element of the label itself. Show flags go through
        /// Set and count as true when the val attribute is missing. Unknown children are passed to
        /// ImportNode.
        /// </summary>
        internal virtual void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        return;
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "dLblPos":
                                _dLblPos = reader.ReadDataLabelPosition();
                                break;
                            case "numFmt":
                                _numFmt = reader.ReadNumberFormat(context);
                                break;
                            // An empty separator element leaves the current separator unchanged.
                            case "separator":
                                if (!reader.IsEmptyElement)
                                    _separator = ReadSeparator(reader);
                                break;
                            case "showBubbleSize":
                                Set(DataLabelVisibilities.BubbleSize, reader.GetValAttributeAsBoolean(true));
                                break;
                            case "showCatName":
                                Set(DataLabelVisibilities.CategoryName, reader.GetValAttributeAsBoolean(true));
                                break;
                            case "showLegendKey":
                                Set(DataLabelVisibilities.LegendKey, reader.GetValAttributeAsBoolean(true));
                                break;
                            case "showPercent":
                                Set(DataLabelVisibilities.Percentage, reader.GetValAttributeAsBoolean(true));
                                break;
                            case "showSerName":
                                Set(DataLabelVisibilities.SeriesName, reader.GetValAttributeAsBoolean(true));
                                break;
                            case "showVal":
                                Set(DataLabelVisibilities.Value, reader.GetValAttributeAsBoolean(true));
                                break;
                            case "spPr":
                                _spPr = new ShapeProperties();
                                _spPr.Import(reader, packagePart, context, null);
                                break;
                            case "tx":
                                _tx = new ChartText();
                                _tx.Import(reader, packagePart, context);
                                break;
                            case "txPr":
                                // The text properties are read into a new document, replacing any
                                // earlier one.
                                _txPr = new TextDocument(true);
                                _txPr.ReadBody(reader, packagePart, context, null, true);
                                break;
                            case "extLst":
                                // Only an ext element with the data label URI is read; every other
                                // extension is skipped whole.
                                if (!reader.IsEmptyElement)
                                {
                                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                    {
                                        switch (reader.NodeType)
                                        {
                                            case XmlNodeType.Element:
                                                var localName = reader.LocalName;
                                                if (localName == "ext")
                                                {
                                                    var uri = reader.GetAttribute("uri");
                                                    if (uri == EXT_DATALABEL)
                                                    {
                                                        // Range text is turned off as soon as the extension
                                                        // is found, so only an explicit showDataLabelsRange
                                                        // turns it on.
                                                        ShowRange = false;
                                                        if (!reader.IsEmptyElement)
                                                        {
                                                            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                                            {
                                                                switch (reader.NodeType)
                                                                {
                                                                    case XmlNodeType.Element:
                                                                        switch (reader.LocalName)
                                                                        {
                                                                            case "showDataLabelsRange":
                                                                                ShowRange = reader.GetValAttributeAsBoolean(true);
                                                                                break;
                                                                            case "spPr":
                                                                                // The extension's shape properties carry the shape
                                                                                // type. A missing fill or line is taken from the
                                                                                // spPr already read, so that spPr only survives the
                                                                                // merge when it came before extLst.
                                                                                ShapeProperties spPrTemp = new ShapeProperties();
                                                                                spPrTemp.Import(reader, packagePart, context, null);
                                                                                if (spPrTemp._fill == null || ReferenceEquals(spPrTemp._fill, Brush.Empty))
                                                                                {
                                                                                    if (_spPr != null && _spPr._fill != null)
                                                                                        spPrTemp._fill = _spPr._fill;
                                                                                }

                                                                                if (spPrTemp._lineProperties == null || spPrTemp._lineProperties.Brush == null || ReferenceEquals(spPrTemp._lineProperties.Brush, Brush.Empty))
                                                                                {
                                                                                    if (_spPr != null && _spPr._lineProperties != null)
                                                                                        spPrTemp._lineProperties = _spPr._lineProperties;
                                                                                }

                                                                                _spPr = spPrTemp;
                                                                                break;
                                                                            default:
                                                                                // Other extension children go to subclasses, which
                                                                                // skip them by default.
                                                                                ImportExtensionNode(reader, packagePart, context, uri);
                                                                                break;
                                                                        }
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                        reader.IgnoreReadingElement();
                                                }
                                                else
                                                    reader.IgnoreReadingElement();
                                                break;
                                        }
                                    }
                                }
                                break;
                            default:
                                ImportNode(reader, packagePart, context);
                                break;
                        }
                        break;
                }
            }
        }

        private protected virtual void ImportExtensionNode(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, string uri)
        {
            // The base class skips unknown extension children whole.
            reader.IgnoreReadingElement();
        }

        /// <summary>
        /// The extLst element is always written, even empty; the ext element inside appears only
        /// when HasDataLabelExtension is true.
        /// </summary>
        internal virtual void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            writer.WriteStartElement(prefix, "extLst", null);
            if (HasDataLabelExtension)
            {
                const string NS_PREFIX = "c15";
                writer.WriteStartElement(prefix, "ext", null);
                writer.WriteAttributeString("xmlns", NS_PREFIX, null, "http://schemas.microsoft.com/office/drawing/2012/chart");
                writer.WriteAttributeString("uri", EXT_DATALABEL);
                if (ShowRange)
                {
                    OpenXmlHelper.WritePropertyWithVal(writer, "showDataLabelsRange", "1", NS_PREFIX);
                }


                var spPr = ShapeProperties;
                if (spPr != null)
                {
                    if (spPr._autoShapeType != AutoShapeType.Unspecified)
                    {
                        // The extension's shape properties hold only the shape type. The chart
                        // context is cleared while they are written and restored right after.
                        var newSpPr = ChartStyle.CreateSpPr();
                        newSpPr.CopyShapeType(spPr);
                        var chartExportContext = context.ChartContext;
                        context.ChartContext = null;
                        newSpPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", NS_PREFIX);
                        context.ChartContext = chartExportContext;
                    }
                }

                ExportExtensionNode(writer, packagePart, context, parent, ref rImageId, EXT_DATALABEL, NS_PREFIX, prefix);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private protected virtual void ExportExtensionNode(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string uri, string extensionPrefix, string prefix = "c")
        {
        }

        /// <summary>
        /// Clears seven visibility bits (range text is not among them) and then sets the requested
        /// ones. With an old style, bits outside that style's defaults are kept. For example,
        /// defaults Value, current Value | SeriesName and visible CategoryName give SeriesName |
        /// CategoryName. Deleted is set when the merged request is empty.
        /// </summary>
        internal virtual void ApplyDataLabels(ChartObject chartObject, DataLabelVisibilities visible, string separator = null, ChartStyle oldStyle = null)
        {
            if (oldStyle != null)
            {
                var tempVis = _visibility;
                tempVis &= ~oldStyle.GetDefaultVisibility();
                visible |= tempVis;
            }

            Set(DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.BubbleSize | DataLabelVisibilities.LegendKey |
                    DataLabelVisibilities.Percentage | DataLabelVisibilities.LeaderLines, false);
            Set(visible, true);
            if (separator != null)
                Separator = separator;
            Deleted = (visible == DataLabelVisibilities.None);
        }

        internal void ResetAutoTextIfNeeded(DataLabelVisibilities types)
        {
            // Custom text that binds any of the given parts is detached and dropped, so those
            // parts are composed again.
            if (_tx != null && _tx.HasBindingFields(types))
            {
                _tx.DetachFromCalcEngine();
                _tx = null;
            }
        }

        /// <summary>
        /// Returns a fresh default data label text document prepared by the chart object; this
        /// label is not changed.
        /// </summary>
        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            var txDoc = chartObject.Style.GetDefaultTextFormat(ChartElement.DataLabel, chartObject.Worksheet.Workbook, chartObject);
            chartObject.PrepareAutoTextDocument(txDoc);
            return txDoc;
        }

        /// <summary>
        /// Data labels need no action when their text is updated.
        /// </summary>
        public void OnUpdatedText()
        {
        }

        internal virtual void ResetLayout(Series series)
        {
            // The base class only clears the position; subclasses can reset more.
            this.DataLabelPosition = DataLabelPosition.Unspecified;
        }

        internal virtual void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            ClearToMatchStyleInternal(chartObject, keepCustomSettingsOnly, true);
        }

        /// <summary>
        /// With checkNull true only existing properties are cleared to match the style; with false
        /// the chart object also gets a chance to produce them from null. The custom text is
        /// cleared together with the text properties.
        /// </summary>
        private protected void ClearToMatchStyleInternal(ChartObject chartObject, bool keepCustomSettingsOnly, bool checkNull = false)
        {
            if (!checkNull || _spPr != null)
                this._spPr = chartObject.ClearToMatchStyle(_spPr, ChartElement.DataLabel, keepCustomSettingsOnly, true);
            if (!checkNull || _txPr != null)
            {
                this._txPr = chartObject.ClearToMatchStyle(_txPr, ChartElement.DataLabel, keepCustomSettingsOnly);
                this._tx?.ClearToMatchStyle(chartObject, ChartElement.DataLabel, keepCustomSettingsOnly);
            }
        }

        /// <summary>
        /// Applies this point's vary-color position to the text fills of both the text properties
        /// and the custom text, and to the shape colors; a dataPointIndex of -1 is passed on
        /// unchanged.
        /// </summary>
        internal virtual void ReplaceChartStyleColor(ChartObject chartObject, Chart chart, Series series, TextDocument defaultTxDoc, ShapeProperties defaultSpPr, int dataPointIndex = -1)
        {
            var (innerNum, count) = chart.GetVaryColor(chartObject, series, dataPointIndex);
            _txPr?.ApplyFillColors(chartObject, defaultTxDoc, innerNum, count);
            _tx?.TextDocument?.ApplyFillColors(chartObject, defaultTxDoc, innerNum, count);
            if (_spPr != null)
            {
                ChartHelper.ReplaceChartStyleColor(_spPr, defaultSpPr, chartObject.ColorStyle, innerNum, count);
            }
        }
    }
}
