/*
 * Exposes the label of one data point in a chart series through the IDataLabel API. Each getter
 * first reads the point's own entry in the series' DataLabels collection and falls back to the
 * series-wide values when that entry is missing or the setting is unset. Setters go through
 * GetOrCreateDataLabel, which creates the per-point entry on first write and copies the series
 * settings into it, and most of them then call NotifyUI. Rendered text and character positions
 * come from a measuring paint of the chart, while text edits go into the entry's ChartText (_tx).
 * The _autoGenerate flag, set by Generate, decides whether the ShapeProperties and TextDocument
 * setters may fill an existing entry whose own value is still null.
 */
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Identifies the label by three indices: chartIndex and seriesIndex are used only to find the
    /// painted shape, and dataPointIndex also keys the point's entry inside the series' DataLabels.
    /// </summary>
    internal class DataLabelImpl : ChartElementImpl, IDataLabel, IChartFormatOwner, GrapeCity.Spreadsheet.API.ICharactersOwner, IManualLayout
    {
        /// <summary>
        /// False until Generate is called. While false, the ShapeProperties and TextDocument
        /// setters return early for an existing point entry whose matching value is null.
        /// </summary>
        bool _autoGenerate;
        Chart _chart;
        /// <summary>
        /// Owner of the DataLabels collection that every member reads from or creates. It is
        /// private protected so derived label types can override the virtual hooks against the same
        /// series.
        /// </summary>
        private protected Series _series;
        private protected int _chartIndex, _seriesIndex, _dataPointIndex;

        public DataLabelImpl(ChartObject chartObject, Chart chart, Series series, int chartIndex, int seriesIndex, int dataPointIndex) :
            base(chartObject)
        {
            _chart = chart;
            _series = series;
            _chartIndex = chartIndex;
            _seriesIndex = seriesIndex;
            _dataPointIndex = dataPointIndex;
        }

        /// <summary>
        /// One-way switch: nothing in this class sets the flag back to false.
        /// </summary>
        internal void Generate()
        {
            _autoGenerate = true;
        }


        #region IDataLabel

        /// <summary>
        /// Can be null when the series has no DataLabels collection yet, because nothing here
        /// creates one on read.
        /// </summary>
        public IChartFormatOwner Parent => _series.DataLabels;

        /// <summary>
        /// Resolves the automatic format from the stored _chartObject, with the series-level labels
        /// as the parent whose settings are inherited.
        /// </summary>
        public ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject) => GetAutoFormat(theme, _chartObject, Parent, ChartElement.DataLabel);

        /// <summary>
        /// Returns a fresh wrapper on each access. The wrapper holds this element, not a snapshot,
        /// so later changes show through it.
        /// </summary>
        public IChartFormat Format => new DataLabelFormatImpl(this, _chartObject);

        /// <summary>
        /// Each call requests a measuring paint of the chart and then looks up the shape by chart,
        /// series and point index. The result is null when this label was not painted.
        /// </summary>
        private protected virtual GrapeCity.Spreadsheet.Drawing.Shape GetLabelShape() 
            => _chartObject.PaintMeasuringChart(true).FindDataLabelShape(_chartIndex, _seriesIndex, _dataPointIndex);


        /// <summary>
        /// Gives the painted label's absolute bounds, or Rectangle.Invalid when the label has no
        /// shape, so callers must check for Invalid before using the rectangle.
        /// </summary>
        private protected override GrapeCity.Drawing.Rectangle GetElementRect()
        {
            var dataLabelShape = GetLabelShape();
            if (dataLabelShape != null)
                return dataLabelShape.GetAbsoluteRect();
            else
                return GrapeCity.Drawing.Rectangle.Invalid;
        }

        /// <summary>
        /// Moving and resizing are both gated by the same series check.
        /// </summary>
        private protected override bool IsSupportResize => _series.SupportCustomSizeDataLabel();

        private protected override bool IsSupportMove => _series.SupportCustomSizeDataLabel();

        /// <summary>
        /// The getter returns null when the point has no entry of its own. The setter creates that
        /// entry, so assigning a layout always produces a per-point label.
        /// </summary>
        private protected override ManualLayout Layout
        {
            get => this.GetDataLabel()?.Layout;
            set => SetLabelLayout(value);
        }

        /// <summary>
        /// Lookup only: unlike GetOrCreateDataLabel it never creates the series collection or the
        /// point entry. It returns null when either one is missing.
        /// </summary>
        private Charts.BaseDataLabel GetDataLabel()
        {
            if (_series.DataLabels != null && _series.DataLabels.TryGet(_dataPointIndex, out var dataLabel))
                return dataLabel;
            else
                return null;
        }

        /// <summary>
        /// Stores the layout object by reference, so later changes to that object, such as the NaN
        /// values written by ResetSize, affect the label directly.
        /// </summary>
        private protected virtual void SetLabelLayout(ManualLayout layout)
        {
            var dataLabel = this.GetOrCreateDataLabel();
            dataLabel._layout = layout;
        }

        private protected virtual IChartFormatOwner GetOrCreateLabel()
        {
            return this.GetOrCreateDataLabel();
        }

        /// <summary>
        /// Makes sure the series has a DataLabels collection. If the point has no entry, one is
        /// created and the series settings are copied into it, skipping shape properties or text
        /// properties when the flags ask for that. An existing entry is returned without any
        /// copying. For example, if the series has ShowValue on and Separator is set for point 3,
        /// then entry 3 is created with ShowValue copied before the separator is stored.
        /// </summary>
        private Charts.BaseDataLabel GetOrCreateDataLabel(bool ignoreSpPr = false, bool ignoreTxPr = false)
        {
            var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
            if (!dataLabels.TryGet(_dataPointIndex, out var dataLabel))
            {
                dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                dataLabel.CopySettings(dataLabels, ignoreSpPr, ignoreTxPr);
            }
            return dataLabel;
        }

        /// <summary>
        /// Once a point entry exists, its number format is returned even when that format is empty.
        /// This differs from Position and Separator, which fall back to the series when the point
        /// value is unset. The default format is used only when the series has no DataLabels.
        /// </summary>
        private protected virtual LinkedNumberFormat GetNumberFormat()
        {
            var dataLabels = _series.DataLabels;
            if (dataLabels != null)
            {
                if (dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                    return dataLabel._numFmt;
                else
                    return dataLabels._numFmt;
            }

            return LinkedNumberFormat.Default;
        }

        private protected virtual void SetNumberFormat(LinkedNumberFormat numberFormat)
        {
            var dataLabel = this.GetOrCreateDataLabel();
            dataLabel._numFmt = numberFormat;
        }

        /// <summary>
        /// An empty format reads as null. Writing stores the code as not linked to the source,
        /// which turns off NumberFormatLinked.
        /// </summary>
        public string NumberFormat
        {
            get
            {
                var nf = this.GetNumberFormat();
                if (!nf.IsEmpty())
                    return nf.FormatCode;
                else
                    return null;
            }

            set
            {
                this.SetNumberFormat(new LinkedNumberFormat(value, false));
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Reads true only when a non-empty format is marked as source-linked. Setting true
        /// replaces the code with "General" linked to the source. Setting false keeps the current
        /// code, which may be null, and only removes the link.
        /// </summary>
        public bool NumberFormatLinked
        {
            get
            {
                var nf = this.GetNumberFormat();
                return !nf.IsEmpty() && nf.SourceLinked;
            }

            set
            {
                this.SetNumberFormat(value ? new LinkedNumberFormat("General", true) : new LinkedNumberFormat(this.NumberFormat, false));
                this.NotifyUI();
            }
        }

        /// <summary>
        /// A point value of Unspecified means it is inherited, so the series position is returned.
        /// Unspecified also comes back when the series has no DataLabels at all.
        /// </summary>
        public virtual DataLabelPosition Position
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                    {
                        DataLabelPosition position = dataLabel.DataLabelPosition;
                        if (position != DataLabelPosition.Unspecified)
                            return position;
                    }
                    return dataLabels.DataLabelPosition;
                }

                return DataLabelPosition.Unspecified;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.DataLabelPosition = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// A null separator on the point means it is inherited from the series. The result is null
        /// when neither level has a value.
        /// </summary>
        public virtual string Separator
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                    {
                        string separator = dataLabel.Separator;
                        if (separator != null)
                            return separator;
                    }
                    return dataLabels.Separator;
                }

                return null;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.Separator = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// The point's flag is used only when its CategoryName bit is marked as set. An entry
        /// created for some other property still reports the series value here until this flag is
        /// written on the point.
        /// </summary>
        public virtual bool ShowCategoryName
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.CategoryName))
                        return dataLabel.ShowCategoryName;
                    else
                        return dataLabels.ShowCategoryName;
                }

                return false;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.ShowCategoryName = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same lookup rule as the other visibility flags, keyed by the LegendKey bit.
        /// </summary>
        public virtual bool ShowLegendKey
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.LegendKey))
                        return dataLabel.ShowLegendKey;
                    else
                        return dataLabels.ShowLegendKey;
                }

                return false;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.ShowLegendKey = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same lookup rule, keyed by the Percentage bit.
        /// </summary>
        public virtual bool ShowPercentage
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.Percentage))
                        return dataLabel.ShowPercentage;
                    else
                        return dataLabels.ShowPercentage;
                }

                return false;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.ShowPercentage = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same lookup rule, keyed by the ValueFromCells bit.
        /// </summary>
        public virtual bool ShowRange
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.ValueFromCells))
                        return dataLabel.ShowRange;
                    else
                        return dataLabels.ShowRange;
                }

                return false;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.ShowRange = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same lookup rule, keyed by the Value bit.
        /// </summary>
        public virtual bool ShowValue
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.Value))
                        return dataLabel.ShowValue;
                    else
                        return dataLabels.ShowValue;
                }

                return false;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.ShowValue = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// The getter follows the same lookup rule. The setter acts only on BubbleSeries: for any
        /// other series the write is ignored, no entry is created and NotifyUI is not called.
        /// </summary>
        public virtual bool ShowBubbleSize
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.BubbleSize))
                        return dataLabel.ShowBubbleSize;
                    else
                        return dataLabels.ShowBubbleSize;
                }

                return false;
            }

            set
            {
                if (_series is BubbleSeries)
                {
                    var dataLabel = this.GetOrCreateDataLabel();
                    dataLabel.ShowBubbleSize = value;
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Same lookup rule, keyed by the SeriesName bit.
        /// </summary>
        public virtual bool ShowSeriesName
        {
            get
            {
                var dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    if (dataLabels.TryGet(_dataPointIndex, out var dataLabel) && dataLabel.IsSet(DataLabelVisibilities.SeriesName))
                        return dataLabel.ShowSeriesName;
                    else
                        return dataLabels.ShowSeriesName;
                }

                return false;
            }

            set
            {
                var dataLabel = this.GetOrCreateDataLabel();
                dataLabel.ShowSeriesName = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Reads the text as it was painted, so it reflects automatic text as well as custom text.
        /// The result is null when the label has no painted shape.
        /// </summary>
        public virtual string Text
        {
            get
            {
                var dataLabelShape = this.GetLabelShape();
                // パフォーマンス向上のため、描画時に作成したDataLabelShapeを参照する（描画前はChartTextを優先）。
                if (dataLabelShape is Drawing.DataLabelShape drawerDataLabelShape)
                    return drawerDataLabelShape.TextShape.TextDocument.Text;
                else
                    return dataLabelShape?.TextDocument.Text;
            }

            // A new entry copies neither shape nor text properties from the series, and its text
            // is set with a null document. An existing entry passes its own TextDocument to
            // ChartText.SetText.
            set
            {
                var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
                if (!dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                {
                    dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                    dataLabel.CopySettings(dataLabels, true, true);
                    ChartText.SetText(ref dataLabel._tx, value, null);
                }
                else
                {
                    ChartText.SetText(ref dataLabel._tx, value, dataLabel.TextDocument);
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Ensures the point entry exists without copying series shape or text properties, then
        /// ensures it has a ChartText with a TextDocument. A missing document is cloned from the
        /// entry's TextDocument, or created empty when there is none. An existing document is
        /// refreshed from the entry's TextDocument on every call, so it keeps mirroring the entry's
        /// text properties.
        /// </summary>
        private protected virtual ChartText GetOrCreateLabelChartText()
        {
            var dataLabel = this.GetOrCreateDataLabel(true, true);
            var chartText = dataLabel._tx;
            if (chartText == null)
                chartText = dataLabel._tx = new ChartText();

            if (chartText.TextDocument == null)
                chartText.TextDocument = (dataLabel.TextDocument != null) ? dataLabel.TextDocument.CloneDocument(false, true) : new GrapeCity.Drawing.TextDocument(string.Empty, false, false, false);
            else if (dataLabel.TextDocument != null)
                chartText.TextDocument.CopyFrom(dataLabel.TextDocument);

            return chartText;
        }

        /// <summary>
        /// A1-style reference text for the label's linked ChartText. It reads null when the label
        /// has no ChartText.
        /// </summary>
        public string Formula
        {
            get { return GetFormula(true); }
            set
            {
                SetFormula(value, true);
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same link expressed in R1C1 notation.
        /// </summary>
        public string FormulaR1C1
        {
            get { return GetFormula(false); }
            set
            {
                SetFormula(value, false);
                this.NotifyUI();
            }
        }

        /// <summary>
        /// An inherited value is cloned from the series, so changing the returned object does not
        /// alter the series. A value owned by the point is returned as the live object. The result
        /// is null when neither level exists.
        /// </summary>
        public virtual ShapeProperties ShapeProperties
        {
            get
            {
                var dataLabel = this.GetDataLabel();
                var shapeProperties = dataLabel?.ShapeProperties;
                if (shapeProperties == null)
                    return _series.DataLabels?.ShapeProperties.Clone();
                else
                    return shapeProperties;
            }

            // For a new entry, the assigned value is composited over the series shape properties.
            // For an existing entry, the value replaces the old one, the entry gets a text
            // document cloned from the series if it has none, and any ChartText document is
            // refreshed to match. In both cases the stored object is passed through Immune first.
            set
            {
                var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
                var spPr = value;
                if (!dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                {
                    dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                    dataLabel.CopySettings(dataLabels, true, false);
                    spPr = dataLabels.ShapeProperties.Composite(spPr, false);
                    spPr.Immune();
                    dataLabel.ShapeProperties = spPr;
                }
                else
                {
                    // Unless Generate has run, an existing entry that still inherits its shape
                    // properties is left untouched.
                    if (!_autoGenerate && dataLabel.ShapeProperties == null)
                        return;
                    spPr.Immune();
                    dataLabel.ShapeProperties = spPr;
                    if (dataLabel.TextDocument == null)
                        dataLabel.TextDocument = dataLabels.TextDocument.CloneDocument(false, true);
                    if (dataLabel._tx != null)
                        dataLabel._tx.TextDocument?.CopyFrom(dataLabel.TextDocument);
                }
            }
        }

        /// <summary>
        /// Returns the point's PaintingTextDocument when one exists. Otherwise it returns a clone
        /// of the series text document, so edits to an inherited result do not reach the series.
        /// </summary>
        public virtual GrapeCity.Drawing.TextDocument TextDocument
        {
            get
            {
                var dataLabel = this.GetDataLabel();
                var textDocument = dataLabel?.PaintingTextDocument;
                if (textDocument == null)
                    return _series.DataLabels?.TextDocument?.Clone();
                else
                    return textDocument;
            }

            // A new entry copies the series settings except text properties and then takes the
            // value. An existing entry that still inherits its text is skipped unless Generate has
            // run.
            set
            {
                var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
                if (!dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                {
                    dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                    dataLabel.CopySettings(dataLabels, false, true);
                    dataLabel.TextDocument = value;
                }
                else
                {
                    // DataLabelテキストを自動生成するかどうかは描画時に決定するため、描画の際は広義nullであることを期待する。
                    if (!_autoGenerate && dataLabel.TextDocument == null)
                        return;
                    // Gives the entry its own shape properties alongside its own text document, as
                    // the static SetRotation also does when it fills in both.
                    if (dataLabel.ShapeProperties == null)
                        dataLabel.ShapeProperties = dataLabels.ShapeProperties.Clone();
                    dataLabel.TextDocument = value;
                    // Keeps the custom ChartText document in step with the newly assigned text
                    // properties.
                    if (dataLabel._tx != null)
                        dataLabel._tx.TextDocument?.CopyFrom(value);
                }
            }
        } 

        public bool CanChangeShapeType => this._series.CanChangeLabelShapeType;

        /// <summary>
        /// The defaults, start 0 and length -1, address the whole text. Range resolution happens in
        /// the ICharactersOwner members below.
        /// </summary>
        public ICharacters Characters(int start = 0, int length = -1)
        {
            return new GrapeCity.Spreadsheet.API.TextDocumentCharactersImpl(_chartObject.Worksheet.Workbook, this, start, length);
        }

        /// <summary>
        /// Reading this property creates the point entry. The HorizontalCenter body flag takes
        /// precedence and reports Center; otherwise the alignment of the first paragraph only is
        /// reported.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                var dataLabel = this.GetOrCreateDataLabel();
                var textDocument = dataLabel.TextDocument;
                if (textDocument.BodyProperties.HorizontalCenter)
                    return GrapeCity.Spreadsheet.HorizontalAlignment.Center;
                else
                    return ChartHelper.ToHorizontalAlignment(textDocument[0].ParagraphProperties.Alignment);
            }

            // Writes only when the value changes. It clears HorizontalCenter so the paragraph
            // alignment takes effect, and it changes only paragraph 0.
            set
            {
                if (value != this.HorizontalAlignment)
                {
                    var dataLabel = this.GetOrCreateDataLabel();
                    var textDocument = dataLabel.TextDocument;
                    textDocument.BodyProperties.HorizontalCenter = false;
                    textDocument[0].ParagraphProperties.Alignment = ChartHelper.ToTextAlign(value);
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Converts between the API enum and the drawing VerticalAnchor by numeric cast in both
        /// directions, so the members of the two enums must match by value.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                var dataLabel = this.GetOrCreateDataLabel();
                var textDocument = dataLabel.TextDocument;
                return (VerticalAlignment)textDocument.BodyProperties.VerticalAnchor;
            }

            set
            {
                if (value != this.VerticalAlignment)
                {
                    var dataLabel = this.GetOrCreateDataLabel();
                    var textDocument = dataLabel.TextDocument;
                    textDocument.BodyProperties.VerticalAnchor = (GrapeCity.Spreadsheet.Drawing.VerticalAnchor)value;
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Orientation is the negated body rotation. Setting 30 stores a rotation of -30, which
        /// reads back as 30. Values outside -90 to 90 are ignored, and text orientation is forced
        /// to Horizontal.
        /// </summary>
        public double Orientation
        {
            get => -this.TextDocument.BodyProperties.Rotation;
            set
            {
                if (value >= -90d && value <= 90d)
                    this.SetRotation(-value, GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal);
            }
        }

        /// <summary>
        /// Creates the point entry and the series collection if needed, applies the rotation and
        /// notifies the UI.
        /// </summary>
        private void SetRotation(double rotation, GrapeCity.Spreadsheet.Drawing.TextOrientation textOrientation)
        {
            var dataLabel = this.GetOrCreateDataLabel();
            var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
            SetRotation(dataLabel, rotation, textOrientation, dataLabels);
            this.NotifyUI();
        }

        /// <summary>
        /// If the label has neither a text document nor shape properties, both are copied from the
        /// series, along with the ChartText document. If it has shape properties but no text
        /// document, it is left as it is. If it has a text document but no shape properties, that
        /// document is set to null. Rotation and orientation are then written to whichever of the
        /// label and ChartText documents remain.
        /// </summary>
        internal static void SetRotation(BaseDataLabel dataLabel, double rotation, GrapeCity.Spreadsheet.Drawing.TextOrientation textOrientation, DataLabels dataLabels)
        {
            if (dataLabel.TextDocument == null)
            {
                if (dataLabel.ShapeProperties == null)
                {
                    var sourceDocument = dataLabels.TextDocument;
                    dataLabel.TextDocument = sourceDocument.CloneDocument(false, true);
                    if (dataLabel._tx?.TextDocument != null)
                        dataLabel._tx.TextDocument.CopyFrom(sourceDocument);
                    dataLabel.ShapeProperties = dataLabels.ShapeProperties.Clone();
                }
            }
            else if (dataLabel.ShapeProperties == null)
            {
                dataLabel.TextDocument = null;
            }

            var textDocument = dataLabel.TextDocument;
            if (textDocument != null)
            {
                textDocument.BodyProperties.Rotation = rotation;
                textDocument.BodyProperties.VerticalText = textOrientation;
            }

            textDocument = dataLabel._tx?.TextDocument;
            if (textDocument != null)
            {
                textDocument.BodyProperties.Rotation = rotation;
                textDocument.BodyProperties.VerticalText = textOrientation;
            }
        }

        /// <summary>
        /// A rotation of exactly 90 reads as Downward and -90 as Upward. Any other rotation reports
        /// the stored VerticalText. Upward and Downward are written back as those rotations with
        /// Horizontal text, and every other value resets rotation to 0.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.TextOrientation TextOrientation
        {
            get
            {
                var rotation = this.TextDocument.BodyProperties.Rotation;
                if (rotation == 90d)
                    return GrapeCity.Spreadsheet.Drawing.TextOrientation.Downward;
                if (rotation == -90d)
                    return GrapeCity.Spreadsheet.Drawing.TextOrientation.Upward;
                return this.TextDocument.BodyProperties.VerticalText;
            }

            set
            {
                if (value == GrapeCity.Spreadsheet.Drawing.TextOrientation.Upward)
                    this.SetRotation(-90d, GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal);
                else if (value == GrapeCity.Spreadsheet.Drawing.TextOrientation.Downward)
                    this.SetRotation(90d, GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal);
                else
                    this.SetRotation(0d, value);
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Reading this property creates the point entry. It reports true when any outer or inner
        /// shadow effect is present on the entry's own shape properties.
        /// </summary>
        public bool Shadow
        {
            get
            {
                var dataLabel = this.GetOrCreateDataLabel();
                var shapeProperties = dataLabel.ShapeProperties;
                if (shapeProperties != null)
                {
                    var effects = shapeProperties._effects;
                    for (int i = 0, count = effects.Length; i < count; i++)
                    {
                        var effect = effects._innerArray[i];
                        if (effect is GrapeCity.Drawing.Effects.OuterShadowEffect || effect is GrapeCity.Drawing.Effects.InnerShadowEffect)
                            return true;
                    }
                }
                return false;
            }

            // Comparing with the current state first stops a repeated true from adding a second
            // shadow. Turning the shadow off clears every effect, not only shadows.
            set
            {
                if (value != this.Shadow)
                {
                    var dataLabel = this.GetOrCreateDataLabel();
                    if (value)
                    {
                        if (dataLabel.ShapeProperties == null)
                            dataLabel.ShapeProperties = new ShapeProperties(false);
                        AddDefaultShadowEffect(dataLabel.ShapeProperties);
                    }
                    else
                    {
                        var shapeProperties = dataLabel.ShapeProperties;
                        if (shapeProperties != null)
                            shapeProperties._effects.Clear();
                    }
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Creates the effects array when its backing array is null, then appends one outer shadow
        /// with a fixed distance, a 45-degree direction and a fixed colour.
        /// </summary>
        internal static void AddDefaultShadowEffect(ShapeProperties shapeProperties)
        {
            if (shapeProperties._effects._innerArray == null)
                shapeProperties._effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);

            var shadow = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            shadow.Distance = 3.771233595800525;
            shadow.Direction = 45d;
            shadow.Color = GrapeCity.Core.SchemeColor.CreateArgbColor(0, 0, 0, 255);
            shapeProperties._effects.Add(shadow);
        }

        /// <summary>
        /// True while the label has no custom ChartText. Setting true clears the custom text and
        /// restores the automatic text document. Setting false does nothing.
        /// </summary>
        public bool AutoText
        {
            get => this.GetOrCreateDataLabel()?._tx == null;
            set
            {
                if (value && !this.AutoText)
                {
                    var dataLabel = this.GetOrCreateDataLabel();
                    if (dataLabel != null)
                        dataLabel.ClearCustomText(dataLabel.GetAutoTextDocument(_chartObject));
                }
            }
        }

        /// <summary>
        /// NaN width and height are written into the stored layout object. Nothing happens when the
        /// point has no entry or no layout.
        /// </summary>
        public void ResetSize()
        {
            var layout = this.Layout;
            if (layout != null)
            {
                layout._w = double.NaN;
                layout._h = double.NaN;
            }
        }

        void IChartFormatOwner.ChangeShapeType(GrapeCity.Spreadsheet.Drawing.AutoShapeType type)
        {
            ChangeShapeType(this, _chartObject, _chart, type);
        }

        /// <summary>
        /// Reads the owner's shape properties, converts them to the new shape type and assigns the
        /// result back through the owner's setter.
        /// </summary>
        internal static void ChangeShapeType(IChartFormatOwner owner, ChartObject chartObject, Chart chart, GrapeCity.Spreadsheet.Drawing.AutoShapeType type)
        {
            owner.ShapeProperties = ChangeShapeType(owner.ShapeProperties, chartObject, chart, type);
        }
        
        /// <summary>
        /// The element kind is DataLabelCallout for callout shapes and DataLabel otherwise. With no
        /// existing properties, the style default for the new kind is fetched. Existing properties
        /// are first cleared against the style of their current kind and then re-derived for the
        /// new kind. For example, going from a callout to a rectangle clears against
        /// DataLabelCallout and rebuilds as DataLabel before the type is changed.
        /// </summary>
        internal static GrapeCity.Spreadsheet.Drawing.ShapeProperties ChangeShapeType(GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr, ChartObject chartObject, GrapeCity.Spreadsheet.Charts.Chart chart, GrapeCity.Spreadsheet.Drawing.AutoShapeType type)
        {
            var isCallout = PaintableDataLabel.IsCallout(type);
            if (spPr == null)
            {
                spPr = chartObject.GetChartElementSpPr(isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel, chart);
                spPr.ChangeShapeType(type);
            }
            else
            {
                spPr = chartObject.ClearToMatchStyle(spPr, PaintableDataLabel.IsCallout(spPr._autoShapeType) ? ChartElement.DataLabelCallout : ChartElement.DataLabel, true, true);
                spPr = chartObject.GetChartElementSpPr(isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel, chart, spPr);
                spPr.ChangeShapeType(type);
            }
            return spPr;
        }

        #endregion //IDataLabel

        #region IChartFormatOwner Interface

        /// <summary>
        /// Lookup only: returns the point's ChartText without creating the entry, or null when
        /// there is none.
        /// </summary>
        private protected virtual ChartText GetLabelChartText()
        {
            var dataLabels = _series.DataLabels;
            if (dataLabels != null && dataLabels.TryGet(_dataPointIndex, out var dataLabel))
                return dataLabel._tx;
            else
                return null;
        }

        /// <summary>
        /// A1 text comes from GetRefersTo at relative origin 0,0. R1C1 text comes from
        /// RefersToR1C1.
        /// </summary>
        string GetFormula(bool isA1)
        {
            var chartText = this.GetLabelChartText();
            if (chartText != null)
            {
                if (!isA1)
                    return chartText.RefersToR1C1;
                else
                    return chartText.GetRefersTo(0, 0);
            }
            else
                return null;
        }

        /// <summary>
        /// An empty or null formula never creates the series collection, the entry or the
        /// ChartText; it returns when any of them is missing. When the ChartText is already
        /// attached to the calc engine, the formula only replaces its reference, and this includes
        /// an empty value.
        /// </summary>
        private protected virtual void SetFormula(string formula, bool isA1)
        {
            bool needsConnection = !string.IsNullOrEmpty(formula);
            var dataLabels = _series.DataLabels;
            if (dataLabels == null)
            {
                if (needsConnection)
                    dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
                else
                    return;
            }

            if (!dataLabels.TryGet(_dataPointIndex, out var dataLabel))
            {
                if (needsConnection)
                {
                    dataLabel = dataLabels.GetOrCreate(_dataPointIndex);
                    dataLabel.CopySettings(dataLabels, true, true);
                }
                else
                {
                    return;
                }
            }

            var chartText = dataLabel._tx;
            // Text that is not yet linked is attached as a new formula data source, and only when
            // a formula is given.
            if (chartText == null || !chartText.IsAttachedToCalcEngine())
            {
                if (needsConnection)
                {
                    if (chartText == null)
                        dataLabel._tx = chartText = new ChartText(formula);
                    else
                        chartText.TextDocument = null;
                    ChartHelper.AttachFormulaDataSource<StringValue>(_chartObject, chartText, formula, isA1);
                }
            }
            else
            {
                if (isA1)
                    chartText.SetRefersTo(0, 0, formula);
                else
                    chartText.RefersToR1C1 = formula;
            }
        }

        /// <summary>
        /// Always creates the entry so the deleted state can be stored on it. The custom text is
        /// detached from the calc engine before it is dropped. The method returns false when the
        /// label was already deleted, so Delete skips NotifyUI.
        /// </summary>
        private protected virtual bool DeleteLabel()
        {
            var dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject);
            var dataLabel = dataLabels.GetOrCreate(_dataPointIndex);

            if (!dataLabel.Deleted)
            {
                if (dataLabel._tx != null)
                {
                    dataLabel._tx.DetachFromCalcEngine();
                    dataLabel._tx = null;
                }
                dataLabel.TextDocument = null;
                dataLabel.Deleted = true;
                return true;
            }

            return false;
        }

        public void Delete()
        {
            if (this.DeleteLabel())
                this.NotifyUI();
        }

        /// <summary>
        /// Goes through the Text setter, so the chartObject argument is not used.
        /// </summary>
        void IChartFormatOwner.SetText(string text, ChartObject chartObject)
        {
            this.Text = text;
        }

        /// <summary>
        /// Creates the point entry if needed and delegates the colour lookup to it.
        /// </summary>
        GrapeCity.Core.SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            var dataLabel = this.GetOrCreateDataLabel();
            return ((IChartFormatOwner)dataLabel).GetAutoColor(chartObject);
        }

        /// <summary>
        /// Also creates the point entry if needed before it supplies the automatic text document.
        /// </summary>
        GrapeCity.Drawing.TextDocument IChartFormatOwner.GetAutoTextDocument(ChartObject chartObject)
        {
            var dataLabel = this.GetOrCreateDataLabel();
            return dataLabel.GetAutoTextDocument(chartObject);
        }

        void IChartFormatOwner.OnUpdatedText()
        {
            var dataLabel = this.GetOrCreateDataLabel();
            dataLabel.OnUpdatedText();
        }

        #endregion //IChartFormatOwner Interface

        #region ICharactersOwner

        /// <summary>
        /// Maps a character range onto paragraph, run and character indexes in the painted text.
        /// When the label is not painted, all six results are -1, and callers check the start and
        /// end paragraph values for that.
        /// </summary>
        void GetProcessingCharacterIndexes(int start, int length, out int startParaIndex, out int startRunIndex, out int startCharIndex, out int endParaIndex, out int endRunIndex, out int endCharIndex)
        {
            var dataLabel = this.GetLabelShape();
            if (dataLabel == null)
            {
                startParaIndex = startRunIndex = startCharIndex = endParaIndex = endRunIndex = endCharIndex = -1;
                return;
            }
            GrapeCity.Drawing.TextDocument textDocument;
            // パフォーマンス向上のため、描画時に作成したDataLabelShapeを参照する（描画前はChartTextを優先）。
            if (dataLabel is Drawing.DataLabelShape drawerDataLabelShape)
                textDocument = drawerDataLabelShape.TextShape.TextDocument;
            else
                textDocument = dataLabel.TextDocument;

            textDocument.FindPosition(start, length, out startParaIndex, out startRunIndex, out startCharIndex, out endParaIndex, out endRunIndex, out endCharIndex);
        }

        /// <summary>
        /// Positions are taken from the painted text but applied to the ChartText document, so the
        /// two must line up. The entry and its ChartText are created even when the range is not
        /// found.
        /// </summary>
        public virtual void Insert(string text, int start, int length)
        {
            this.GetProcessingCharacterIndexes(start, length, out var startParaIndex, out var startRunIndex, out var startCharIndex, out var endParaIndex, out var endRunIndex, out var endCharIndex);
            var dataLabel = this.GetOrCreateDataLabel();
            var textDocument = (dataLabel._tx ?? this.GetOrCreateLabelChartText()).TextDocument;

            if (startParaIndex >= 0 && endParaIndex >= 0)
                textDocument.ReplaceRange(text, startParaIndex, startRunIndex, startCharIndex, endParaIndex, endRunIndex, endCharIndex);
        }

        /// <summary>
        /// Returns null when the label is not painted or the range is not found.
        /// </summary>
        public virtual GrapeCity.Drawing.TextFormat GetTextFormat(int start, int length)
        {
            this.GetProcessingCharacterIndexes(start, length, out var startParaIndex, out var startRunIndex, out _, out var endParaIndex, out var endRunIndex, out _);
            var dataLabel = this.GetOrCreateDataLabel();
            var textDocument = (dataLabel._tx ?? this.GetOrCreateLabelChartText()).TextDocument;

            if (startParaIndex >= 0 && endParaIndex >= 0)
                return textDocument.GetRangeFormat(startParaIndex, startRunIndex, endParaIndex, endRunIndex);

            return null;
        }

        /// <summary>
        /// Syncs the entry's text format before the ChartText document is picked. NotifyUI is
        /// called even when no range was found.
        /// </summary>
        public virtual void OnUpdatedTextFormat(GrapeCity.Drawing.TextFormat textFormat, int start, int length)
        {
            this.GetProcessingCharacterIndexes(start, length, out var startParaIndex, out var startRunIndex, out var startCharIndex, out var endParaIndex, out var endRunIndex, out var endCharIndex);
            var dataLabel = this.GetOrCreateDataLabel();
            dataLabel.SyncTextFormat();
            var textDocument = (dataLabel._tx ?? this.GetOrCreateLabelChartText()).TextDocument;

            if (startParaIndex >= 0 && endParaIndex >= 0)
                textDocument.ApplyRangeFormat(textFormat, startParaIndex, startRunIndex, startCharIndex, endParaIndex, endRunIndex, endCharIndex);

            this.NotifyUI();
        }

        /// <summary>
        /// Formula fields must load their bindings first, and the insert is abandoned if they fail.
        /// A position that is negative or at or past the text length appends the field, passing -1
        /// indexes. Otherwise the position is located in the painted text and the field is inserted
        /// there in the ChartText document. For text "12%", position 3 appends the field and
        /// position 1 inserts it before "2".
        /// </summary>
        internal void InsertChartField(ChartFieldType fieldType, string formula, int position)
        {
            TextFieldDataSource dataSource = null;
            if (fieldType == ChartFieldType.Formula)
            {
                dataSource = new TextFieldDataSource(formula);
                if (!dataSource.LoadFormulaBindings(this._chartObject.Worksheet.Workbook, this._chartObject, true, null))
                    return;
            }

            var chartText = this.GetOrCreateLabelChartText();
            var textDocument = chartText.TextDocument;

            var dataLabel = this.GetLabelShape();
            // パフォーマンス向上のため、描画時に作成したDataLabelShapeを参照する（描画前はChartTextを優先）。
            GrapeCity.Drawing.TextDocument labelTextDocument;
            if (dataLabel is Drawing.DataLabelShape drawerDataLabelShape)
                labelTextDocument = drawerDataLabelShape.TextShape.TextDocument;
            else
                labelTextDocument = dataLabel?.TextDocument ?? textDocument;

            if (position < 0 || position >= labelTextDocument.Text.Length)
            {
                textDocument.InsertField(this._chartObject, fieldType, dataSource, -1, -1, -1);
                return;
            }

            labelTextDocument.FindPosition(position, 1, out var startParaIndex, out var startRunIndex, out var startCharIndex, out var endParaIndex, out var endRunIndex, out var endCharIndex);
            textDocument.InsertField(this._chartObject, fieldType, dataSource, startParaIndex, startRunIndex, startCharIndex);
        }

        /// <summary>
        /// Exposes the element's NotifyUI through the ICharactersOwner interface, so character
        /// edits refresh the chart.
        /// </summary>
        void GrapeCity.Spreadsheet.API.ICharactersOwner.NotifyUI()
        {
            this.NotifyUI();
        }

        #endregion //ICharactersOwner
    }
}
