/*
 * Plain data holders for chart settings, with no behavior of their own: ChartOptions2 nests an
 * AxisScalePair of primary and secondary AxisScale bounds and a SeriesOptions that pairs a
 * SeriesSpec, with its DataPoint list, with AxisOptions. Each numeric and boolean setting is
 * nullable, so it can stay unset (null) apart from an explicit zero or false. The auto-properties
 * do no checking, so a Minimum larger than Maximum is stored as given.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ChartOptions2
    {
        public StringHolder Layout { get; set; }

        public AxisScalePair Scales { get; set; }

        public SeriesOptions Series { get; set; }

        public bool? IsVisible { get; set; }
    }

    internal class AxisScalePair
    {
        public AxisScale Primary { get; set; }

        public AxisScale Secondary { get; set; }
    }

    internal class AxisScale
    {
        public double? Minimum { get; set; }

        public double? Maximum { get; set; }

        public double? MajorUnit { get; set; }

        public double? MinorUnit { get; set; }
    }

    internal class SeriesOptions
    {
        public SeriesSpec Series { get; set; }

        public AxisOptions Axis { get; set; }
    }

    internal class SeriesSpec
    {
        public string Name { get; set; }

        public double? Size { get; set; }

        public string Format { get; set; }

        public bool? Enabled { get; set; }

        public int? Order { get; set; }

        public int? Count { get; set; }

        public double? Ratio { get; set; }

        /// <summary>
        /// Exposed as IReadOnlyList, so code reading this property cannot add or remove entries
        /// through it, though the list assigned here may itself be a mutable list.
        /// </summary>
        public IReadOnlyList<DataPoint> Points { get; set; }
    }

    internal class DataPoint
    {
        public string Label { get; set; }

        public double? Low { get; set; }

        public double? High { get; set; }
    }

    internal class RangePoint
    {
        public string Caption { get; set; }

        public double? Start { get; set; }

        public double? End { get; set; }
    }

    internal class AxisOptions
    {
        public double? Gap { get; set; }

        public string Title { get; set; }

        public double? Minimum { get; set; }

        public double? Maximum { get; set; }

        public string Format { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }
    }
}
