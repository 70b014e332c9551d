/*
 * Holds one series of an extended chart: box-whisker, waterfall, funnel, histogram, Pareto line,
 * treemap or sunburst, chosen by _layoutId. The series' values and categories live in a ChartData
 * object that GetOrCreateChartData creates on first need and registers in the owning
 * ChartObjectEx's list, and the series points to it by reference and, in XML, by its id. Source
 * setters store a formula or expression in a dimension of that data and bind it to the calc
 * engine. Readers such as point counts, tooltips and number formats go through ProcessedData,
 * which reprocesses the data for this series on every read. Layout-specific options sit in
 * SeriesLayoutProperties, which Initialize rebuilds for the current layout and ChangeTo calls
 * after a layout switch.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class SeriesEx : Series
    {
        /// <summary>
        /// Marks a field as not set; _ownerIdx, _formatIdx and _axisId all start at this value, and
        /// Export omits the matching attribute or element while a field still holds it.
        /// </summary>
        const int UNSET_AXIS_ID = -1;

        /// <summary>
        /// Chooses which branch every layout switch in this class takes, and is passed to
        /// GetValueDimensionType so the chart data reads the value dimension that belongs to this
        /// layout.
        /// </summary>
        SeriesLayout _layoutId;
        /// <summary>
        /// Export writes the hidden attribute only while this is true; Visible combines it with the
        /// base visibility.
        /// </summary>
        bool _hidden;
        /// <summary>
        /// Used by a Pareto line to find the series it belongs to: Initialize indexes the owner
        /// chart with it, and LoadFormulaBindings looks up the generic series with it.
        /// </summary>
        int _ownerIdx = UNSET_AXIS_ID;
        /// <summary>
        /// Key into the chart object's FormatOverrides; GetShapeProperties returns the entry found
        /// there in preference to this series' own shape properties.
        /// </summary>
        int _formatIdx = UNSET_AXIS_ID;
        /// <summary>
        /// Series name; null means the series has no name, and the name-changing methods call
        /// DeleteInternal on the old object before dropping it.
        /// </summary>
        Data.TextData _tx;
        /// <summary>
        /// Only copied by CopyFrom; Import skips the valueColors element, so after loading this
        /// stays null.
        /// </summary>
        ValueColors _valueColors;
        /// <summary>
        /// Custom-formatted points ordered by Index, so GetDataPoint can binary-search and insert
        /// in place. Import appends them in document order.
        /// </summary>
        DynamicArray<DataPointEx> _dataPoints = new DynamicArray<DataPointEx>(0);
        /// <summary>
        /// Can be null, a labels object read from the file, or DataLabelsEx.NoLabel after
        /// ClearDataLabels; Export skips it when null or marked deleted.
        /// </summary>
        DataLabelsEx _dataLabels;
        /// <summary>
        /// Null when the layout has no extra options; MutableLayout creates it on demand, while
        /// Layout returns it unchanged, null included.
        /// </summary>
        SeriesLayoutProperties _layoutPr;
        int _axisId = UNSET_AXIS_ID; // chartSpace/chartEx/series 内 axisId
        /// <summary>
        /// Also listed in the owning ChartObjectEx's _chartData list and possibly shared with other
        /// series; Delete frees it only when IsUsedByOther reports no other user.
        /// </summary>
        internal ChartData _chartData;

        /// <summary>
        /// Assigned only in Initialize for a box-whisker series, together with the quartile method
        /// it sets there.
        /// </summary>
        QuartileMethod _defaultQuartileMethod;

        /// <summary>
        /// Axis id this series plots against, exported as the axisId element; Initialize gives a
        /// Pareto line the secondary value axis and its owner the primary one, and ChangeTo resets
        /// it to -1.
        /// </summary>
        internal int AxisId
        {
            get { return _axisId; }
            set { _axisId = value; }
        }

        internal int OwnerIndex
        {
            get { return _ownerIdx; }
            set { _ownerIdx = value; }
        }

        public override bool CanChangeLabelShapeType => false;    // 互換性のため、falseを戻しておく

        /// <summary>
        /// Factory used by the base cloning code so the copy has this runtime type; Clone casts the
        /// base result back to SeriesEx and relies on it.
        /// </summary>
        private protected override Series CreateInstance()
        {
            return new SeriesEx();
        }

        internal override DataLabels GetPickUpDataLabels(Series target)
        {
            return null;  // EXCELの場合はピックアップを行わない
        }

        /// <summary>
        /// Order matters: base clone first, then a clone of the chart data owned by the new series
        /// and added to the target chart object's list, and last CopyFrom for the remaining fields.
        /// chartObject may be null, which skips registration, but any other type than ChartObjectEx
        /// fails the cast.
        /// </summary>
        internal override Series Clone(ChartObject chartObject)
        {
            ChartObjectEx c = (ChartObjectEx)chartObject;
            SeriesEx clone = (SeriesEx)base.Clone(chartObject);
            var data = _chartData;
            if (data != null)
            {
                // Passes false where Duplicate passes true; the new data is created for clone, not
                // for this series, so the two series stop sharing data.
                var dataClone = data.Clone(clone, false);
                if (dataClone != null)
                {
                    clone._chartData = dataClone;
                    if (c != null)
                        c._chartData.Add(dataClone);
                }
            }
            // CopyFrom does not touch _chartData, so the data attached just above survives this
            // call.
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// Builds a fresh series instead of using base.Clone, copies the fields first and then
        /// gives chart data only to data series; a duplicated Pareto line ends up with no ChartData
        /// here.
        /// </summary>
        internal override Series Duplicate(ChartObject chartObject)
        {
            ChartObjectEx c = (ChartObjectEx)chartObject;
            var series = new SeriesEx();
            series.CopyFrom(this);
            var data = _chartData;
            // IsDataSeries is read on the new series after CopyFrom, so it reflects the copied
            // layout id.
            if (data != null && series.IsDataSeries)
            {
                var dataClone = data.Clone(series, true);
                if (dataClone != null)
                {
                    series._chartData = dataClone;
                    if (c != null)
                        c._chartData.Add(dataClone);
                }
            }
            return series;
        }

        /// <summary>
        /// Pushes this series' chart data and name into the matching objects of target after the
        /// base copy; target is expected to be a SeriesEx whose _chartData and _tx exist wherever
        /// this series has them.
        /// </summary>
        internal override void DumpData(Series target)
        {
            base.DumpData(target);

            var targetEx = target as SeriesEx;
            if (_chartData != null)
            {
                _chartData.DumpData(targetEx._chartData);
            }
            if (_tx != null)
            {
                _tx.DumpData(targetEx._tx);
            }
        }

        /// <summary>
        /// Show flags are applied first and hide flags second, so a flag present in both ends up
        /// hidden. Example: show Outliers|MeanLine and hide MeanLine leaves outliers shown and the
        /// mean line hidden. A null exclusiveQuartileMethod leaves the quartile method as it is.
        /// </summary>
        internal void SetBoxWhiskerOptions(SeriesElementVisibilities showVisibility,
            SeriesElementVisibilities hideVisibility,
            bool? exclusiveQuartileMethod)
        {
            SetBoxWhiskerOptions(showVisibility, true, exclusiveQuartileMethod);
            SetBoxWhiskerOptions(hideVisibility, false, exclusiveQuartileMethod);
        }

        void SetBoxWhiskerOptions(SeriesElementVisibilities visibility,
            bool visible, bool? exclusiveQuartileMethod)
        {
            // Reads _layoutPr directly rather than MutableLayout, so a series without layout
            // properties ignores the call instead of creating them.
            var pr = _layoutPr;
            if (pr == null)
                return;

            if (exclusiveQuartileMethod.HasValue)
                pr.QuartileMethod = exclusiveQuartileMethod.Value ? QuartileMethod.Exclusive : QuartileMethod.Inclusive;
            // Each of the four element flags is tested and set on its own; any other bits in
            // visibility have no effect.
            if ((visibility & SeriesElementVisibilities.NonOutliers) != 0)
                pr.Set(SeriesElementVisibilities.NonOutliers, visible);
            if ((visibility & SeriesElementVisibilities.Outliers) != 0)
                pr.Set(SeriesElementVisibilities.Outliers, visible);
            if ((visibility & SeriesElementVisibilities.MeanMarker) != 0)
                pr.Set(SeriesElementVisibilities.MeanMarker, visible);
            if ((visibility & SeriesElementVisibilities.MeanLine) != 0)
                pr.Set(SeriesElementVisibilities.MeanLine, visible);
        }

        /// <summary>
        /// Returns the name, value and category references in that order, each
        /// WorksheetReference.Empty when the part is missing; direction is left unchanged.
        /// </summary>
        internal override (WorksheetReference, WorksheetReference, WorksheetReference) GetDataRange(ref Direction direction)
        {
            var chartData = this._chartData;
            if (chartData != null)
            {
                var seriesName = _tx != null ? _tx.Reference : WorksheetReference.Empty;
                // The value dimension differs by layout, so this asks the chart data which
                // dimension type holds the values for the current layout id.
                var valueType = chartData.GetValueDimensionType(_layoutId);
                var values = chartData.GetDimension(valueType);
                var catgories = chartData.GetDimension(StringDimensionType.Category);
                return (seriesName, values == null ? WorksheetReference.Empty : values.Reference, catgories == null ? WorksheetReference.Empty : catgories.Reference);
            }
            return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
        }

        #region parent label layout

        /// <summary>
        /// Goes through MutableLayout, so the layout properties are created when the series had
        /// none.
        /// </summary>
        internal void SetParentLabelLayout(ParentLabelLayout parentLabelLayout)
        {
            this.MutableLayout._parentLabelLayout = parentLabelLayout;
        }

        #endregion

        /// <summary>
        /// Only a Pareto line is not a data series; it has no values of its own, as SetSourceData
        /// returns before adding any for it.
        /// </summary>
        internal override bool IsDataSeries => _layoutId != SeriesLayout.ParetoLine;

        /// <summary>
        /// For a data series: the name is removed from the calc engine, the labels are deleted, the
        /// chart data is deleted and dropped unless another series uses it, and then the base
        /// delete runs. A Pareto line series skips all of these steps.
        /// </summary>
        internal override void Delete(Chart owner = null)
        {
            if (IsDataSeries)
            {
                _tx?.DeleteInternal(false);
                _dataLabels?.Delete();
                if (_chartData != null && !_chartData.IsUsedByOther(this))
                {
                    _chartData.Delete();
                    _chartData = null;
                }

                base.Delete(owner);
            }
        }

        /// <summary>
        /// Detaches the name first, then the chart data formulas, then whatever the base class
        /// holds.
        /// </summary>
        internal override void DetachFromCalcEngine()
        {
            _tx?.DetachFromCalcEngine();
            _chartData?.DetachFormula();
            base.DetachFromCalcEngine();
        }

        /// <summary>
        /// False when there is no chart data; otherwise the result of ResetCache.
        /// </summary>
        internal override bool ResetDataPointCache()
        {
            return _chartData != null && _chartData.ResetCache();
        }

        internal override bool RequireNonEmptySeriesName => true;

        /// <summary>
        /// Use this when writing options, since it creates the object on first access; read through
        /// Layout when null should mean no options.
        /// </summary>
        internal SeriesLayoutProperties MutableLayout
        {
            get { return _layoutPr ?? (_layoutPr = new SeriesLayoutProperties()); }
        }

        internal SeriesLayoutProperties Layout
        {
            get => _layoutPr;
        }

        internal SeriesLayout SeriesLayout
        {
            get => _layoutId;
            set => _layoutId = value;
        }

        /// <summary>
        /// True for box-whisker, waterfall and funnel layouts and false for every other layout.
        /// </summary>
        internal bool VaryColorsBySeries
        {
            get
            {
                switch (this.SeriesLayout)
                {
                    case SeriesLayout.BoxWhisker:
                    case SeriesLayout.Waterfall:
                    case SeriesLayout.Funnel:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The setter only replaces the reference; it does not register the data with a chart
        /// object or release the previous one.
        /// </summary>
        ChartData Data
        {
            get => _chartData;
            set
            {
                if (_chartData != value)
                {
                    _chartData = value;
                }
            }
        }

        /// <summary>
        /// Calls ProcessData with this series on every read before returning the same object, so it
        /// requires _chartData to be set.
        /// </summary>
        internal ChartData ProcessedData
        {
            get
            {
                var data = Data;
                data.ProcessData(this);
                return data;
            }
        }

        /// <summary>
        /// The setter casts, so only a DataLabelsEx or null can be stored; any other DataLabels
        /// type throws InvalidCastException.
        /// </summary>
        public override DataLabels DataLabels
        {
            get => (DataLabels)_dataLabels;
            set => _dataLabels = (DataLabelsEx)value;
        }

        /// <summary>
        /// Stores the shared NoLabel object rather than null, so the DataLabels getter still
        /// returns an instance afterwards.
        /// </summary>
        internal override void ClearDataLabels()
        {
            _dataLabels = DataLabelsEx.NoLabel;
        }

        /// <summary>
        /// Creates the labels and stores them in the field in one expression, returning the stored
        /// instance.
        /// </summary>
        private protected override DataLabels CreateDataLabels()
        {
            return _dataLabels = new DataLabelsEx();
        }

        /// <summary>
        /// Does nothing for this series type; all parameters are ignored.
        /// </summary>
        internal override void ClearInitFormat(Theme theme, ChartObject chartObject, bool clearNoPen, ChartType chartType = ChartType.Unspecified)
        {
        }

        /// <summary>
        /// From another SeriesEx, the whole series is taken over: its data is cloned for this
        /// series and added to the chart object, then all other fields are copied. From any other
        /// series type, only the category and value sources are taken over, each through its
        /// formula.
        /// </summary>
        internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
        {
            var se = series as SeriesEx;
            if (se != null)
            {
                // The clone takes this series as its owner, so pick-up relies on
                // se._chartData being non-null.
                _chartData = se._chartData.Clone(this, false);
                if (_chartData != null && chartObj is ChartObjectEx c)
                    c._chartData.Add(_chartData);
                CopyFrom(se);
            }
            else
            {
                // The sources are cloned before being passed on; the overloads they reach read
                // only the formula text from them.
                var categorySource = series.GetCategoryAxisSource(null, false, false);
                if (categorySource != null)
                {
                    this.SetCategorySourceData(chartObj, worksheet, (IAxisDataSource)categorySource.Clone());
                }
                var valueSource = series.GetValueSource();
                if (valueSource != null)
                {
                    this.SetSourceData(chartObj, worksheet, (INumberDataSource)valueSource.Clone());
                }
            }
        }

        /// <summary>
        /// Copies every field except _chartData, which Clone, Duplicate and PickUpFrom set
        /// themselves. Object fields are cloned through their own Clone methods, and null source
        /// objects stay null.
        /// </summary>
        void CopyFrom(SeriesEx source)
        {
            _layoutPr = source._layoutPr?.Clone();
            _layoutId = source._layoutId;
            _hidden = source._hidden;
            _ownerIdx = source._ownerIdx;
            _formatIdx = source._formatIdx;
            _axisId = source._axisId;
            _tx = (Data.TextData)source._tx?.Clone(true);
            seriesShapeProperties = source.seriesShapeProperties?.Clone(false);
            _valueColors = source._valueColors?.Clone();
            _dataLabels = (DataLabelsEx)source._dataLabels?.Clone(true, true);
            _dataPoints = source._dataPoints.Clone();
        }

        /// <summary>
        /// Null when the series has no name object; otherwise the text held by the name.
        /// </summary>
        internal override string Name
        {
            get => _tx?.Text;
        }

        /// <summary>
        /// A null or empty name removes the name object entirely instead of storing empty text, so
        /// Name returns null afterwards.
        /// </summary>
        internal override void SetSeriesName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                _tx?.DeleteInternal(false);
                _tx = null;
                return;
            }
            if (_tx == null)
                _tx = new Data.TextData();
            _tx.Text = name;
        }

        internal override void RemoveName()
        {
            _tx?.DeleteInternal(false);
            _tx = null;
        }

        /// <summary>
        /// A null expression removes the name. Otherwise a new name object is first registered as
        /// an external variable in the workbook names, because SetRefersTo then assigns the
        /// expression to that registered variable, and the name is attached to the calc engine
        /// last.
        /// </summary>
        internal override void SetSeriesNameFormula(ChartObject chartObj, Expression seriesNameExpr)
        {
            if (seriesNameExpr == null)
            {
                _tx?.DeleteInternal(false);
                _tx = null;
                return;
            }

            Workbook workbook = chartObj.Worksheet.Workbook;
            if (_tx == null)
            {
                _tx = new Data.TextData();
                workbook._names.AddExternalVariable(null, _tx, null, null);
            }
            workbook._names.SetRefersTo(_tx, seriesNameExpr);
            _tx.AttachToCalcEngine();
        }

        /// <summary>
        /// Null when the series has no name; otherwise the name's formula as a reference in A1 or
        /// R1C1 style according to isA1.
        /// </summary>
        internal override string GetSeriesNameFormula(bool isA1)
        {
            return _tx == null ? null : ChartHelper.GetFormulaAsReference(_tx, isA1);
        }

        /// <summary>
        /// Replaces the name object, deleting the old one, with one built from the text of the
        /// given cell range, then binds it against the chart's workbook.
        /// </summary>
        internal override void SetNameDataSource(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2)
        {
            _tx?.DeleteInternal(false);

            _tx = new Data.TextData(ChartHelper.UnparseSourceReference(chartObj, worksheet, row, column, row2, column2));
            _tx.LoadFormulaBindings(chartObj.Worksheet._workbook, chartObj, true);
        }

        /// <summary>
        /// Histogram series report no support for source-linked number formats; every other layout
        /// does.
        /// </summary>
        internal override bool SupportNumberFormatSourceLinked => this.SeriesLayout != SeriesLayout.Histogram;

        /// <summary>
        /// Box-whisker counts 4 points per category plus one per categorized value, with at least
        /// one so an empty category keeps an outlier slot. Example: two categories with 5 and 0
        /// values give (4+5)+(4+1)=14. Sunburst counts category segments; other layouts use the
        /// base count.
        /// </summary>
        internal override int GetDataPointCount()
        {
            int num;
            switch (this.SeriesLayout)
            {
                case SeriesLayout.BoxWhisker:
                    var chartData = this.ProcessedData;
                    int count = 0;
                    for (int i = 0, n = chartData.CategoryCount; i < n; i++)
                    {
                        count += 4;
                        count += Math.Max(chartData.GetCategorizedValues(i).Length, 1); // show outlier placeholder
                    }
                    return count;
                case SeriesLayout.Sunburst:
                    return this.ProcessedData.GetCategorySegmentCount(); // 内側の円が外側の円弧の数だけ、DataPointがあるとみなす
                default:
                    return base.GetDataPointCount();
            }
        }

        /// <summary>
        /// Binary search over the sorted custom points; a negative result is the complement of the
        /// insertion position, so inserting at ~bi keeps the order. Example: points with indices 1
        /// and 4, request 3 with create: the search yields ~1, and the new point goes between them.
        /// Without create a missing point gives null.
        /// </summary>
        internal override DataPoint GetDataPoint(int index, bool create = false, Chart chart = null)
        {
            var bi = _dataPoints.BinarySearch(index);
            if (bi < 0)
            {
                if (create)
                {
                    var pt = new DataPointEx();
                    pt.Index = index;
                    _dataPoints.Insert(~bi, pt);
                    return pt;
                }
                else
                {
                    return null;
                }
            }
            return _dataPoints._innerArray[bi];
        }

        /// <summary>
        /// Counts only points with custom settings, not the points the series draws.
        /// </summary>
        internal override int GetCustomDataPointCount() => _dataPoints._size;

        /// <summary>
        /// index is a position in the sorted custom list, not a data point index.
        /// </summary>
        internal override DataPoint GetCustomDataPoint(int index) => _dataPoints._innerArray[index];

        /// <summary>
        /// Treemap and sunburst indexes are used as they are; other layouts ask the processed data
        /// to map a processed point back to its source position.
        /// </summary>
        internal override int GetSourceDataPointIndex(int index)
        {
            var layout = this.SeriesLayout;
            if (layout == SeriesLayout.TreeMap || layout == SeriesLayout.Sunburst)
            {
                return index;
            }
            var data = this.ProcessedData;
            return data.GetSourceDataPointIndex(index);
        }

        /// <summary>
        /// Category text from the processed data comes first. Without it, treemap and sunburst use
        /// the localized branch text with a 1-based number, and other layouts use the bare 1-based
        /// number; example: index 2 with no category gives "3".
        /// </summary>
        internal string GetCategoryPlainText(int index)
        {
            int srcIdx = this.GetSourceDataPointIndex(index);
            if (ProcessedData.TryGetCategoryValue(srcIdx, out var cat))
                return cat;
            var layout = this.SeriesLayout;
            if (layout == SeriesLayout.TreeMap || layout == SeriesLayout.Sunburst)
            {
                return string.Format(Localizer.Chart.GetLocalizedText("ChartEx.Legend.ShowValueAsBranch", null), index + 1);
            }
            return (index + 1).ToString();
        }

        /// <summary>
        /// Reads the value at index as a double from the given data and lets the series labels
        /// format it, so it requires _dataLabels to be set.
        /// </summary>
        private FormatResult GetValueText(Workbook workbook, ChartData chartData, int index)
        {
            DataLabelsEx dataLabels = this._dataLabels;
            double value = chartData.GetDoubleValue(index);
            return dataLabels.GetValueText(workbook, value);
        }

        /// <summary>
        /// The series counts as visible only when it is not hidden and the base reports it visible;
        /// the non-short-circuit &amp; evaluates both sides.
        /// </summary>
        internal override bool Visible
        {
            get => !_hidden & base.Visible;
        }

        /// <summary>
        /// Assigning the current value does nothing. Unhiding a series that has data asks its chart
        /// object to reinitialize the axes for this series; hiding does not.
        /// </summary>
        internal bool Hidden
        {
            get => _hidden;
            set
            {
                if (value != _hidden)
                {
                    _hidden = value;
                    if (!_hidden && this._chartData != null)
                    {
                        var chartObj = this._chartData.ChartObject;
                        chartObj?.ReinitAxis(this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the formula of the value dimension for the current layout; asOneParam is ignored
        /// and Data must be set.
        /// </summary>
        internal override string GetYValuesFormula(bool isA1, bool asOneParam = false)
        {
            var chartData = this.Data;
            var dim = chartData.GetDimension(chartData.GetValueDimensionType(this.SeriesLayout));
            return ChartHelper.GetFormulaAsReference(dim, isA1);
        }

        /// <summary>
        /// The chart data itself serves as the value source; createIfNeed is ignored, and the
        /// result is null while no data is attached.
        /// </summary>
        internal override INumberDataSource GetValueSource(bool createIfNeed = false)
        {
            return this.Data;
        }

        /// <summary>
        /// Treats the chart data as an axis data source and asks it for its formula, passing isA1
        /// through; asOneParam is ignored.
        /// </summary>
        internal override string GetXValuesFormula(bool isA1, bool asOneParam = false)
        {
            return (this.Data as IAxisDataSource).GetFormula(isA1, true);
        }

        /// <summary>
        /// Returns the raw chart data unless processData is set, in which case the data is
        /// reprocessed first; chart, createIfNeed and includeFilter are not used.
        /// </summary>
        internal override IAxisDataSource GetCategoryAxisSource(Chart chart, bool createIfNeed = false, bool processData = false, bool includeFilter = true)
        {
            if (!processData)
            {
                return this.Data;
            }
            else
            {
                return this.ProcessedData;
            }
        }

        internal override INumericValues GetNumberValues()
        {
            return this.ProcessedData;
        }

        /// <summary>
        /// Number formats come from the processed data's value dimension for the current layout;
        /// context is not used.
        /// </summary>
        internal override INumberFormats GetNumberFormats(ChartPaintingContext context)
        {
            var chartData = this.ProcessedData;
            var dim = chartData.GetDimension(chartData.GetValueDimensionType(this.SeriesLayout));
            return dim;
        }

        /// <summary>
        /// An override registered in the chart object's FormatOverrides under _formatIdx takes
        /// priority; otherwise the series' own shape properties are returned.
        /// </summary>
        internal override ShapeProperties GetShapeProperties(ChartObject chartObject)
        {
            var co = (ChartObjectEx)chartObject;
            var spPr = co.FormatOverrides.Get(this._formatIdx);
            if (spPr != null)
            {
                return spPr;
            }
            return this.ShapeProperties;
        }

        /// <summary>
        /// Reads all attributes of the ser element first, then its children until its end tag;
        /// unknown attributes are skipped and unknown child elements go to ImportNode. The dataId
        /// child is resolved through the chart object's GetChartData, so that data must be known to
        /// the chart object when series are read.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            Debug.Assert(reader.LocalName == "ser");

            // Captured before moving to the attributes, because once the reader is positioned on
            // an attribute IsEmptyElement reports false.
            bool emptyElement = reader.IsEmptyElement;
            // 属性
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "layoutId":
                            _layoutId = reader.Value.ParseSeriesLayout();
                            break;
                        case "hidden":
                            _hidden = reader.ReadAttributeAsBoolean();
                            break;
                        case "ownerIdx":
                            // Parsed with the invariant culture; text that is not an integer makes
                            // int.Parse throw FormatException.
                            _ownerIdx = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "formatIdx":
                            _formatIdx = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        default:
                            // 不明な属性
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            // 子要素
            if (!emptyElement)
            {
                // The loop returns at the first end tag it meets, which relies on each child
                // Import consuming its own element up to its end tag.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "tx":
                                    _tx = new Data.TextData();
                                    _tx.Import(reader, packagePart, context);
                                    break;
                                case "spPr":
                                    seriesShapeProperties = new ShapeProperties();
                                    seriesShapeProperties.Import(reader, packagePart, context, null);
                                    break;
                                case "valueColors":
                                    // いずれインポートする可能性はあるが、飾りが増えるだけなので読み飛ばす
                                    reader.IgnoreReadingElement();
                                    break;
                                case "valueColorPositions":
                                    reader.IgnoreReadingElement();
                                    break;
                                case "dataPt":
                                    {
                                        var pt = new DataPointEx();
                                        pt.Import(reader, packagePart, context);
                                        // Appended in document order without sorting;
                                        // GetDataPoint's binary search needs the file to list
                                        // points by ascending index.
                                        _dataPoints.Add(pt);
                                    }
                                    break;
                                case "dataLabels":
                                    // <dLbls> はチャートに存在するが、系列にも定義可能
                                    _dataLabels = new DataLabelsEx();
                                    _dataLabels.Import(reader, packagePart, context);
                                    break;
                                case "dataId":
                                    {
                                        // The val attribute is parsed as an unsigned id and
                                        // matched against the chart object's data; a missing
                                        // attribute makes uint.Parse throw ArgumentNullException.
                                        uint dataId = uint.Parse(reader.GetAttribute("val"), SpreadsheetHelper.InvariantCultureInfo);
                                        this.Data = ((ChartObjectEx)chartObject).GetChartData(dataId);
                                    }
                                    break;
                                case "layoutPr":
                                    {
                                        _layoutPr = new SeriesLayoutProperties();
                                        _layoutPr.Import(reader, packagePart, context);
                                    }
                                    break;
                                case "axisId":
                                    _axisId = reader.GetValAttributeAsInt();
                                    break;
                                default:
                                    // 未知の要素名
                                    ImportNode(reader, packagePart, context);
                                    break;
                            }
                            break;
                        case System.Xml.XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the ser element (or the given prefix and name) with layoutId always present and
        /// the optional attributes only when set, then hands the children to ExportNode.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId,
            string prefix = "c", string name = "ser")
        {
            writer.WriteStartElement(prefix, name, null);

            writer.WriteAttributeString("layoutId", _layoutId.GetSeriesLayoutId());
            // Written only when true, so the attribute value is always "1".
            if (_hidden)
                writer.WriteAttributeString("hidden", _hidden ? "1" : "0");
            if (_ownerIdx != UNSET_AXIS_ID)
                writer.WriteAttributeString("ownerIdx", _ownerIdx.ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (_formatIdx != UNSET_AXIS_ID)
                writer.WriteAttributeString("formatIdx", _formatIdx.ToString(SpreadsheetHelper.InvariantCultureInfo));
            // A new GUID is generated on every export, so two exports of the same series carry
            // different uniqueId values.
            var guid = System.Guid.NewGuid();    // 内容が不明のため、適当なIDを設定しておく
            writer.WriteAttributeString("uniqueId", OpenXmlHelper.ToString(guid, true));

            this.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Children are written in a fixed order: name, shape properties, custom points, labels,
        /// dataId, layout properties, axisId. Import accepts them in any order.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId,
            string prefix = "c")
        {
            if (_tx != null)
            {
                _tx.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            }
            if (seriesShapeProperties != null)
            {
                seriesShapeProperties.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            }
            int count = _dataPoints.Length;
            for (int i = 0; i < count; i++)
            {
                var dataPoint = _dataPoints._innerArray[i];
                dataPoint.Export(writer, packagePart, context, parent, null, null,
                                                                    ref rImageId, prefix);
            }
            if (_dataLabels != null && !_dataLabels.Deleted)
            {
                _dataLabels.Export(writer, packagePart, context, parent, chart, ref rImageId,
                    prefix, "dataLabels");
            }
            // The dataId written here is the chart data's _id, which GetOrCreateChartData set from
            // the list position when the data was created; Import resolves the same id back.
            if (this.Data != null && this.Data.CanExport)
            {
                var data = this.Data;
                writer.WriteStartElement(prefix, "dataId", null);
                writer.WriteAttributeString("val", data._id.ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }

            if (_layoutPr != null)
            {
                _layoutPr.Export(writer, packagePart, context, parent, prefix);
            }

            if (_axisId != UNSET_AXIS_ID)
            {
                writer.WriteStartElement(prefix, "axisId", null);
                writer.WriteAttributeString("val", _axisId.ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Binds the name first and then the chart data against the chart's worksheet. A Pareto
        /// line without data gets a ParetoChartData built from its owner, found by OwnerIndex in
        /// the first chart of the plot area.
        /// </summary>
        internal override void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
        {
            _tx?.LoadFormulaBindings(workbook, chartObj, true);

            if (_chartData != null)
            {
                _chartData.LoadFormulaBindings(chartObj.Worksheet, chartObj);
            }
            else
            {
                if (this.SeriesLayout == SeriesLayout.ParetoLine)
                {
                    var chartEx = ((ChartObjectEx)chartObj).PlotArea.GetChart(0);
                    var owner = chartEx.GetGenericSeries(this.OwnerIndex);
                    _chartData = new ParetoChartData(owner);
                }
            }
        }

        /// <summary>
        /// Treemap labels default to opaque white, 0xFFFFFFFF; every other layout uses the base
        /// default.
        /// </summary>
        internal override Color GetDefaultDataLabelColor()
        {
            switch (this.SeriesLayout)
            {
                case SeriesLayout.TreeMap:
                    return Color.FromArgb(0xFFFFFFFF);
                default:
                    return base.GetDefaultDataLabelColor();
            }
        }

        /// <summary>
        /// Creates the data on first need with an id equal to the current length of the chart
        /// object's data list, then appends it. Example: with three entries already listed, the new
        /// data gets id 3 and becomes the fourth entry.
        /// </summary>
        ChartData GetOrCreateChartData(ChartObject chartObj)
        {
            var chartData = this._chartData;
            if (chartData == null)
            {
                var chartObjEx = (ChartObjectEx)chartObj;
                uint id = (uint)chartObjEx._chartData._size;
                chartData = new Data.ChartData(chartObjEx, id);
                chartObjEx._chartData.Add(chartData);
                this._chartData = chartData;
            }
            return chartData;
        }

        /// <summary>
        /// Turns the cell range into A1 reference text through the formula engine and continues on
        /// the formula path; chart and catAxis are not used.
        /// </summary>
        internal override void SetCategorySourceData(ChartObject chartObj, Chart chart, ICategoryAxis catAxis,
            Worksheet worksheet, int row, int column, int row2, int column2)
        {
            string formula = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new RangeReference(row, column, row2, column2), worksheet);
            SetCategorySourceData(chartObj, worksheet, formula, null);
        }

        /// <summary>
        /// The existing category dimension is always removed first, so a call with neither formula
        /// nor expression leaves the series without categories. A formula is stored as refersTo and
        /// bound by the chart data; an expression is set under a generated external variable name
        /// with the chart data as owner. Both paths end with direction detection.
        /// </summary>
        private void SetCategorySourceData(ChartObject chartObj, Worksheet worksheet, string formula, Expression expression)
        {
            var chartData = GetOrCreateChartData(chartObj);
            chartData.Remove(StringDimensionType.Category);

            if ((expression != null) || !string.IsNullOrEmpty(formula))
            {
                var dim = new StringDimension(StringDimensionType.Category);
                chartData.Add(dim);

                if (expression == null)
                {
                    dim._refersTo = formula;
                    chartData.LoadFormulaBindings(chartObj.Worksheet, dim);
                }
                else
                {
                    Workbook workbook = chartObj.Worksheet._workbook;
                    dim.SetData(workbook, expression, workbook._names.GenerateExternalVariableName(dim));
                    dim.SetOwner(chartData);
                }
                dim.DetectFormulaDirection();
            }
        }

        /// <summary>
        /// A null source clears the categories; otherwise the source's A1 formula is copied. The
        /// method always returns null.
        /// </summary>
        internal override IAxisDataSource SetCategorySourceData(ChartObject chartObject, Worksheet worksheet, IAxisDataSource axisDataSource)
        {
            if (axisDataSource == null)
            {
                this.SetCategorySourceData(chartObject, worksheet, null, null);
            }
            else
            {
                string formula = axisDataSource.GetFormula(true, false);
                SetCategorySourceData(chartObject, worksheet, formula, null);
            }
            return null;
        }

        /// <summary>
        /// The source is copied only through its formula; when the formula is null or empty,
        /// nothing changes.
        /// </summary>
        private void SetSourceData(ChartObject chartObject, Worksheet worksheet, INumberDataSource source)
        {
            string formula = source.GetFormula(true);
            if (!string.IsNullOrEmpty(formula))
            {
                this.SetSourceData(chartObject, worksheet, formula, null);
            }
        }

        internal override void SetSourceData(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2)
        {
            string formula = ChartHelper.UnparseSourceReference(chartObj, worksheet, row, column, row2, column2);
            SetSourceData(chartObj, worksheet, formula, null);
        }

        internal override void SetSourceData(ChartObject chartObj, Worksheet worksheet, Reference[] references)
        {
            string formula = ChartHelper.UnparseSourceReference(chartObj, worksheet, references);
            SetSourceData(chartObj, worksheet, formula, null);
        }

        /// <summary>
        /// Creates the chart data even for a Pareto line, which then returns without any values.
        /// Treemap and sunburst store values in a Size dimension, other layouts in a Value
        /// dimension, and any existing dimension of that type is replaced. A null formula switches
        /// to the expression path.
        /// </summary>
        private void SetSourceData(ChartObject chartObj, Worksheet worksheet, string formula, Expression expression)
        {
            var chartData = GetOrCreateChartData(chartObj);

            var dimType = NumericDimensionType.Value;
            switch (_layoutId)
            {
                case SeriesLayout.ParetoLine: return;     // パレート線の場合、値を持たない
                case SeriesLayout.TreeMap:
                case SeriesLayout.Sunburst:
                    dimType = NumericDimensionType.Size;
                    break;
            }

            var values = new NumericDimension(dimType);
            chartData.Remove(dimType);
            chartData.Add(values);

            if (formula != null)
            {
                values._refersTo = formula;
                chartData.LoadFormulaBindings(worksheet, values);
            }
            else
            {
                Workbook workbook = worksheet._workbook;
                values.SetData(workbook, expression, workbook._names.GenerateExternalVariableName(values));
                values.SetOwner(chartData);
            }
            values.DetectFormulaDirection();
        }

        /// <summary>
        /// Moves the category dimension out of the chart data into a standalone axis source when
        /// its expression resolves to exactly one reference. A range spanning several rows and
        /// columns becomes multi-level string data, a one-row or one-column range containing text
        /// becomes string data, and any other range becomes a number reference. Example: A1:B5 is
        /// multi-level, A1:A5 with text is string, A1:A5 of numbers is numeric.
        /// </summary>
        internal override IAxisDataSource PickUpXSource(ChartObject chartObject)
        {
            var chartData = this._chartData;
            if (chartData != null)
            {
                var dim = chartData.GetDimension(StringDimensionType.Category) as StringDimension;
                if (dim != null)
                {
                    Workbook workbook = (Workbook)dim._workbook;
                    var expr = dim.Expression;
                    if (UIHelper.TryGetReferences(workbook.ActiveSheet, 0, 0, expr, out var refs) && refs.Length == 1)
                    {
                        chartData.Remove(StringDimensionType.Category);
                        var wsRef = refs[0];
                        var reference = wsRef.Range;
                        // Both extents must exceed one cell: A1:A5 or A1:E1 is not
                        // two-dimensional, A1:B2 is.
                        bool isTable2D = (reference.Row != reference.Row2) && (reference.Column != reference.Column2);
                        if (isTable2D || wsRef.WorksheetInternal.ContainsText(reference.Row, reference.Column, reference.Row2, reference.Column2, false))
                        {
                            if (isTable2D) // Multi-Level
                            {
                                var data = new MultipleStringData();
                                if (workbook._names.AddExternalVariable(workbook.ActiveSheet, 0, 0, null, data,
                                    null, workbook._formulaEngine._isA1Reference, expr, false))
                                {
                                    var axisDataSource = new AxisDataSource(data);
                                    data.SetOwner(chartObject, axisDataSource);
                                    return axisDataSource;
                                }
                            }
                            else
                            {
                                var stringRef = new StringDataSource();
                                if (workbook._names.AddExternalVariable(workbook.ActiveSheet, 0, 0, null, stringRef,
                                    null, workbook._formulaEngine._isA1Reference, expr, false))
                                {
                                    stringRef.SetOwner(chartObject);
                                    return new AxisDataSource(stringRef);
                                }
                            }
                        }
                        else
                        {
                            var numberRef = new NumberReference();
                            workbook._names.AddExternalVariable(workbook.ActiveSheet, 0, 0, null, numberRef,
                                null, workbook._formulaEngine._isA1Reference, expr, false);
                            numberRef.SetOwner(chartObject, null);
                            return new AxisDataSource(numberRef);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the value dimension out of the chart data into a number reference owned by the
        /// chart object. When the expression is a defined name, the name's own expression is used,
        /// and the name is deleted if it is not visible.
        /// </summary>
        internal override INumberDataSource PickUpYSource(ChartObject chartObject)
        {
            var chartData = this._chartData;
            if (chartData != null)
            {
                var dimType = chartData.GetValueDimensionType(_layoutId);
                var dim = chartData.GetDimension(dimType);
                if (dim != null)
                {
                    Workbook workbook = (Workbook)dim._workbook;
                    var expr = dim.Expression;
                    // 名前定義で設定されている場合、名前定義の方を削除して属性を保つ
                    if (expr._exprType == ExpressionTypes.DefinedName)
                    {
                        IDefinedName definedName = ((DefinedNameExpression)expr).GetDefinedName();
                        if (definedName != null)
                        {
                            expr = definedName.Expression;
                            var dn = definedName as DefinedName;
                            if (dn != null && !dn.Visible)
                                dn.DeleteInternal(false);
                        }
                    }
                    var number = new NumberReference();
                    workbook._names.AddExternalVariable(workbook.ActiveSheet, 0, 0, null, number,
                        null, workbook._formulaEngine._isA1Reference, expr, false);
                    number.SetOwner(chartObject, null);
                    // The dimension is removed only after the new reference has been registered
                    // from its expression.
                    chartData.Remove(dimType);
                    return new NumberDataSource(number);
                }
            }

            return null;
        }

        /// <summary>
        /// Makes sure chart data exists, wires a Pareto line to the secondary value axis and its
        /// owner to the primary one, then rebuilds _layoutPr for the layout. Any earlier layout
        /// options are overwritten, including on the call from ChangeTo.
        /// </summary>
        internal override void Initialize(ChartObject chartObject, Chart ownerChart, ChartType? chartType, int? seriesIndex = default)
        {
            GetOrCreateChartData(chartObject);
            if (_layoutId == SeriesLayout.ParetoLine)
            {
                var plotArea = chartObject.PlotArea;
                plotArea.GetAxes(out _, out var primaryValueAxis, out _, out var secondaryValueAxis, out _);
                _axisId = secondaryValueAxis.Id;

                // The owner is looked up in ownerChart by _ownerIdx, so that index must be set
                // before a Pareto line is initialized.
                var chart = (SeriesEx)ownerChart[_ownerIdx];
                chart._axisId = primaryValueAxis.Id;
            }

            switch (_layoutId)
            {
                case SeriesLayout.ParetoLine:
                    break;
                case SeriesLayout.BoxWhisker:
                    _layoutPr = new SeriesLayoutProperties()
                    {
                        QuartileMethod = _defaultQuartileMethod = QuartileMethod.Exclusive // Excelのデフォルト値
                    };
                    break;
                case SeriesLayout.Histogram:
                    _layoutPr = new SeriesLayoutProperties();
                    // Aggregation is used only when the chart has a Pareto line and the data has
                    // categories; otherwise the histogram bins with intervals closed on the right.
                    bool paretoChart = ((ChartEx)ownerChart).HasParetoLine() && this.Data?.GetDimension(StringDimensionType.Category) != null;
                    if (paretoChart)
                        _layoutPr.HasAggregation = true;   // ParetoLineを持つ場合のみ集計ヒストグラム
                    else
                        _layoutPr._binning = new Binning() { _intervalClosed = Position.Right };
                    break;
                case SeriesLayout.Waterfall:
                    _layoutPr = new SeriesLayoutProperties() { _subtotals = new() };
                    break;
                default:
                    _layoutPr = null;
                    break;
            }
        }

        /// <summary>
        /// Keeps SubTotals sorted and adds or removes the index; if the point already has the
        /// requested state, nothing happens and the cache is kept. Example: totals [2,5] and
        /// SetTotal(4, true): the search yields ~2 and the list becomes [2,4,5]. Requires layout
        /// properties with a subtotal list, as Initialize creates for waterfall.
        /// </summary>
        internal void SetTotal(int dataPointIndex, bool value)
        {
            var totals = this._layoutPr.SubTotals;
            var index = totals.BinarySearch(dataPointIndex);
            bool exist = index >= 0;
            if (exist == value)
                return;

            if (exist)
                totals.RemoveAt(index);
            else
                totals.Insert(~index, dataPointIndex);

            this._chartData.ResetCache();
        }

        private protected override void ApplyChartStyle(ShapeProperties dataPointDefaultSpPr)
        {
            // does nothing.
        }

        private protected override void InitDataLabels(DataLabels dataLabels, ChartObject chartObject, bool isCallout, bool keepCustomSettings = false)
        {
            // does nothing.
        }

        /// <summary>
        /// Resolves the shape under the hit; null when the hit shape is not a box-whisker point.
        /// </summary>
        BoxWhiskerDataPointShape GetBoxWhiskerHitTestShape(ChartHitTestResult chartHitTestResult)
        {
            var chartObjHit = chartHitTestResult.ChartObjectHit;
            var shape = chartObjHit.FindChartShape(chartHitTestResult);
            return shape as BoxWhiskerDataPointShape;
        }

        SunBurstDataPointShape GetSunburstHitTestShape(ChartHitTestResult chartHitTestResult)
        {
            var chartObjHit = chartHitTestResult.ChartObjectHit;
            var shape = chartObjHit.FindChartShape(chartHitTestResult);
            return shape as SunBurstDataPointShape;
        }

        /// <summary>
        /// A negative index yields null. Box-whisker and sunburst format the value stored on the
        /// hit shape with the number format of the point. Histogram first maps the index to its
        /// source position and then joins the common path.
        /// </summary>
        internal string GetDataPointTooltipText(ChartHitTestResult chartHitTestResult)
        {
            var chartObject = chartHitTestResult.ChartObjectHit;
            int index = chartHitTestResult.Index;
            if (index < 0)  // Overlay領域など、DataPointが特定できない場合の対応
            {
                return null;
            }
            string format;
            switch (this.SeriesLayout)
            {
                case SeriesLayout.BoxWhisker:
                    var boxWhiskerShape = this.GetBoxWhiskerHitTestShape(chartHitTestResult);
                    // Points without a category, or placeholder shapes whose value is NaN, get no
                    // tooltip text. A hit shape that is not a box-whisker shape gets none either.
                    if (boxWhiskerShape == null || boxWhiskerShape.CategorizedIndex < 0 || double.IsNaN(boxWhiskerShape.Value))
                        return null;
                    var numberFormat1 = this.GetNumberFormats(null).GetNumberFormat(index);
                    format = LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, boxWhiskerShape.Value, ref numberFormat1).Text;
                    return format;
                case SeriesLayout.Histogram:
                    index = _chartData.GetSourceDataPointIndex(index);
                    break;
                case SeriesLayout.Sunburst:
                    var sunShape = this.GetSunburstHitTestShape(chartHitTestResult);
                    if (sunShape == null)
                        return null;
                    var numberFormat2 = this.GetNumberFormats(null).GetNumberFormat(index);
                    format = LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, sunShape.Value, ref numberFormat2).Text;
                    return format;
            }
            return GetDataPointTooltipText(chartObject, index);
        }

        /// <summary>
        /// Waterfall and histogram values are returned with plain ToString, without the point's
        /// number format; treemap and sunburst format the raw value; other layouts format the
        /// processed value.
        /// </summary>
        internal override string GetDataPointTooltipText(ChartObject chartObject, int dataPointIndex)
        {
            double value;
            if (dataPointIndex < 0)  // Overlay領域など、DataPointが特定できない場合の対応
            {
                return null;
            }

            switch (this.SeriesLayout)
            {
                case SeriesLayout.Waterfall:
                    value = this.ProcessedData.GetOriginValue(dataPointIndex);
                    return value.ToString();
                case SeriesLayout.Histogram:
                    value = GetNumberValues().GetDoubleValue(dataPointIndex);
                    return value.ToString();
                case SeriesLayout.Sunburst:
                case SeriesLayout.TreeMap:
                    var numberFormat2 = this.GetNumberFormats(null).GetNumberFormat(dataPointIndex);
                    var rawValue = ((ChartData)this.GetNumberValues()).GetRawValue(dataPointIndex);
                    return LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, rawValue, ref numberFormat2).Text;
            }

            var numberFormat = this.GetNumberFormats(null).GetNumberFormat(dataPointIndex);
            var v = GetNumberValues().GetValue(dataPointIndex);
            return LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, v._value, ref numberFormat).Text;
        }

        /// <summary>
        /// A Pareto line always gets its fixed localized text, and an empty value text falls back
        /// to the base tooltip. The default format takes series name, point name and value; treemap
        /// and sunburst return earlier with point name and value only.
        /// </summary>
        internal override string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
        {
            if (this.SeriesLayout == SeriesLayout.ParetoLine)
                return Localizer.Chart.GetLocalizedText("Tooltip.ParetoLine", null);

            var chartObject = chartHitTestResult.ChartObjectHit;
            var chart = chartHitTestResult.ChartHit;
            var seriesEx = (SeriesEx)chartHitTestResult.SeriesHit;
            int index = chartHitTestResult.Index;

            var value = this.GetDataPointTooltipText(chartHitTestResult);

            if (string.IsNullOrEmpty(value))
                return base.GetDataPointTooltip(chartHitTestResult);

            var format = Localizer.Chart.GetLocalizedText("Tooltip.Series.DataPoint", null);
            var dataPointName = chartObject.GetPointDisplayName(chart, seriesEx, index, -1);
            string seriesName = chartObject.GetSeriesDisplayName(chartHitTestResult);
            switch (this.SeriesLayout)
            {
                case SeriesLayout.BoxWhisker:
                    var boxWhiskerShape = this.GetBoxWhiskerHitTestShape(chartHitTestResult);
                    var categorizedIndex = (boxWhiskerShape != null) ? boxWhiskerShape.CategorizedIndex : -1;
                    if (categorizedIndex >= 0)
                    {
                        var category = this._chartData.GetCategoryValue(categorizedIndex)?.ToString();
                        if (!string.IsNullOrEmpty(category))
                        {
                            // A non-empty category name is shown in double quotes; otherwise the
                            // 1-based categorized index is shown.
                            dataPointName = '\"' + category + '\"';
                        }
                        else
                        {
                            dataPointName = (categorizedIndex + 1).ToString();
                        }
                    }
                    break;
                case SeriesLayout.Waterfall:
                    // Subtotal points switch to the total format; the placeholders stay series
                    // name, point name and value.
                    var isSubTotal = this.IsWaterfallSubTotal(index);
                    if (isSubTotal)
                    {
                        format = Localizer.Chart.GetLocalizedText("Tooltip.WaterfallSeries.DataPoint.Total", null);
                    }
                    break;
                case SeriesLayout.TreeMap:
                    format = Localizer.Chart.GetLocalizedText("Tooltip.TreemapSeries.DataPoint", null);
                    return string.Format(format, dataPointName, value);
                case SeriesLayout.Sunburst:
                    var sunburstShape = this.GetSunburstHitTestShape(chartHitTestResult);
                    // Position of the segment in the source: categorized index times the number of
                    // processed category levels plus the segment's level. Example: index 2 with 3
                    // levels at level 1 gives 7.
                    int srcIndex = sunburstShape.CategorizedIndex * seriesEx._chartData.ProcessedCategoryLevelCount + sunburstShape.DataLevel;
                    dataPointName = chartObject.GetPointDisplayName(chart, seriesEx, index, srcIndex);
                    // A segment without a value gets a format that shows only its name.
                    if (double.IsNaN(sunburstShape.Value))
                    {
                        format = Localizer.Chart.GetLocalizedText("Tooltip.Sunburst.DataPoint", null);
                        return string.Format(format, dataPointName);
                    }
                    else
                    {
                        format = Localizer.Chart.GetLocalizedText("Tooltip.TreemapSeries.DataPoint", null);
                        return string.Format(format, dataPointName, value);
                    }
                case SeriesLayout.Histogram:
                    // With binning, the point name is the 1-based bin number formatted with the
                    // point's number format; example: index 0 shows 1 in that format.
                    if (_layoutPr._binning != null)
                    {
                        var numberFormat = this.GetNumberFormats(null).GetNumberFormat(index);
                        dataPointName = LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, index + 1, ref numberFormat).Text;
                    }
                    else
                    {
                        int idx = _chartData.GetSourceDataPointIndex(chartHitTestResult.Index);
                        var category = this.GetCategoryAxisSource(chart)?.GetValue(idx, 0) as string;
                        if (category != null && string.IsNullOrEmpty(category))
                            dataPointName = (index + 1).ToString();
                        else
                            dataPointName = chartObject.GetPointDisplayName(chart, chartHitTestResult.SeriesHit, idx, -1);
                    }
                    break;
            }
            return string.Format(format, seriesName, dataPointName, value);
        }

        /// <summary>
        /// Treemap and sunburst share one fixed localized legend tooltip; other layouts use the
        /// base text.
        /// </summary>
        internal override string GetLegendEntryTooltip(ChartHitTestResult chartHitTestResult)
        {
            switch (this.SeriesLayout)
            {
                case SeriesLayout.TreeMap:
                case SeriesLayout.Sunburst:
                    return Localizer.Chart.GetLocalizedText("Tooltip.Legend.Entry.Treemap", null);
            }
            return base.GetLegendEntryTooltip(chartHitTestResult);
        }

        /// <summary>
        /// The axis id is reset in every case. In compatible mode only the cache is reset and the
        /// layout stays. Otherwise the layout switches, the old value dimension is retyped when the
        /// new layout reads a different type that the data lacks, so the values carry over, the
        /// cache is reset and Initialize rebuilds the options.
        /// </summary>
        internal void ChangeTo(SeriesLayout seriesLayout, ChartObject chartObject, Chart chart, ChartType chartType, bool compatible)
        {
            _axisId = UNSET_AXIS_ID;
            var chartDataEx = _chartData;
            if (compatible)
            {
                chartDataEx?.ResetCache();
                return;
            }

            var prevSeriesLayout = this.SeriesLayout;
            this.SeriesLayout = seriesLayout;

            if (chartDataEx != null)
            {
                var prevValueDimType = chartDataEx.GetValueDimensionType(prevSeriesLayout);
                var valueDimType = chartDataEx.GetValueDimensionType(seriesLayout);
                if ((prevValueDimType != valueDimType) && (chartDataEx.GetDimension(valueDimType) == null))
                {
                    var dim = chartDataEx.GetDimension(prevValueDimType);
                    if (dim != null)
                        dim.Type = valueDimType;
                }
                chartDataEx.ResetCache();
            }

            this.Initialize(chartObject, chart, chartType);
        }

        /// <summary>
        /// Walks the processed values in order, skipping NaN ones, and checks each against the next
        /// entry of the sorted subtotal list. Example: values [1, NaN, 3, 4] with totals [2] give
        /// true for index 2 and false for index 3. Requires Layout to be set; a null subtotal list
        /// counts as empty.
        /// </summary>
        internal bool IsWaterfallSubTotal(int dataPointIndex)
        {
            var chartData = this.ProcessedData;
            int numValues = chartData.Count;
            var values = chartData.Values;

            var totals = this.Layout.SubTotals;
            int totalsCount = totals == null ? 0 : totals.Count;

            int numTotals = 0;
            // int.MaxValue is never reached by i, so with no subtotals no point is matched as a
            // total.
            int nextTotalIndex = (totalsCount == 0) ? int.MaxValue : totals[0];
            for (int i = 0; i < numValues; i++)
            {
                double value = values[i];
                if (double.IsNaN(value))
                    continue;

                bool isTotalPoint = (i == nextTotalIndex);
                if (i == dataPointIndex)
                    return isTotalPoint;
                if (isTotalPoint)
                {
                    ++numTotals;
                    nextTotalIndex = (numTotals < totalsCount)
                            ? totals[numTotals] : int.MaxValue;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates labels initialized against the chart object and workbook, unlike the
        /// parameterless overload, which only creates and stores them.
        /// </summary>
        private protected override DataLabels CreateDataLabels(ChartObject chartObject, Workbook workbook)
        {
            var dataLabels = new DataLabelsEx();
            dataLabels.Initialize(chartObject, workbook, true);
            return dataLabels;
        }

        /// <summary>
        /// Only box-whisker is changed. When the line color is the theme's Background1 and renders
        /// as opaque white, and the fill also renders as opaque white or is a pattern brush, the
        /// line brush is replaced by a Text1-based color. spPr is modified in place and returned.
        /// </summary>
        internal ShapeProperties GetRenderShapeProperties(ChartObject chartObject, ShapeProperties spPr)
        {
            switch (this._layoutId)
            {
                case SeriesLayout.BoxWhisker:
                    var sbrush = spPr?._lineProperties?.Brush as SolidColorBrush;
                    if (sbrush != null)
                    {
                        var c = sbrush.Color;
                        if (c.Space == ColorDefaults.Theme)
                        {
                            var schemeColors = (SchemeThemeColors)c.Component1;
                            if (schemeColors == SchemeThemeColors.Background1) // white 1
                            {
                                var schemeColor = sbrush.Color;
                                var wb = chartObject.Worksheet.Workbook;
                                var theme = wb.Theme;
                                var c2 = theme.GetRenderColor(wb, schemeColor);
                                // Known colors are converted to ARGB through the workbook set's
                                // color manager before the comparison.
                                if (c2.IsKnownColor())
                                    c2 = wb._workbookSet._colorManager.ToArgbColor(wb, c2);
                                // ToArgb returns -1 only for 0xFFFFFFFF, which is opaque white.
                                if (c2.ToArgb() == -1)
                                {
                                    bool needsBorder;
                                    var fill = spPr._fill;
                                    if (fill is SolidColorBrush fillBrush)
                                    {
                                        // The fill is first adjusted by the chart's color style
                                        // and automatic color, so the test sees the color that is
                                        // actually drawn.
                                        fillBrush = (SolidColorBrush)fillBrush.ApplyColorStyle(chartObject.ColorStyle, GetAutoColor(chartObject));
                                        var fillColor = theme.GetRenderColor(wb, fillBrush.Color);
                                        if (fillColor.IsKnownColor())
                                            fillColor = wb._workbookSet._colorManager.ToArgbColor(wb, fillColor);
                                        needsBorder = fillColor.ToArgb() == -1;
                                    }
                                    else
                                    {
                                        needsBorder = fill is PatternBrush;
                                    }
                                    if (needsBorder)
                                    {
                                        // color1がwhite1のBoxWhiskerはデフォルト設定で灰色の外枠線を設定する
                                        var borderSchemeColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
                                        borderSchemeColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.15));
                                        borderSchemeColor.Apply(new ColorTransform(ColorTransformType.LuminanceOffset, 0.85));
                                        spPr._lineProperties.Brush = new SolidColorBrush(borderSchemeColor);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            return spPr;
        }
    }
}
