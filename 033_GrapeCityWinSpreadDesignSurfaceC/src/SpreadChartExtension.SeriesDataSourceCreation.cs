/*
 * Turns a chart Series into a SeriesDataSource that records which data fields feed it.
 * CreateSeriesDataSource picks a branch by the runtime series type. Each branch runs
 * IsSeriesDataField over the category source and value collections, and returns null when that
 * check fails. Values that pass are packed by CreateSeriesDataFieldArray. For types that
 * HasCategoryNames rejects, the first packed field is then moved into the category slot, and the
 * data setting comes from the first value field or else from the chart.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    partial class SpreadChartExtension
    {
        /// <summary>
        /// Callers must treat null as "not bound in a form this method can describe": it comes back
        /// when the series, its name source or any data collection fails IsSeriesDataField. An
        /// unrecognised series type raises NotSupportedException instead. The chart is read only
        /// for its DataSetting and may be null.
        /// </summary>
        public SeriesDataSource CreateSeriesDataSource(Series series, SpreadChart chart)
        {
            // A null series has nothing to describe and yields null.
            if (series == null) { return null; }

            // Stays null in the XY, XYZ, surface and polar branches, which read no category names,
            // until the reordering step after the branch chain may fill it.
            SeriesDataField categoryField = null;
            // Holds value fields in the order each branch passes them, e.g. open, high, low, close
            // for the four-value stock series. That order is carried into the result.
            SeriesDataField[] fields = null;
            // The series name source is checked before the type dispatch. A failing name source
            // therefore returns null even for a type that would otherwise reach
            // NotSupportedException.
            if (!IsSeriesDataField(true, series.SeriesNameDataSource)) { return null; }
            #region Series
            // 一般的なシリーズ

            if (series is LineSeries)
            {
                // Category names are read through the YSeries cast. The category source and the
                // Values collection are checked in one call, so one failing check makes the whole
                // method return null.
                LineSeries s = (LineSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                // Single-value series produce an array built from the one Values data source.
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is PointSeries)
            {
                PointSeries s = (PointSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is BarSeries)
            {
                BarSeries s = (BarSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is HighLowBarSeries)
            {
                HighLowBarSeries s = (HighLowBarSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.HighValues, s.LowValues)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                // High comes before low here, matching the order used in the check call above.
                fields = CreateSeriesDataFieldArray(
                    s.HighValues.DataSource,
                    s.LowValues.DataSource);
            }
            else if (series is HighLowCloseSeries)
            {
                HighLowCloseSeries s = (HighLowCloseSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.HighValues, s.LowValues, s.CloseValues)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(
                    s.HighValues.DataSource,
                    s.LowValues.DataSource,
                    s.CloseValues.DataSource);
            }
            else if (series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries s = (OpenHighLowCloseSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.OpenValues, s.HighValues, s.LowValues, s.CloseValues)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                // Open-high-low-close and candlestick series check and pack the same four
                // collections in the same order.
                fields = CreateSeriesDataFieldArray(
                    s.OpenValues.DataSource,
                    s.HighValues.DataSource,
                    s.LowValues.DataSource,
                    s.CloseValues.DataSource);
            }
            else if (series is CandlestickSeries)
            {
                CandlestickSeries s = (CandlestickSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.OpenValues, s.HighValues, s.LowValues, s.CloseValues)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(
                    s.OpenValues.DataSource,
                    s.HighValues.DataSource,
                    s.LowValues.DataSource,
                    s.CloseValues.DataSource);
            }
            else if (series is AreaSeries)
            {
                AreaSeries s = (AreaSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is HighLowAreaSeries)
            {
                HighLowAreaSeries s = (HighLowAreaSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.HighValues, s.LowValues)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(
                    s.HighValues.DataSource,
                    s.LowValues.DataSource);
            }
            else if (series is XYLineSeries)
            {
                XYLineSeries s = (XYLineSeries)series;
                // XY-style branches pass false as the first IsSeriesDataField argument and supply
                // no category source. X is packed first, so the reordering step below may move it
                // into the category slot.
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource);
            }
            else if (series is XYPointSeries)
            {
                XYPointSeries s = (XYPointSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource);
            }
            else if (series is XYBubbleSeries)
            {
                XYBubbleSeries s = (XYBubbleSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues, s.SizeValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource, s.SizeValues.DataSource);
            }
            else if (series is XYZLineSeries)
            {
                XYZLineSeries s = (XYZLineSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues, s.ZValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource, s.ZValues.DataSource);
            }
            else if (series is XYZPointSeries)
            {
                XYZPointSeries s = (XYZPointSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues, s.ZValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource, s.ZValues.DataSource);
            }
            else if (series is XYZSurfaceSeries)
            {
                #region XYZSurfaceSeries
                XYZSurfaceSeries s = (XYZSurfaceSeries)series;
                // A surface series holds one DoubleCollection per column. Each column adds exactly
                // one entry, so the list ends with as many entries as s.Values has columns.
                List<object> ds = new List<object>();
                foreach (DoubleCollection column in s.Values)
                {
                    // A column bound to a data source must pass the field check on its own.
                    if (column.DataSource != null)
                    {
                        if (!IsSeriesDataField(false, column)) { return null; }
                    }
                    else
                    {
                        // An unbound column is accepted only while empty. A column holding literal
                        // values makes the whole series return null.
                        if (column.Count > 0) { return null; }
                    }
                    // For an empty unbound column this adds null, so each list position still
                    // matches its column index.
                    ds.Add(column.DataSource);
                }
                fields = CreateSeriesDataFieldArray(ds.ToArray());
                #endregion
            }
            else if (series is PieSeries)
            {
                // Pie, histogram, treemap and sunburst series read CategoryNames directly, without
                // the YSeries cast used by the other category branches.
                var s = (PieSeries)series;
                if (!IsSeriesDataField(true,
                     s.CategoryNames.DataSource,
                     s.Values)) { return null; }
                categoryField = (SeriesDataField)s.CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries s = (PolarLineSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource);
            }
            else if (series is PolarPointSeries)
            {
                PolarPointSeries s = (PolarPointSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource);
            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries s = (PolarAreaSeries)series;
                if (!IsSeriesDataField(false,
                    s.XValues, s.YValues)) { return null; }
                fields = CreateSeriesDataFieldArray(s.XValues.DataSource, s.YValues.DataSource);
            }
            else if (series is RadarLineSeries)
            {
                // Radar series take their category names through the RadarSeries cast rather than
                // YSeries.
                RadarLineSeries s = (RadarLineSeries)series;
                if (!IsSeriesDataField(true,
                    ((RadarSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((RadarSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is RadarPointSeries)
            {
                RadarPointSeries s = (RadarPointSeries)series;
                if (!IsSeriesDataField(true,
                    ((RadarSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((RadarSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries s = (RadarAreaSeries)series;
                if (!IsSeriesDataField(true,
                    ((RadarSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((RadarSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is BoxWhiskerSeries)
            {
                BoxWhiskerSeries s = (BoxWhiskerSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is HistogramSeries)
            {
                HistogramSeries s = (HistogramSeries)series;
                if (!IsSeriesDataField(true,
                    s.CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)s.CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is TreemapSeries)
            {
                TreemapSeries s = (TreemapSeries)series;
                if (!IsSeriesDataField(true,
                    s.CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)s.CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is SunburstSeries)
            {
                SunburstSeries s = (SunburstSeries)series;
                if (!IsSeriesDataField(true,
                    s.CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)s.CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is WaterfallSeries)
            {
                WaterfallSeries s = (WaterfallSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    s.Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(s.Values.DataSource);
            }
            else if (series is FunnelSeries)
            {
                // The funnel branch reads Values through the BarSeries cast, both for the check
                // and for packing.
                FunnelSeries s = (FunnelSeries)series;
                if (!IsSeriesDataField(true,
                    ((YSeries)s).CategoryNames.DataSource,
                    ((BarSeries)s).Values)) { return null; }
                categoryField = (SeriesDataField)((YSeries)s).CategoryNames.DataSource;
                fields = CreateSeriesDataFieldArray(((BarSeries)s).Values.DataSource);
            }
            else
            {
                // Any series type not matched above raises NotSupportedException rather than
                // returning null.
                throw new NotSupportedException();
            }
            #endregion Series
            
            // A missing or empty value array yields null, e.g. for a surface series with no
            // columns, which hands an empty list to CreateSeriesDataFieldArray.
            if (fields == null || fields.Length == 0) { return null; }

            var type = series.GetType();
            // Surface series keep every field as a value field. For other types that
            // HasCategoryNames rejects, the first packed field becomes the category field and is
            // dropped from the value list. For example, [X, Y] becomes category X with fields [Y],
            // and [X, Y, Size] becomes X with [Y, Size]. Any category field set by a branch is
            // overwritten in that case.
            if (!typeof(XYZSurfaceSeries).IsAssignableFrom(type) && !HasCategoryNames(type))
            {
                categoryField = fields[0];
                var s = new List<SeriesDataField>();
                s.AddRange(fields);
                s.RemoveAt(0);
                fields = s.ToArray();
            }

            // The data setting comes from the first remaining value field. If that entry is null,
            // it falls back to chart.DataSetting, and to null when chart is null as well. The
            // series name source is cast only after passing the check at the top of the method.
            return new SeriesDataSource(
                    (fields[0] == null ? chart?.DataSetting : fields[0].DataSetting),
                    (SeriesDataField)series.SeriesNameDataSource,
                    categoryField,
                    fields);
        }
    }

}
