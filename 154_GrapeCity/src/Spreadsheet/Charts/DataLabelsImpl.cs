/*
 * Exposes the data labels of one chart series through IDataLabels, and also acts as a chart-format
 * owner and a shape container for them. Getters read the series' DataLabels collection and return
 * defaults (null, false, or a fallback value) when it is absent. Most setters obtain the
 * collection through GetOrCreateDataLabels, write the series-level value, copy it onto each
 * individual label so per-point overrides stay in step, and then call NotifyUI to repaint.
 * Individual labels are handed out as new DataLabelImpl objects built from the chart index, the
 * cached series index and a label index.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing.Effects;
using AutoShapeType = GrapeCity.Spreadsheet.Drawing.AutoShapeType;
using ShapeProperties = GrapeCity.Spreadsheet.Drawing.ShapeProperties;
using TextAlign = GrapeCity.Drawing.TextAlign;
using TextDocument = GrapeCity.Drawing.TextDocument;
using TextOrientation = GrapeCity.Spreadsheet.Drawing.TextOrientation;

#nullable enable
namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class DataLabelsImpl :
        IDataLabels,
        IChartFormatOwner,
        GrapeCity.Spreadsheet.Drawing.IShapeElementContainer
    {
        private ChartObject _chartObject;
        private Chart _chart;
        private Series _series;
        /// <summary>
        /// Holds -1 until SeriesIndex first looks the series up in the chart; the constructor never
        /// computes it.
        /// </summary>
        private int _seriesIndex;

        public DataLabelsImpl(ChartObject chartObject, Chart chart, Series series)
        {
            _chartObject = chartObject;
            _chart = chart;
            _series = series;
            _seriesIndex = -1;
        }

        /// <summary>
        /// Computed lazily through _chart.GetSeriesIndex on first read and then reused for the
        /// lifetime of this object.
        /// </summary>
        private int SeriesIndex
        {
            get
            {
                if (_seriesIndex == -1)
                {
                    _seriesIndex = _chart.GetSeriesIndex(_series);
                }
                return _seriesIndex;
            }
        }

        /// <summary>
        /// Returns null for any index outside [0, Count); with Count 5, index 5 gives null. Each
        /// read builds and generates a new DataLabelImpl, so two reads of the same index return
        /// distinct objects.
        /// </summary>
        public IDataLabel? this[int index]
        {
            get
            {
                if (index >= 0 && index < this.Count)
                {
                    var dataLabel = new DataLabelImpl(_chartObject, _chart, _series, _chartObject.PlotArea.GetChartIndex(_chart), SeriesIndex, index);
                    dataLabel.Generate();
                    return dataLabel;
                }
                return null;
            }
        }

        /// <summary>
        /// Taken from the chart for this series rather than from the size of the DataLabels
        /// collection, which the IShapeElementContainer Count uses instead; the two can differ.
        /// </summary>
        public int Count
        {
            get
            {
                return _chart.GetDataLabelCount(_series);
            }
        }

        public IChartFormat Format
        {
            // A new ChartFormatImpl is created on every access, with this object as its owner.
            get => new ChartFormatImpl(this, _chartObject);
        }

        /// <summary>
        /// Returns null when the series has no labels. Otherwise it returns the stored format code,
        /// or, when that is null, the linked number format of the series' value source, which is
        /// itself null if there is no value source.
        /// </summary>
        public string? NumberFormat
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    string? s = dataLabels._numFmt.FormatCode;
                    if (s == null)
                    {
                        s = (_series.GetValueSource(false)?.GetLinkedNumberFormat()._formatString);
                    }
                    return s;
                }
                return null;
            }
            set
            {
                // Replaces the format with an unlinked one holding exactly the given code, even if
                // it was linked before.
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                dataLabels._numFmt = new LinkedNumberFormat(value, false);
                NotifyUI();
            }
        }

        public bool NumberFormatLinked
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels._numFmt.SourceLinked;
            }
            set
            {
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                // Linking stores "General" with the linked flag set. Unlinking freezes the current
                // NumberFormat as an unlinked code; it is read before the assignment, so a format
                // that was only inherited from the source is kept.
                dataLabels._numFmt = (value ? new LinkedNumberFormat("General", true) : new LinkedNumberFormat(this.NumberFormat, false));
                NotifyUI();
            }
        }

        public DataLabelPosition Position
        {
            // Resolves in three steps: the series labels, then the chart-level labels, and finally
            // the chart's computed default. A step only counts when its value is not Unspecified.
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    DataLabelPosition dataLabelPosition = dataLabels.DataLabelPosition;
                    if (dataLabelPosition != DataLabelPosition.Unspecified)
                    {
                        return dataLabelPosition;
                    }
                }
                dataLabels = _chart.DataLabels;
                if (dataLabels != null)
                {
                    DataLabelPosition dataLabelPosition = dataLabels.DataLabelPosition;
                    if (dataLabelPosition != DataLabelPosition.Unspecified)
                    {
                        return dataLabelPosition;
                    }
                }
                // At this point dataLabels refers to the chart-level collection or null, so the
                // shape type comes from chart-level shape properties. It is Unspecified when there
                // are none.
                ShapeProperties shapeProperties = dataLabels?.ShapeProperties;
                AutoShapeType shape = shapeProperties != null ? shapeProperties._autoShapeType : AutoShapeType.Unspecified;
                return _chart.GetDataLabelPosition(DataLabelPosition.Unspecified, shape);
            }
            set
            {
                // The value is written to the collection and to every individual label, so no
                // per-point position is left behind with its old value.
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                dataLabels.DataLabelPosition = value;
                for (int i = dataLabels.Count, j = 0; j < i; j++)
                {
                    dataLabels[j].DataLabelPosition = value;
                }
                NotifyUI();
            }
        }

        public string? Separator
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                // No series labels means no separator, reported as null rather than a default
                // string.
                if (dataLabels == null)
                {
                    return null;
                }
                return dataLabels.Separator;
            }
            set
            {
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                dataLabels.Separator = value;
                NotifyUI();
            }
        }

        public bool ShowCategoryName
        {
            get
            {
                // Each Show getter reports false when the series has no labels, whatever the
                // chart-level labels say.
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowCategoryName;
            }
            set
            {
                SetVisible(DataLabelVisibilities.CategoryName, value);
            }
        }

        public bool ShowLegendKey
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowLegendKey;
            }
            set
            {
                SetVisible(DataLabelVisibilities.LegendKey, value);
            }
        }

        public bool ShowPercentage
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowPercentage;
            }
            set
            {
                SetVisible(DataLabelVisibilities.Percentage, value);
            }
        }

        public bool ShowValue
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowValue;
            }
            set
            {
                SetVisible(DataLabelVisibilities.Value, value);
            }
        }

        public bool ShowRange
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowRange;
            }
            set
            {
                // ShowRange is backed by the ValueFromCells visibility flag.
                SetVisible(DataLabelVisibilities.ValueFromCells, value);
            }
        }

        public bool ShowBubbleSize
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowBubbleSize;
            }
            set
            {
                // Only bubble series accept this flag; on other series, setting it does nothing
                // and does not repaint.
                if (_series is BubbleSeries)
                {
                    SetVisible(DataLabelVisibilities.BubbleSize, value);
                }
            }
        }

        public bool ShowSeriesName
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.ShowSeriesName;
            }
            set
            {
                SetVisible(DataLabelVisibilities.SeriesName, value);
            }
        }

        /// <summary>
        /// Applies one visibility flag to the series collection and to every label in it, then
        /// repaints.
        /// </summary>
        private void SetVisible(DataLabelVisibilities visibilities, bool visible)
        {
            // The collection is captured before GetOrCreateDataLabels so the code can still tell
            // whether labels were absent, deleted or out of step with the data points.
            DataLabels dataLabels = _series.DataLabels;
            DataLabels dataLabels2 = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
            dataLabels2.Set(visibilities, visible);
            if (visible)
            {
                // Reinitialization is needed when labels are being shown and the old collection
                // was missing, deleted, or held a different count than the data points. For
                // example, two labels on a four-point series triggers it, but only if the chart
                // varies colors by category.
                if (dataLabels == null || dataLabels.Deleted || dataLabels.Count != _series.GetDataPointCount())
                {
                    if (_chart.VaryByCategories(_chartObject))
                    {
                        _series.InitializeVaryColorDataLabels(_chartObject, true);
                    }
                }
            }
            for (int i = dataLabels2.Count, j = 0; j < i; j++)
            {
                dataLabels2[j].Set(visibilities, visible);
            }
            NotifyUI();
        }

        /// <summary>
        /// The setter creates the collection if needed but, unlike most setters here, does not
        /// repaint.
        /// </summary>
        public ShapeProperties ShapeProperties
        {
            get
            {
                return _series.DataLabels.ShapeProperties;
            }
            set
            {
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                dataLabels.ShapeProperties = value;
            }
        }

        public TextDocument TextDocument
        {
            get
            {
                return _series.DataLabels.TextDocument;
            }
            set
            {
                // Like the ShapeProperties setter, this replaces only the series-level text
                // document and does not repaint.
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                dataLabels.TextDocument = value;
            }
        }

        #region iChartFormatOwner

        public IChartFormatOwner? Parent
        {
            get
            {
                // Null marks these labels as the top of the format-owner chain.
                return null;
            }
        }

        public bool CanChangeShapeType
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports true only if the series-level shape properties contain an InnerShadowEffect;
        /// effects on individual labels are not examined.
        /// </summary>
        public bool Shadow
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                if (dataLabels != null)
                {
                    ShapeProperties shapeProperties = dataLabels.ShapeProperties;
                    if (shapeProperties != null)
                    {
                        DynamicArray<GrapeCity.Drawing.Effects.Effect> effects = shapeProperties._effects;
                        for (int i = 0, j = effects.Length; i < j; i++)
                        {
                            GrapeCity.Drawing.Effects.Effect effect = effects._innerArray[i];
                            if (effect is InnerShadowEffect)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            set
            {
                // Assigning the value that is already in effect is a no-op, with no collection
                // creation and no repaint.
                if (value != Shadow)
                {
                    DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                    if (value)
                    {
                        if (dataLabels.ShapeProperties == null)
                        {
                            // Shape properties are created first because the default shadow is
                            // added into them.
                            dataLabels.ShapeProperties = new ShapeProperties(false);
                        }
                        DataLabelImpl.AddDefaultShadowEffect(dataLabels.ShapeProperties);
                    }
                    else
                    {
                        // Turning the shadow off clears every effect, not only shadows, on the
                        // series and on each label that has its own shape properties.
                        ShapeProperties shapeProperties = dataLabels.ShapeProperties;
                        shapeProperties?._effects.Clear();
                        for (int i = 0, j = dataLabels.Count; i < j; i++)
                        {
                            shapeProperties = dataLabels[i].ShapeProperties;
                            shapeProperties?._effects.Clear();
                        }
                    }
                    NotifyUI();
                }
            }
        }

        public bool AutoText
        {
            get
            {
                // Auto text means the series labels carry no custom text field.
                return !_series.DataLabels.HasCustomTextField();
            }
            set
            {
                // Only switching on has an effect; assigning false is ignored. When the chart
                // varies colors by category, just the custom text is cleared, otherwise the whole
                // collection is cleared.
                if (value && !AutoText)
                {
                    if (_chart.VaryByCategories(_chartObject))
                    {
                        _series.DataLabels.ClearCustomText();
                    }
                    else
                    {
                        _series.DataLabels.Clear();
                    }
                    NotifyUI();
                }
            }
        }

        /// <summary>
        /// The public angle is the negated stored rotation, so setting 30 stores -30 and reading
        /// gives 30 back. Values outside [-90, 90] are silently ignored.
        /// </summary>
        public double Orientation
        {
            get
            {
                return -TextDocument.BodyProperties.Rotation;
            }
            set
            {
                if (value >= -90 && value <= 90)
                {
                    SetRotation(-value, TextOrientation.Horizontal);
                }
            }
        }

        /// <summary>
        /// Dereferences _series.DataLabels without creating it, so the series must already have
        /// labels. The rotation and vertical-text mode go to the series text document first and
        /// then to each label.
        /// </summary>
        private void SetRotation(double rotation, TextOrientation textOrientation)
        {
            DataLabels dataLabels = _series.DataLabels;
            dataLabels.TextDocument.BodyProperties.Rotation = rotation;
            dataLabels.TextDocument.BodyProperties.VerticalText = textOrientation;
            for (int i = 0, j = dataLabels.Count; i < j; i++)
            {
                BaseDataLabel dataLabel = dataLabels[i];
                // Labels with neither their own shape properties nor their own text document are
                // skipped; they keep following the series-level settings.
                if (dataLabel.ShapeProperties != null || dataLabel.TextDocument != null)
                {
                    DataLabelImpl.SetRotation(dataLabel, rotation, textOrientation, dataLabels);
                }
            }
            NotifyUI();
        }

        public TextOrientation TextOrientation
        {
            get
            {
                // Rotations of exactly 90 and -90 are reported as Downward and Upward. Any other
                // rotation falls back to the stored vertical-text mode, so a 45-degree rotation
                // reports that mode.
                double rotation = TextDocument.BodyProperties.Rotation;
                if (rotation == 90)
                {
                    return TextOrientation.Downward;
                }
                if (rotation == -90)
                {
                    return TextOrientation.Upward;
                }
                return TextDocument.BodyProperties.VerticalText;
            }
            set
            {
                // Upward and Downward are stored as a rotation of -90 or 90 with horizontal text,
                // which the getter maps back. Every other orientation resets rotation to 0 and
                // stores the value as the vertical-text mode.
                switch (value)
                {
                    case TextOrientation.Upward:
                        SetRotation(-90, TextOrientation.Horizontal);
                        break;
                    case TextOrientation.Downward:
                        SetRotation(90, TextOrientation.Horizontal);
                        break;
                    default:
                        SetRotation(0, value);
                        break;
                }
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                TextDocument textDocument = dataLabels.TextDocument;
                // Read from the first paragraph of the series-level text document only.
                return ChartHelper.ToHorizontalAlignment(textDocument[0].ParagraphProperties.Alignment);
            }
            set
            {
                // No work and no repaint happen when the alignment is unchanged.
                if (value != this.HorizontalAlignment)
                {
                    DataLabels dataLabels = _series.DataLabels;
                    TextDocument textDocument = dataLabels.TextDocument;
                    TextAlign textAlign = ChartHelper.ToTextAlign(value);
                    // HorizontalCenter is turned off on the series and on each label alongside
                    // setting paragraph alignment; only the first paragraph's alignment is
                    // changed.
                    textDocument.BodyProperties.HorizontalCenter = false;
                    textDocument[0].ParagraphProperties.Alignment = ChartHelper.ToTextAlign(value);
                    for (int i = dataLabels.Count, j = 0; j < i; j++)
                    {
                        textDocument = dataLabels[j].TextDocument;
                        // Labels without their own text document are skipped and keep inheriting.
                        // A label whose BodyProperties is null still gets its paragraph alignment
                        // set.
                        if (textDocument != null)
                        {
                            if (textDocument.BodyProperties != null)
                            {
                                textDocument.BodyProperties.HorizontalCenter = false;
                            }
                            textDocument[0].ParagraphProperties.Alignment = textAlign;
                        }
                    }
                    NotifyUI();
                }
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                TextDocument textDocument = dataLabels.TextDocument;
                // The byte cast converts between VerticalAnchor and VerticalAlignment, so the two
                // enums must keep matching numeric values. The setter relies on the same
                // correspondence in the other direction.
                return (VerticalAlignment)(byte)textDocument.BodyProperties.VerticalAnchor;
            }
            set
            {
                if (value != this.VerticalAlignment)
                {
                    DataLabels dataLabels = _series.DataLabels;
                    TextDocument textDocument = dataLabels.TextDocument;
                    textDocument.BodyProperties.VerticalAnchor = (Spreadsheet.Drawing.VerticalAnchor)value;
                    for (int i = dataLabels.Count, j = 0; j < i; j++)
                    {
                        textDocument = dataLabels[j].TextDocument;
                        if (textDocument != null && textDocument.BodyProperties != null)
                        {
                            textDocument.BodyProperties.VerticalAnchor = (Spreadsheet.Drawing.VerticalAnchor)value;
                        }
                    }
                    NotifyUI();
                }
            }
        }

        /// <summary>
        /// First converts the series-level shape through DataLabelImpl, passing this owner. Then
        /// each label that has its own shape properties has them replaced with the converted copy
        /// returned for it.
        /// </summary>
        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
            DataLabelImpl.ChangeShapeType(this, _chartObject, _chart, type);

            DataLabels allDataLabels = _series.DataLabels;
            if (allDataLabels != null)
            {
                for (int i = allDataLabels.Count, j = 0; j < i; j++)
                {
                    BaseDataLabel dataLabel = allDataLabels[j];
                    ShapeProperties shapeProperties = dataLabel.ShapeProperties;
                    if (shapeProperties != null)
                    {
                        dataLabel.ShapeProperties = DataLabelImpl.ChangeShapeType(shapeProperties, _chartObject, _chart, type);
                    }
                }
            }
        }

        #endregion iChartFormatOwner

        #region IShapeElementContainer

        /// <summary>
        /// Counts the entries actually stored in the series collection, 0 when there is none. This
        /// can differ from the public Count.
        /// </summary>
        int GrapeCity.Spreadsheet.Drawing.IShapeElementContainer.Count
        {
            get
            {
                if (_series.DataLabels != null)
                {
                    return _series.DataLabels.Count;
                }
                return 0;
            }
        }
        GrapeCity.Spreadsheet.Drawing.Shape GrapeCity.Spreadsheet.Drawing.IShapeElementContainer.this[int index]
        {
            get
            {
                DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                // The container index selects a stored entry, and that entry's own Index is passed
                // on. In a sparse collection, position 0 may therefore refer to a label for a
                // later data point. The collection is created if needed.
                var dataLabel = new DataLabelImpl(_chartObject, _chart, _series, _chartObject.PlotArea.GetChartIndex(_chart), SeriesIndex, dataLabels[index].Index);
                return new ChartElementShapeWrapper((IChartFormatOwner)dataLabel, _chartObject);
            }
        }

        #endregion IShapeElementContainer

        public void Delete()
        {
            // When neither the series nor the chart has labels, nothing happens and no repaint
            // occurs. When only chart-level labels exist, series labels are obtained through
            // GetOrCreateDataLabels before ClearDataLabels runs.
            DataLabels dataLabels = _series.DataLabels;
            if (dataLabels == null)
            {
                if (_chart.DataLabels != null)
                {
                    dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                }
                else
                {
                    return;
                }
            }
            _series.ClearDataLabels();
            NotifyUI();
        }

        private void NotifyUI()
        {
            // Every visible change here ends in a full repaint of the chart object.
            _chartObject.Repaint();
        }

        #region iChartElement

        public void SetText(string text, ChartObject chartObject)
        {
            // Writes the text of the series-level text document through the stored _chartObject,
            // creating the collection if needed. It does not repaint.
            DataLabels dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
            dataLabels.TextDocument.Text = text;
        }

        public GrapeCity.Core.SchemeColor GetAutoColor(ChartObject chartObject)
        {
            // Data labels always report the default scheme color as their automatic color.
            return GrapeCity.Core.SchemeColor.Default;
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            // Starts from the chart style's default text format for data labels, then lets the
            // chart object prepare it before returning.
            TextDocument textDocument = chartObject.Style.GetDefaultTextFormat(ChartElement.DataLabel, chartObject.Worksheet.Workbook, chartObject);
            chartObject.PrepareAutoTextDocument(textDocument);
            return textDocument;
        }

        /// <summary>
        /// Nothing needs to be updated here after a text change.
        /// </summary>
        public void OnUpdatedText()
        {

        }


        public ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
        {
            // Takes the data-label shape properties from the chart style, using the theme of the
            // chart object's workbook.
            return chartObject.Style.GetChartElementSpPr(ChartElement.DataLabel, chartObject.Worksheet._workbook.Theme, true);
        }
        #endregion
    }
}
