/*
 * Implements a sparkline report item on top of DataRegionBase and exposes its settings through
 * ISparklineChart. Initialize must run first: it calls the base initializer and reads the type,
 * marker visibility, range visibility and maximum column width once from the property bag. The
 * series, marker colour, range, line style and fill style are resolved on first access instead.
 * They are cached only when the values they depend on are cacheable, so non-cacheable values are
 * read from PropertyBag again on every access. Equality and hashing use the name together with the
 * data scope id.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Tools;
using CustomData = GrapeCity.QuaveRen.Extensibility.Rendering.CustomData;

namespace GrapeCity.QuaveRen.Rendering.Components.Sparkline
{
    internal sealed class SparklineChart : DataRegionBase, ISparklineChart, ICustomReportItem, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem
    {
        private SparklineType _sparklineType;
        private Series _series;
        private bool _markerVisibility;
        private Color? _markerColor;
        private Range _range;
        private bool _rangeVisibility;
        private LineStyle _lineStyle;
        private FillStyle _fillStyle;
        private Length _maxColumnWidth;

        public SparklineChart()
        {
        }

        public override void Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            base.Initialize(dataContext, properties);

            _sparklineType = SparklineType.Line;
            object value = properties.GetValue("sparkline:Type");
            // IsDefined matches strings case-sensitively, so the ignoreCase flag in Enum.Parse
            // does not widen the accepted names; anything unmatched keeps Line.
            if (value != null && Enum.IsDefined(typeof(SparklineType), value))
            {
                _sparklineType = (SparklineType)Enum.Parse(typeof(SparklineType), value.ToString(), true);
            }

            _markerVisibility = true;
            value = properties.GetValue("sparkline:Marker.Visibility");
            if (value != null)
            {
                // For strings, Convert.ToBoolean accepts only true or false, in any letter case,
                // and throws FormatException otherwise.
                _markerVisibility = Convert.ToBoolean(value);
            }

            _rangeVisibility = false;
            value = properties.GetValue("sparkline:RangeVisibility");
            if (value != null)
            {
                _rangeVisibility = Convert.ToBoolean(value);
            }

            // Zero is kept when the property is missing or its text does not form a valid Length.
            _maxColumnWidth = (Length)"0pt";
            value = properties.GetValue("sparkline:MaximumColumnWidth");
            if (value != null)
            {
                Length width = (Length)Convert.ToString(value);
                if (width.IsValid)
                {
                    _maxColumnWidth = width;
                }
            }
        }

        SparklineType ISparklineChart.SparklineType
        {
            get { return _sparklineType; }
        }

        Series ISparklineChart.Series
        {
            get
            {
                // While CustomData is null the getter returns null and tries again on the next
                // access; once built, the series is kept for the object's lifetime.
                if (_series == null && CustomData != null)
                {
                    _series = Series.Create(CustomData.DataRowGroupings);
                }
                return _series;
            }
        }

        bool ISparklineChart.MarkerVisibility
        {
            get { return _markerVisibility; }
        }

        Color ISparklineChart.MarkerColor
        {
            get
            {
                if (_markerColor.HasValue)
                {
                    return _markerColor.Value;
                }

                // A missing colour returns black without caching, so the bag is consulted again on
                // each call.
                object value = PropertyBag.GetValue("sparkline:Marker.Color");
                if (value == null)
                {
                    return Color.Black;
                }

                Color color = ColorExtension.ToColor(Convert.ToString(value), Color.Black);
                if (PropertyExpressionHelper.IsValueCacheable(PropertyBag, "sparkline:Marker.Color"))
                {
                    _markerColor = color;
                }
                return color;
            }
        }

        Range ISparklineChart.Range
        {
            get
            {
                if (_range != null)
                {
                    return _range;
                }

                // Range colours default to a plain gray fill, which the bag's sparkline:Range fill
                // properties override.
                FillStyle fillStyle = FillStyle.Parse(PropertyBag, "sparkline:Range", new FillStyle(GradientType.None, Color.Gray, Color.White));
                bool isCacheable = fillStyle.IsCacheable;

                string propertyName = PropertyExpressionHelper.CombinePropertyName("sparkline:Range", "Min");
                isCacheable &= PropertyExpressionHelper.IsValueCacheable(PropertyBag, propertyName);
                double min = ConvertNumber.ToDouble(PropertyBag.GetValue(propertyName));

                propertyName = PropertyExpressionHelper.CombinePropertyName("sparkline:Range", "Max");
                isCacheable &= PropertyExpressionHelper.IsValueCacheable(PropertyBag, propertyName);
                double max = ConvertNumber.ToDouble(PropertyBag.GetValue(propertyName));

                // The range is cached only if the fill and both bounds are cacheable; for example,
                // a non-cacheable Max makes every access rebuild the range.
                Range range = new Range(min, max, fillStyle);
                if (isCacheable)
                {
                    _range = range;
                }
                return range;
            }
        }

        bool ISparklineChart.RangeVisibility
        {
            get { return _rangeVisibility; }
        }

        LineStyle ISparklineChart.LineStyle
        {
            get
            {
                if (_lineStyle != null)
                {
                    return _lineStyle;
                }

                // The default line is black at the 1pt default width, and its values apply when
                // the bag has no line colour or width.
                LineStyle defaultValue = new LineStyle(Color.Black);
                LineStyle lineStyle = LineStyle.Parse(PropertyBag, "sparkline:ChartStyle", defaultValue);
                if (lineStyle.IsCacheable)
                {
                    _lineStyle = lineStyle;
                }
                return lineStyle;
            }
        }

        FillStyle ISparklineChart.FillStyle
        {
            get
            {
                if (_fillStyle != null)
                {
                    return _fillStyle;
                }

                // Reads the same sparkline:ChartStyle prefix as the line style, with a black,
                // non-gradient default fill.
                FillStyle defaultValue = new FillStyle(GradientType.None, Color.Black, Color.White);
                FillStyle fillStyle = FillStyle.Parse(PropertyBag, "sparkline:ChartStyle", defaultValue);
                if (fillStyle.IsCacheable)
                {
                    _fillStyle = fillStyle;
                }
                return fillStyle;
            }
        }

        Length ISparklineChart.MaximumColumnWidth
        {
            get { return _maxColumnWidth; }
        }

        CustomData ICustomReportItem.CustomData
        {
            get { return CustomData; }
        }

        /// <summary>
        /// Sparklines supply no data element value, and an empty string is returned rather than
        /// null.
        /// </summary>
        string ICustomReportItem.DataElementValue
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Hashes the same name and data scope id that Equals compares, so equal charts always get
        /// the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name + "." + DataScope.Id.ToString()).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            SparklineChart other = obj as SparklineChart;
            if (other == null)
            {
                return false;
            }
            if (other.Name == Name)
            {
                return other.DataScope.Id == DataScope.Id;
            }
            return false;
        }
    }
}
