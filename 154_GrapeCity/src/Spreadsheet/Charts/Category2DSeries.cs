/*
 * Keeps a chart series' two data sources, a numeric value source and a category axis source, and
 * routes every data operation of the series to them. Reading a file creates the sources from the
 * category and value XML children. Formula bindings are then loaded, and the sources are attached
 * to or detached from the calculation engine. Writing puts the category source in the main
 * element, or in the extension list when its filter level is -3, and then the value source.
 * Sources can be set from ranges, references or arrays, handed to another series, cloned, reset
 * and cleaned on delete. One category source can be shared by the series of a chart.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;


namespace GrapeCity.Spreadsheet.Charts
{
    internal abstract class Category2DSeries:Series
    {
        /// <summary>
        /// Value source; null until it is imported, set, picked up or created on demand by
        /// GetValueSource.
        /// </summary>
        private protected NumberDataSource _val;
        /// <summary>
        /// Category source; other series of the same chart may hold the same object, so cleanup
        /// checks IsUsedByOther before cleaning its data.
        /// </summary>
        private protected AxisDataSource _cat;

        /// <summary>
        /// Returns the series name, value and category references in that order; a missing source
        /// yields WorksheetReference.Empty in its slot.
        /// </summary>
        internal override (WorksheetReference, WorksheetReference, WorksheetReference) GetDataRange(ref Direction direction)
        {
            WorksheetReference valWorksheetReference = _val == null ? WorksheetReference.Empty : _val.Reference;
            if (_cat != null)
            {
                WorksheetReference catWorksheetReference;
                // The category reference comes from the string source first, then from the
                // multi-level string source, and only then from the category source's own
                // reference.
                if (this._cat.StringSource != null)
                {
                    catWorksheetReference = this._cat.StringSource.Reference;
                }
                else if (this._cat.MultiLevelStringSource != null)
                {
                    catWorksheetReference = this._cat.MultiLevelStringSource.Reference;
                }
                else
                {
                    WorksheetReference catRef = _cat.Reference;
                    catWorksheetReference = catRef;
                }
                return new ValueTuple<WorksheetReference, WorksheetReference, WorksheetReference>(SeriesNameRef, valWorksheetReference, catWorksheetReference);
            }
            return new ValueTuple<WorksheetReference, WorksheetReference, WorksheetReference>(SeriesNameRef, valWorksheetReference, WorksheetReference.Empty);
        }

        internal override INumberDataSource GetValueSource(bool createIfNeed = false)
        {
            // With createIfNeed false this can return null; with true an empty source is created
            // once and kept in the field.
            return !createIfNeed ? _val : _val ?? (_val = new NumberDataSource());
        }

        /// <summary>
        /// The category source is looked up across the whole chart: the first series in chart order
        /// that has one supplies it, so the series share a single category source. Every series met
        /// is cast to Category2DSeries, so a chart holding another series type throws
        /// InvalidCastException here.
        /// </summary>
        internal override IAxisDataSource GetCategoryAxisSource(Chart chart, bool createIfNeed = false, bool processData = false, bool includeFilter = true)
        {
            if (chart != null)
            {
                for (int i = 0, n = chart.Count; i < n; i++)
                {
                    var series = chart[i];
                    AxisDataSource ads = ((Category2DSeries)series)._cat;
                    if (ads != null)
                    {
                        // When creating, this series adopts the found source if it has none, and
                        // the found source is returned even when its filter level is -3.
                        if (createIfNeed)
                        {
                            if (this._cat == null)
                            {
                                this._cat = ads;
                            }
                        }
                        else
                        {
                            // A filter level of -3 makes the lookup return null, but only when
                            // includeFilter is true.
                            if (includeFilter && ads.FilterLevel == -3)
                            {
                                return null;
                            }
                        }
                        return ads;
                    }
                }
            }
            // No chart, or no series in it had a category source: fall back to this series' own
            // source, creating it when asked.
            if (createIfNeed)
            {
                return _cat ?? (_cat = new AxisDataSource());
            }
            if (_cat == null || (includeFilter && _cat.FilterLevel == -3))
            {
                return null;
            }
            return _cat;
        }

        internal override void Delete(Chart owner = null)
        {
            if (_cat != null)
            {
                // Category data is cleaned only when no owner chart is given or no other series of
                // that chart uses the source; the field is cleared either way.
                if (owner == null || !this._cat.IsUsedByOther(owner, this))
                    this._cat.CleanData();
                this._cat = null;
            }
            if (_val != null)
            {
                this._val.CleanData();
                this._val = null;
            }
            // The base cleanup runs after both sources have been released.
            base.Delete(owner);
        }
        
        internal override void DetachFromCalcEngine()
        {
            _cat?.DetachFormula();
            _val?.DetachFormula();
            base.DetachFromCalcEngine();
        }

        internal override bool ResetDataPointCache()
        {
            // Both caches are reset, and the category call sits before || so it runs even when the
            // value reset already returned true. The result is true if either reset reports true.
            bool result = this._val != null && this._val.ResetCache();
            if (this._cat != null)
            {
                result = this._cat.ResetCache() || result;
            }
            return result;
        }

        /// <summary>
        /// Gives every data point of the series shape properties and a marker; nothing happens when
        /// there is no value source.
        /// </summary>
        internal override void InitializeVaryColorDataPoints(ChartObject chartObject, Chart chart, ChartType? chartType, int seriesIndex)
        {
            if(this._val != null)
            {
                int count = chart.GetDataPointCount(this);
                Marker defaultMarker = chart.GetInitializedMarker(chartObject, chartType, seriesIndex);
                // The series keeps the default marker object, while each point receives its own
                // Clone() of it instead of that same instance.
                this.Marker = defaultMarker;
                for (int i = 0; i < count; i++)
                {
                    var dataPoint = this.GetDataPoint(i, true, chart);					
                    // The point's current shape properties go in and the returned ones replace
                    // them; a null result leaves the point with none.
                    var dataPointSpPr = chart.GetDataPointSpPr(chartObject,this, dataPoint.ShapeProperties, i, 0, -1, true);
                    dataPointSpPr?.Immune();
                    dataPoint.ShapeProperties = dataPointSpPr;

                    dataPoint.Marker = defaultMarker?.Clone();
                }
            }
        }

        /// <summary>
        /// Cycles through eight marker styles by index: index 10 gives 10 % 8 = 2, Triangle. A
        /// negative index gives a negative remainder and falls to Dash.
        /// </summary>
        MarkerStyle GetAutoSymbol(int index)
        {
            switch (index % 8)
            {
                case 0:
                    return MarkerStyle.Diamond;
                case 1:
                    return MarkerStyle.Square;
                case 2:
                    return MarkerStyle.Triangle;
                case 3:
                    return MarkerStyle.X;
                case 4:
                    return MarkerStyle.Star;
                case 5:
                    return MarkerStyle.Circle;
                case 6:
                    return MarkerStyle.Dot;
                default:
                    return MarkerStyle.Dash;
            }
        }

        private protected override void ImportNode(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            var tag = reader.LocalName;
            // A cat or val child replaces the current source with a new one filled from the
            // reader; any other child goes to the base class.
            if (tag == CategoryXmlName)
            {
                var cat = new AxisDataSource();
                _cat = cat;
                cat.Import(reader, packagePart, context);
                return;
            }
            if (tag == ValueXmlName)
            {
                var val = new NumberDataSource();
                _val = val;
                val.Import(reader, packagePart, context);
                return;
            }
            base.ImportNode(reader, packagePart, context);
        }
        /// <summary>
        /// The element names are virtual, so a subclass can read and write its sources under other
        /// names; ImportNode, ExportNode and ExportExt all use them.
        /// </summary>
        private protected virtual string CategoryXmlName
        {
            get
            { return "cat"; }
        }
        private protected virtual string ValueXmlName
        {
            get
            { return "val"; }
        }

        private protected override void ExportNode(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            // A category source with filter level -3 is skipped here and written by ExportExt
            // instead, so a category source is written in exactly one of the two places.
            if (this._cat != null && this._cat.FilterLevel != -3)
            {
                this._cat.Export(writer, packagePart, context, parent, CategoryXmlName, prefix);
            }
            // The value element always follows the category element.
            this._val?.Export(writer, packagePart, context, parent, ValueXmlName, prefix);
        }

        private protected override void ExportExt(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            base.ExportExt(writer, packagePart, context, parent, ref rImageId, prefix);

            if (this._cat != null && this._cat.FilterLevel == -3)
            {
                _cat.ExportExt(writer, packagePart, context, parent, prefix, this.CategoryXmlName);
            }
        }

        internal override void LoadFormulaBindings(Workbook workbook,ChartObject chartObj)
        {
            // Category bindings load first, then value bindings, then the base bindings.
            _cat?.LoadFormulaBindings(workbook, chartObj);
            _val?.LoadFormulaBindings(workbook, chartObj);
            base.LoadFormulaBindings(workbook, chartObj);
        }

        internal override bool PreferXValuesAsNumeric => true;

        internal override string GetXValuesFormula(bool isA1,bool asOneParam)
        {
            // Null when the category source is missing; GetYValuesFormula behaves the same for the
            // value source.
            return _cat?.GetFormula(isA1, false, asOneParam);
        }

        internal override string GetYValuesFormula(bool isA1,bool asOneParam)
        {
            return _val?.GetFormula(isA1, false, asOneParam);
        }

        internal override void SetCategorySourceData(ChartObject chartObj, Chart chart, ICategoryAxis catAxis, Worksheet worksheet, int row, int column, int row2, int column2)
        {
            // Builds a new source from the cell range, passing the current one to ChartHelper, and
            // installs it through the overload that cleans up the old source.
            var cat = ChartHelper.CreateAxisDataSource(chartObj, catAxis, this._cat, worksheet,  row, column, row2, column2);
            SetCategorySourceData(chartObj, worksheet, cat);
        }

        internal override void SetSourceData(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2)
        {
            SetSourceData(ref this._val, chartObj, worksheet, row, column, row2, column2);
        }

        internal override void SetSourceData(ChartObject chartObj, Worksheet worksheet, Reference[] references)
        {
            SetSourceData(ref this._val, chartObj, worksheet, references);
        }

        internal override void SetSourceData(double[] values)
        {
            SetSourceData(ref this._val, values);
        }

        internal override void SetCategorySourceData(Chart chart, double[] values)
        {
            SetCategorySourceData(chart, ref this._cat, values);
        }

        internal override void SetCategorySourceData(Chart chart, string[] texts)
        {
            SetCategorySourceData(chart, ref this._cat, texts);
        }

        /// <summary>
        /// Replaces the category source. The old source is cleaned only when no other series of
        /// this series' chart uses it. An argument that is not an AxisDataSource leaves the field
        /// null, yet the argument itself is still returned.
        /// </summary>
        internal override IAxisDataSource SetCategorySourceData(ChartObject chartObject, Worksheet worksheet, IAxisDataSource axisDataSource)
        {
            if (this._cat != null)
            {
                if (!this._cat.IsUsedByOther(chartObject.PlotArea.GetChartFromSeries(this), this))
                {
                    this._cat.CleanData();
                }
            }
            this._cat = axisDataSource as AxisDataSource;
            // Formula bindings load only for a non-null source when a chart object is given.
            if (this._cat != null && chartObject != null)
            {
                this._cat.LoadFormulaBindings(worksheet._workbook, chartObject);
            }
            return axisDataSource;
        }

        internal override void AttachToCalcEngine()
        {
            _cat?.AttachToCalcEngine();
            _val?.AttachToCalcEngine();
        }

        internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
        {
            // Both sources are taken from the other series through its pick-up calls, which for a
            // Category2DSeries also clear that series' fields. The casts throw unless the picked
            // sources are a NumberDataSource and an AxisDataSource.
            var val = series.PickUpYSource(chartObj);
            var cat = series.PickUpXSource(chartObj);
            this._val = (NumberDataSource)val;
            this._cat = (AxisDataSource)cat;
            base.PickUpFrom(chartObj, worksheet, series);
        }

        internal override IAxisDataSource PickUpXSource(ChartObject chartObject)
        {
            // Hands the category source to the caller and forgets it here, so this series no
            // longer cleans, exports or resets it.
            var result = this._cat;
            this._cat = null;
            return result;
        }

        internal override INumberDataSource PickUpYSource(ChartObject chartObject)
        {
            var result = this._val;
            this._val = null;
            return result;
        }

        internal override Series Clone(ChartObject chartObject)
        {
            var result = (Category2DSeries)base.Clone(chartObject);
            // The copy gets Clone(true) results of this series' sources in place of the base
            // clone's; a missing source stays null.
            result._cat = (AxisDataSource)this._cat?.Clone(true);
            result._val = this._val?.Clone(true);
            return result;
        }
        /// <summary>
        /// Range of the value source's reference, or Reference.Empty without one; the category
        /// source plays no part here.
        /// </summary>
        internal override Reference GetDataRange()
        {
            if (_val != null)
            {
                return _val.GetReference(true).Range;
            }
            return Reference.Empty;
        }
        internal override void DumpData(Series target)
        {
            base.DumpData(target);
            // The target must be a Category2DSeries; each source present here dumps its data into
            // the target's matching source.
            var srcImp = target as Category2DSeries;
            if (this._cat != null)
            {
                this._cat.DumpData(srcImp._cat);
            }
            if (this._val != null)
            {
                this._val.DumpData(srcImp._val);
            }
        }
    }
}
