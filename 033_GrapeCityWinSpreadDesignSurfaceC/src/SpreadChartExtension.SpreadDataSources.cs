using System;
using System.Windows.Forms;
using System.Drawing.Design;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    internal partial class SpreadChartExtension
    {
        #region methods
        /// <summary>
        /// Attach spread To SeriesDataField.
        /// </summary>
        private bool AttachSpread2DataSources(FarPoint.Win.Chart.Series series, FarPoint.Win.Spread.RalraNo spread, bool replace)
        {
            // The return value reports whether at least one SeriesDataField had its Spread
            // assigned. It starts false and becomes true inside any block that assigns. It stays
            // false when no source is a SeriesDataField, or when replace is false and every such
            // source already had a Spread.
            bool result = false;
            // One variable is reused for every source checked below and holds only the most
            // recently matched field, so code after a block should not read it expecting an
            // earlier field.
            FarPoint.Win.Spread.Chart.SeriesDataField seriesDataField = null;
            // The name source is handled first and for every series, including types that none of
            // the branches below matches, so a series of an unlisted type still gets its name
            // source attached.
            if (series.SeriesNameDataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
            {
                seriesDataField = series.SeriesNameDataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                // Every block in this method uses this rule. With replace true, the field is
                // overwritten even if it is already bound, and a null spread clears it. With
                // replace false, only a field whose Spread is null is filled. Example: replace is
                // false on a LineSeries whose name field is already bound, whose CategoryNames
                // field is unbound and whose Values source is not a SeriesDataField. Only
                // CategoryNames is assigned, and the method returns true.
                if (replace || seriesDataField.Spread == null)
                {
                    seriesDataField.Spread = spread;
                    result = true;
                }
            }
            // The type tests form one else-if chain, so at most one branch runs. A series that is
            // an instance of several listed types is handled only by the earliest test that
            // matches.
            if (series is FarPoint.Win.Chart.LineSeries)
            {
                // The as cast cannot give null here because the is test just above succeeded.
                FarPoint.Win.Chart.LineSeries lineSeries = series as FarPoint.Win.Chart.LineSeries;
                // Category names and values are the two collections for this type. Each is tested
                // on its own, so one can be attached while the other is skipped.
                if (lineSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = lineSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                // Values is checked even when CategoryNames was not a SeriesDataField; sources of
                // any other type are left untouched.
                if (lineSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = lineSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.PointSeries)
            {
                // Point series have the same two collections as line series and follow the same
                // pattern.
                FarPoint.Win.Chart.PointSeries pointSeries = series as FarPoint.Win.Chart.PointSeries;
                if (pointSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = pointSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (pointSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = pointSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.BarSeries)
            {
                // Bar series also use CategoryNames plus Values.
                FarPoint.Win.Chart.BarSeries barSeries = series as FarPoint.Win.Chart.BarSeries;
                if (barSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = barSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (barSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = barSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.HighLowBarSeries)
            {
                // High-low bar series have no single Values collection; category names plus
                // separate high and low collections are visited, three sources in all.
                FarPoint.Win.Chart.HighLowBarSeries highLowBarSeries = series as FarPoint.Win.Chart.HighLowBarSeries;
                if (highLowBarSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowBarSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                // High and low collections are tested separately, so with replace false an already
                // bound high source does not stop an unbound low source from being filled.
                if (highLowBarSeries.HighValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowBarSeries.HighValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (highLowBarSeries.LowValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowBarSeries.LowValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.HighLowCloseSeries)
            {
                // High-low-close series add a CloseValues collection to the high-low set, giving
                // four sources.
                FarPoint.Win.Chart.HighLowCloseSeries highLowCloseSeries = series as FarPoint.Win.Chart.HighLowCloseSeries;
                if (highLowCloseSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowCloseSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (highLowCloseSeries.HighValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowCloseSeries.HighValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (highLowCloseSeries.LowValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowCloseSeries.LowValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                // CloseValues is the last collection checked for this type.
                if (highLowCloseSeries.CloseValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowCloseSeries.CloseValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.OpenHighLowCloseSeries)
            {
                // Open-high-low-close series visit five sources: category names, then the open,
                // high, low and close collections.
                FarPoint.Win.Chart.OpenHighLowCloseSeries openHighLowCloseSeries = series as FarPoint.Win.Chart.OpenHighLowCloseSeries;
                if (openHighLowCloseSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = openHighLowCloseSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                // OpenValues is checked before HighValues, but the order has no effect on the
                // result because each source is decided on its own.
                if (openHighLowCloseSeries.OpenValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = openHighLowCloseSeries.OpenValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (openHighLowCloseSeries.HighValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = openHighLowCloseSeries.HighValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (openHighLowCloseSeries.LowValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = openHighLowCloseSeries.LowValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (openHighLowCloseSeries.CloseValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = openHighLowCloseSeries.CloseValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.CandlestickSeries)
            {
                // Candlestick series are handled exactly like the open-high-low-close branch, with
                // the same five collections.
                FarPoint.Win.Chart.CandlestickSeries candlestickSeries = series as FarPoint.Win.Chart.CandlestickSeries;
                if (candlestickSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = candlestickSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (candlestickSeries.OpenValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = candlestickSeries.OpenValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (candlestickSeries.HighValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = candlestickSeries.HighValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (candlestickSeries.LowValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = candlestickSeries.LowValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (candlestickSeries.CloseValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = candlestickSeries.CloseValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.AreaSeries)
            {
                // Area series use the two-collection pattern of category names and values.
                FarPoint.Win.Chart.AreaSeries areaSeries = series as FarPoint.Win.Chart.AreaSeries;
                if (areaSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = areaSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (areaSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = areaSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.HighLowAreaSeries)
            {
                // High-low area series follow the high-low bar branch: category names, high values
                // and low values.
                FarPoint.Win.Chart.HighLowAreaSeries highLowAreaSeries = series as FarPoint.Win.Chart.HighLowAreaSeries;
                if (highLowAreaSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowAreaSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (highLowAreaSeries.HighValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowAreaSeries.HighValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (highLowAreaSeries.LowValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = highLowAreaSeries.LowValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.XYLineSeries)
            {
                // XY series have no category names. Only the X and Y collections are visited, plus
                // the name source handled before the chain.
                FarPoint.Win.Chart.XYLineSeries xyLineSeries = series as FarPoint.Win.Chart.XYLineSeries;

                if (xyLineSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyLineSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyLineSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyLineSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.XYPointSeries)
            {
                FarPoint.Win.Chart.XYPointSeries xyPointSeries = series as FarPoint.Win.Chart.XYPointSeries;

                if (xyPointSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyPointSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyPointSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyPointSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.XYBubbleSeries)
            {
                // Bubble series add SizeValues as a third collection after X and Y.
                FarPoint.Win.Chart.XYBubbleSeries xyBubbleSeries = series as FarPoint.Win.Chart.XYBubbleSeries;

                if (xyBubbleSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyBubbleSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyBubbleSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyBubbleSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                // SizeValues follows the same replace rule as the X and Y collections.
                if (xyBubbleSeries.SizeValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyBubbleSeries.SizeValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.XYZLineSeries)
            {
                // XYZ line series visit the X, Y and Z collections.
                FarPoint.Win.Chart.XYZLineSeries xyzLineSeries = series as FarPoint.Win.Chart.XYZLineSeries;

                if (xyzLineSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyzLineSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyzLineSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyzLineSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyzLineSeries.ZValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyzLineSeries.ZValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.XYZPointSeries)
            {
                // XYZ point series visit the same three collections as the XYZ line branch.
                FarPoint.Win.Chart.XYZPointSeries xyzPointSeries = series as FarPoint.Win.Chart.XYZPointSeries;

                if (xyzPointSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyzPointSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyzPointSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyzPointSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (xyzPointSeries.ZValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = xyzPointSeries.ZValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.XYZSurfaceSeries)
            {
                FarPoint.Win.Chart.XYZSurfaceSeries xyzSurfaceSeries = series as FarPoint.Win.Chart.XYZSurfaceSeries;

                // A surface series holds its values as a collection of DoubleCollection objects
                // rather than one list, so each inner collection's source is tested in turn. If
                // Values is empty, only the name source can be attached.
                foreach (FarPoint.Win.Chart.DoubleCollection doubleCollection in xyzSurfaceSeries.Values)
                {
                    if (doubleCollection.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                    {
                        seriesDataField = doubleCollection.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                        // The replace rule applies to each inner collection. With replace false
                        // and a non-null spread, a mix of bound and unbound inner collections ends
                        // with all of them bound, and result is true if any was unbound.
                        if (replace || seriesDataField.Spread == null)
                        {
                            seriesDataField.Spread = spread;
                            result = true;
                        }
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.PieSeries)
            {
                // Pie series use category names and values.
                FarPoint.Win.Chart.PieSeries pieSeries = series as FarPoint.Win.Chart.PieSeries;

                if (pieSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = pieSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                // Values is checked independently of CategoryNames, as in the other two-collection
                // branches.
                if (pieSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = pieSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.PolarLineSeries)
            {
                // Polar series are visited through XValues and YValues, like the XY branches, not
                // through category names.
                FarPoint.Win.Chart.PolarLineSeries polarLineSeries = series as FarPoint.Win.Chart.PolarLineSeries;

                if (polarLineSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = polarLineSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (polarLineSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = polarLineSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.PolarPointSeries)
            {
                // Polar point series use the same X and Y pattern as the polar line branch.
                FarPoint.Win.Chart.PolarPointSeries polarPointSeries = series as FarPoint.Win.Chart.PolarPointSeries;

                if (polarPointSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = polarPointSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (polarPointSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = polarPointSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.PolarAreaSeries)
            {
                // Polar area series are also visited through their X and Y collections.
                FarPoint.Win.Chart.PolarAreaSeries polarAreaSeries = series as FarPoint.Win.Chart.PolarAreaSeries;

                if (polarAreaSeries.XValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = polarAreaSeries.XValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (polarAreaSeries.YValues.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = polarAreaSeries.YValues.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.RadarLineSeries)
            {
                // Radar series, unlike polar ones, use category names and values.
                FarPoint.Win.Chart.RadarLineSeries radarLineSeries = series as FarPoint.Win.Chart.RadarLineSeries;

                if (radarLineSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = radarLineSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (radarLineSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = radarLineSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.RadarPointSeries)
            {
                // Radar point series use the same two collections as radar line series.
                FarPoint.Win.Chart.RadarPointSeries radarPointSeries = series as FarPoint.Win.Chart.RadarPointSeries;

                if (radarPointSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = radarPointSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (radarPointSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = radarPointSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            else if (series is FarPoint.Win.Chart.RadarAreaSeries)
            {
                // Radar area is the last type tested; a series of any other type leaves the chain
                // with only its name source considered.
                FarPoint.Win.Chart.RadarAreaSeries radarAreaSeries = series as FarPoint.Win.Chart.RadarAreaSeries;

                if (radarAreaSeries.CategoryNames.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = radarAreaSeries.CategoryNames.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
                if (radarAreaSeries.Values.DataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                {
                    seriesDataField = radarAreaSeries.Values.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
                    if (replace || seriesDataField.Spread == null)
                    {
                        seriesDataField.Spread = spread;
                        result = true;
                    }
                }
            }
            // True if any SeriesDataField was assigned anywhere above, whether it was the name
            // source or a type-specific collection.
            return result;
        }

        /// <summary>
        /// Returns an array holding count copies of value. A count of zero or below is raised to
        /// one, so the result is never empty. For example, count 0 with value 5 gives {5}, and
        /// count 3 with value 2.5 gives {2.5, 2.5, 2.5}.
        /// </summary>
        public double[] CreateConstantValues(int count, double value)
        {
            if (count <= 0)
            {
                count = 1;
            }
            double[] result = new double[count];
            // Every slot is written, so after the loop no element is left at its default.
            for (int i = 0; i < count; i++)
            {
                result[i] = value;
            }
            return result;
        }

        /// <summary>
        /// Reports whether sourceSeries appears in any plot area of chart.Model. Plot areas and
        /// their series are searched in order, and the method returns at the first match.
        /// </summary>
        public bool ContainsSeries(FarPoint.Win.Spread.Chart.SpreadChart chart, FarPoint.Win.Chart.Series sourceSeries)
        {
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas)
            {
                foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
                {
                    // For a series that implements ICompositeSeries, only its inner series are
                    // compared and the composite object itself is not. Passing a composite
                    // therefore gives false unless it also sits inside another composite, and
                    // composites nested deeper than one level are not searched.
                    if (series is FarPoint.Win.Chart.ICompositeSeries)
                    {
                        foreach (FarPoint.Win.Chart.Series innerSeries in (series as FarPoint.Win.Chart.ICompositeSeries).Series)
                        {
                            if (innerSeries == sourceSeries)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // A plain series is compared with sourceSeries directly using ==.
                        if (series == sourceSeries)
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached when no plot area holds the series, which includes a chart with no plot
            // areas or plot areas with no series.
            return false;
        }


        /// <summary>
        /// from cell range.
        /// </summary>
        /// <param name="category">null == autodetect.
        /// empty range = none
        /// </param>
        /// <param name="seriesName">null == autodetect
        /// empty range = none</param>
        /// <param name="data">null == autodetect</param>
        /// <param name="autoSwitch">if category,seriesName, data == null, just set nothing.
        /// otherwise, the parameter tell us auto switch when valueCount * lineSeriesCount > valueCount * 2. default is true</param>
        /// <param name="autoCreateCategory">true: if you didnt specity category. if there is only one row/column.
        /// use index as catetory</param>
        public void GenerateFromCellRanges(FarPoint.Win.Spread.Chart.SpreadChart chart, FarPoint.Win.Spread.SheetView sheetView, CellRange category, CellRange seriesName, CellRange data, bool autoSwitch, bool autoCreateCategory)
        {
            // The method runs in a fixed order: validate, set IgnoreChanged, hide the indicator,
            // clear or generate, restore the flag, notify, show the indicator, update layout. Only
            // sheetView is checked here; chart is used directly below.
            if (sheetView == null)
            {
                throw new ArgumentNullException("sheetView");
            }
            // The previous IgnoreChanged value is kept so it can be put back afterwards rather
            // than forced to false. This keeps a caller's own setting when this method runs inside
            // a larger batch of edits.
            bool oldIgnoreChanged = chart.IgnoreChanged;
            // The flag stays true while plot areas, legends and series are rebuilt. The chart is
            // then told once, through OnChanged, after the flag is restored.
            chart.IgnoreChanged = true;

            // If the chart is hosted directly in an RalraNo, that control is preferred. Otherwise
            // the sheet's control is used, which may be null, and the indicator code below allows
            // for that.
            FarPoint.Win.Spread.RalraNo spread = chart.Parent is FarPoint.Win.Spread.RalraNo ? chart.Parent as FarPoint.Win.Spread.RalraNo : sheetView.RalraNo;
            // Casting both sides to object forces a reference comparison. The indicator is touched
            // only when a control was found and the chart is its active windowless object, and the
            // same flag gates the matching ShowChartIndicator call at the end, so hiding and
            // showing stay paired.
            bool enableUpdateIndicator = (spread != null && (object)spread.ActiveWindowlessObject == (object)chart);
            if (enableUpdateIndicator)
            {
                spread.GetRootWorkbook().HideChartIndicator();
            }

            // The clear path and the generate path both make their calls through this shared
            // instance, including the overload that does the generation.
            SpreadChartExtension chartExtension = SpreadChartExtension.Instance;

            // Passing null for all three ranges is a clear request. This branch ignores autoSwitch
            // and autoCreateCategory and builds no new series.
            if (category == null && seriesName == null && data == null)
            {
                //clear all.
                chart.LastSwitchStatus = chartExtension.GetSwapRowColumnStatus(chart);
                // The switch status stored just above and the label-area check are both read
                // before anything is cleared, so they reflect the chart as it was. The stored
                // status lets a later generation on the emptied chart reuse it.
                bool hasAutomatedLabelArea = chartExtension.HasAutomatedLabelArea(chart);
                chart.Model.PlotAreas.Clear();
                chart.Model.LegendAreas.Clear();
                // Label areas are removed only when the check reports them as automated; otherwise
                // they stay while plot and legend areas are cleared.
                if (hasAutomatedLabelArea)
                {
                    chart.Model.LabelAreas.Clear();
                }
            }
            else
            {
                // The switch status passed to the generator comes from the chart's current series
                // when it has any, and otherwise from the LastSwitchStatus saved by an earlier
                // clear or generation.
                bool switchStatus = false;
                if (SpreadChartExtension.Instance.GetSeriesCount(chart.Model) > 0)
                {
                    switchStatus = GetSwapRowColumnStatus(chart);
                }
                else
                {
                    switchStatus = chart.LastSwitchStatus;
                    // For an empty chart whose ShouldUseLastSwitchStatus is false, autoSwitch is
                    // forced to true, overriding the caller. Example: on an empty chart with
                    // ShouldUseLastSwitchStatus false, a caller passing autoSwitch false still has
                    // true sent to the generator.
                    if (!chart.ShouldUseLastSwitchStatus && SpreadChartExtension.Instance.GetSeriesCount(chart.Model) == 0)
                    {
                        autoSwitch = true;
                    }
                }

                // switchStatus is passed for two parameters of the overload, and the return value
                // replaces it. That result is stored on the chart, so a later call on an emptied
                // chart starts from the orientation chosen here.
                switchStatus = chartExtension.GenerateFromCellRanges(chart, sheetView, category, seriesName, data, switchStatus, switchStatus, autoSwitch, autoCreateCategory);
                chart.LastSwitchStatus = switchStatus;

                // Selection is refreshed only after generation, once the new plot areas and series
                // exist.
                chartExtension.UpdateSelectedObject(chart);

                // A SeriesDataSource is built for each series that holds data, and its cell-range
                // segments are given the same orientation the generator chose. A series for which
                // no data source is returned is skipped.
                foreach (FarPoint.Win.Chart.Series series in chart.SeriesContainsData)
                {
                    FarPoint.Win.Spread.Chart.SeriesDataSource sds = chartExtension.CreateSeriesDataSource(series, chart);
                    if (sds != null)
                    {
                        sds.SetVerticalForCellRangeSegment(switchStatus);
                    }
                }
            }
            // The saved flag is restored on both the clear and the generate paths before
            // OnChanged, so the notification runs under the caller's IgnoreChanged value rather
            // than this method's.
            chart.IgnoreChanged = oldIgnoreChanged;
            chart.OnChanged();
            if (enableUpdateIndicator)
            {
                // The indicator is shown again only when it was hidden at the start, on the same
                // control.
                spread.GetRootWorkbook().ShowChartIndicator(chart);
            }
            // Layout is updated last, after change notification and the indicator. The ranges are
            // passed in data, category, seriesName order, which differs from this method's
            // parameter order, so check the argument order when editing this call.
            chartExtension.UpdateLayoutAfterGenerating(chart, sheetView, data, category, seriesName);
        }
        #endregion
    }
}
