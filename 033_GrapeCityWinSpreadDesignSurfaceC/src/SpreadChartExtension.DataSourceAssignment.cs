/*
 * Binds a SeriesDataSource to a chart Series of any supported type, rewriting the data source in
 * place as it goes. AssignDataSource first decides whether Category holds category names or data
 * points, and if Category is missing it may take the first data field as Category, as Excel does.
 * It then pads Data with constant fields until it holds as many value fields as the series type
 * needs. Finally it binds the series name and then wires Category and each Data field by position
 * into the collections of the concrete series type. HasCategoryNames and GetDataRowCount supply
 * the per-type rules that drive each step.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;

using System.Collections;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    internal partial class SpreadChartExtension
    {
        #region FP 追加分
        /// <summary>
        /// Series に DataSource を設定します( SpreadChart -> FPChart)
        /// </summary>
        /// <param name="series"></param>
        /// <param name="dataSource"></param>
        public void AssignDataSource(Series series, SeriesDataSource dataSource)
        {
            // A null source leaves the series untouched, so its existing bindings stay as they
            // were.
            if (dataSource == null)
            {
                return;
            }

            Type type = series.GetType();
            // Series with category names, and surface series, treat Category as labels; every
            // other supported type treats it as the X (first value) dimension.
            if (HasCategoryNames(type) || typeof(XYZSurfaceSeries).IsAssignableFrom(type))
            {
                if (dataSource.Category != null)
                {
                    dataSource.Category.DataType = SegmentDataType.Category;
                }
            }
            else
            {
                // For a type without category names, if Data holds exactly GetDataRowCount fields
                // and no Category was given, the first field becomes Category. For example, with a
                // count of 3 and three fields, Category becomes the old Data[0] and two fields
                // remain.
                if (GetDataRowCount(series.GetType()) == dataSource.Data.Count
                    && dataSource.Category == null)
                {
                    // Excel 方式のため、カテゴリが空で指定された場合は、データの最初の行から取得します。
                    dataSource.Category = dataSource.Data[0];
                    // Removing the promoted field shifts the others down, so Data[0] onward line
                    // up with the value collections bound below.
                    dataSource.Data.RemoveAt(0);
                }
                if (dataSource.Category != null)
                {
                    // Here Category is a value axis such as X values, so it is typed as data
                    // points rather than as labels.
                    dataSource.Category.DataType = SegmentDataType.DataPoint;
                }
            }


            // GetDataRowCount gives -1 when there is no fixed count; then the padding loop below
            // never runs, because Data.Count is never less than -1.
            int dataCount = GetDataRowCount(type);
            if (-1 != dataCount && false == HasCategoryNames(type))
            {
                // For types without category names, one of the counted rows is the Category, so
                // only the remainder must come from Data.
                dataCount--;
            }
            // Missing value fields are filled with constants so that the fixed Data[n] indexes in
            // the dispatch below exist. For example, with dataCount 2, one field of 5 values gives
            // min 5, and one field "DataFieldValue1" of five 1.0 values is added.
            if (dataSource.Data.Count < dataCount)
            {
                //データが足りない場合は、補います。
                int min = Int32.MaxValue;
                // The padding length is the shortest existing field, so added fields never hold
                // more points than the real ones.
                foreach (SeriesDataField field in dataSource.Data)
                {
                    min = Math.Min(min, field.Count);
                }

                ArraySegmentData arraySegmentData = new ArraySegmentData(
                            (System.Collections.IList)CreateConstantValues(min, 1d)
                            );
                // All padding fields share one formula built from the same constant array.
                string formula = GetFormula(arraySegmentData);
                // Each added name uses the current Data.Count, so names are numbered by the
                // position they take in Data.
                while (dataSource.Data.Count < dataCount)
                {
                    // The new field takes its Spread from Data[0] and its settings from the
                    // source's DataSetting, matching the existing fields.
                    dataSource.AddData(
                        new SeriesDataField(
                                dataSource.Data[0].Spread,
                                "DataFieldValue" + dataSource.Data.Count.ToString(),
                                formula,
                                new SegmentDataType(),
                                dataSource.DataSetting
                            )
                        );
                }
            }

            // The name source is assigned even when null; the name data field is cleared only when
            // a source exists.
            series.SeriesNameDataSource = dataSource.SeriesName;
            if (dataSource.SeriesName != null)
            {
                series.SeriesNameDataField = string.Empty;
            }

            // Each branch below binds Category to the type's category names or X values and maps
            // Data by position. The order of Data must match the value roles each branch expects.
            if (series is LineSeries)
            {
                LineSeries lineSeries = (LineSeries)series;
                lineSeries.CategoryNames.DataSource = dataSource.Category;
                lineSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is PointSeries)
            {
                PointSeries pointSeries = (PointSeries)series;
                pointSeries.CategoryNames.DataSource = dataSource.Category;
                pointSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is BarSeries)
            {
                BarSeries barSeries = (BarSeries)series;
                barSeries.CategoryNames.DataSource = dataSource.Category;
                barSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is HighLowBarSeries)
            {
                // High-low types take high from Data[0] and low from Data[1].
                HighLowBarSeries highLowBarSeries = (HighLowBarSeries)series;
                highLowBarSeries.CategoryNames.DataSource = dataSource.Category;
                highLowBarSeries.HighValues.DataSource = dataSource.Data[0];
                highLowBarSeries.LowValues.DataSource = dataSource.Data[1];
            }
            else if (series is HighLowCloseSeries)
            {
                HighLowCloseSeries highLowCloseSeries = (HighLowCloseSeries)series;
                highLowCloseSeries.CategoryNames.DataSource = dataSource.Category;
                highLowCloseSeries.HighValues.DataSource = dataSource.Data[0];
                highLowCloseSeries.LowValues.DataSource = dataSource.Data[1];
                highLowCloseSeries.CloseValues.DataSource = dataSource.Data[2];
            }
            else if (series is OpenHighLowCloseSeries)
            {
                // Open-high-low-close types need four fields in open, high, low, close order.
                OpenHighLowCloseSeries openHighLowCloseSeries = (OpenHighLowCloseSeries)series;
                openHighLowCloseSeries.CategoryNames.DataSource = dataSource.Category;
                openHighLowCloseSeries.OpenValues.DataSource = dataSource.Data[0];
                openHighLowCloseSeries.HighValues.DataSource = dataSource.Data[1];
                openHighLowCloseSeries.LowValues.DataSource = dataSource.Data[2];
                openHighLowCloseSeries.CloseValues.DataSource = dataSource.Data[3];
            }
            else if (series is CandlestickSeries)
            {
                CandlestickSeries candlestickSeries = (CandlestickSeries)series;
                candlestickSeries.CategoryNames.DataSource = dataSource.Category;
                candlestickSeries.OpenValues.DataSource = dataSource.Data[0];
                candlestickSeries.HighValues.DataSource = dataSource.Data[1];
                candlestickSeries.LowValues.DataSource = dataSource.Data[2];
                candlestickSeries.CloseValues.DataSource = dataSource.Data[3];
            }
            else if (series is AreaSeries)
            {
                AreaSeries areaSeries = (AreaSeries)series;
                areaSeries.CategoryNames.DataSource = dataSource.Category;
                areaSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is HighLowAreaSeries)
            {
                HighLowAreaSeries highLowAreaSeries = (HighLowAreaSeries)series;
                highLowAreaSeries.CategoryNames.DataSource = dataSource.Category;
                highLowAreaSeries.HighValues.DataSource = dataSource.Data[0];
                highLowAreaSeries.LowValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYLineSeries)
            {
                // XY, XYZ and polar types bind Category to XValues, so the Category chosen above
                // supplies the X coordinates.
                XYLineSeries xyLineSeries = (XYLineSeries)series;
                xyLineSeries.XValues.DataSource = dataSource.Category;
                xyLineSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is XYPointSeries)
            {
                XYPointSeries xyPointSeries = (XYPointSeries)series;
                xyPointSeries.XValues.DataSource = dataSource.Category;
                xyPointSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is XYBubbleSeries)
            {
                // Bubble size comes from the second data field.
                XYBubbleSeries xyBubbleSeries = (XYBubbleSeries)series;
                xyBubbleSeries.XValues.DataSource = dataSource.Category;
                xyBubbleSeries.YValues.DataSource = dataSource.Data[0];
                xyBubbleSeries.SizeValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYZLineSeries)
            {
                // Z values come from Data[1], after Y in Data[0].
                XYZLineSeries xyzLineSeries = (XYZLineSeries)series;
                xyzLineSeries.XValues.DataSource = dataSource.Category;
                xyzLineSeries.YValues.DataSource = dataSource.Data[0];
                xyzLineSeries.ZValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYZPointSeries)
            {
                XYZPointSeries xyzPointSeries = (XYZPointSeries)series;
                xyzPointSeries.XValues.DataSource = dataSource.Category;
                xyzPointSeries.YValues.DataSource = dataSource.Data[0];
                xyzPointSeries.ZValues.DataSource = dataSource.Data[1];
            }
            else if (series is XYZSurfaceSeries)
            {
                // A surface series keeps no category here. Every data field becomes one
                // DoubleCollection row, so its Values length equals Data.Count.
                XYZSurfaceSeries xyzSurfaceSeries = (XYZSurfaceSeries)series;
                // Clearing first replaces the surface rows rather than adding to them on repeated
                // calls.
                xyzSurfaceSeries.Values.Clear();
                foreach (SeriesDataField data in dataSource.Data)
                {
                    DoubleCollection value = new DoubleCollection();
                    // Each row is bound to its field rather than holding copied numbers.
                    value.DataSource = data;
                    xyzSurfaceSeries.Values.Add(value);
                }
            }
            else if (series is PieSeries)
            {
                // The remaining category types bind names and a single value field.
                PieSeries pieSeries = (PieSeries)series;
                pieSeries.CategoryNames.DataSource = dataSource.Category;
                pieSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries polarLineSeries = (PolarLineSeries)series;
                polarLineSeries.XValues.DataSource = dataSource.Category;
                polarLineSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is PolarPointSeries)
            {
                PolarPointSeries polarPointSeries = (PolarPointSeries)series;
                polarPointSeries.XValues.DataSource = dataSource.Category;
                polarPointSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries polarAreaSeries = (PolarAreaSeries)series;
                polarAreaSeries.XValues.DataSource = dataSource.Category;
                polarAreaSeries.YValues.DataSource = dataSource.Data[0];
            }
            else if (series is RadarLineSeries)
            {
                RadarLineSeries radarLineSeries = (RadarLineSeries)series;
                radarLineSeries.CategoryNames.DataSource = dataSource.Category;
                radarLineSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is RadarPointSeries)
            {
                RadarPointSeries radarPointSeries = (RadarPointSeries)series;
                radarPointSeries.CategoryNames.DataSource = dataSource.Category;
                radarPointSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries radarAreaSeries = (RadarAreaSeries)series;
                radarAreaSeries.CategoryNames.DataSource = dataSource.Category;
                radarAreaSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is BoxWhiskerSeries)
            {
                BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)series;
                boxWhiskerSeries.CategoryNames.DataSource = dataSource.Category;
                boxWhiskerSeries.Values.DataSource = dataSource.Data[0];
            }

            else if (series is HistogramSeries)
            {
                HistogramSeries histogramSeries = (HistogramSeries)series;
                histogramSeries.CategoryNames.DataSource = dataSource.Category;
                histogramSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is TreemapSeries)
            {
                TreemapSeries treemapSeries = (TreemapSeries)series;
                treemapSeries.CategoryNames.DataSource = dataSource.Category;
                treemapSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is SunburstSeries)
            {
                SunburstSeries sunburstSeries = (SunburstSeries)series;
                sunburstSeries.CategoryNames.DataSource = dataSource.Category;
                sunburstSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is WaterfallSeries)
            {
                WaterfallSeries waterfallSeries = (WaterfallSeries)series;
                waterfallSeries.CategoryNames.DataSource = dataSource.Category;
                waterfallSeries.Values.DataSource = dataSource.Data[0];
            }
            else if (series is FunnelSeries)
            {
                FunnelSeries funnelSeries = (FunnelSeries)series;
                funnelSeries.CategoryNames.DataSource = dataSource.Category;
                funnelSeries.Values.DataSource = dataSource.Data[0];
            }

            else
            {
                // Other series types are rejected. By this point dataSource may already have been
                // changed by the category and padding steps.
                throw new NotSupportedException();
            }


            //カテゴリを指定していない場合は、最初のデータをカテゴリに指定します。
            if (!HasCategoryNames(type)
                && !typeof(XYZSurfaceSeries).IsAssignableFrom(type)
                && dataSource.Category == null
                && Instance.GetDataRowCount(type) ==
                dataSource.Data.Count)
            {
                // Excel 方式のため、カテゴリが空で指定された場合は、データの最初の行から取得します。
                dataSource.Category = dataSource.Data[0];
                // This check runs after the bindings, so promoting the first field to Category
                // here changes only the dataSource object, not what the series was bound to above.
                // It needs the same conditions as the earlier promotion, including the field count
                // equal to GetDataRowCount.
                dataSource.Data.RemoveAt(0);
            }

        }


        #endregion
    }
}
