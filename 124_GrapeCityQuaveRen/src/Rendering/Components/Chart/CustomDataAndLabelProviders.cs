/*
 * Turns chart values into label text. FormattableProvider finds a text layout service once through
 * the chart's GetService and formats values through it. It prefers IExtendedFormattingService,
 * which also receives the chart's Style. CategoryLabelProvider labels category positions, climbing
 * to parent members for outer grouping levels. DataPointLabelProvider builds the data-label text
 * of one point in one series.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Text;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

// Connects the model classes used in rendering charts with the standard drawing engine

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal abstract class FormattableProvider
    {
        protected readonly IChart Owner;
        private ITextLayoutService _textLayoutService;
        /// <summary>
        /// Set when GetService returns no service, so later FormatValue calls skip the lookup and
        /// use plain ToString.
        /// </summary>
        private bool _failedToGetTextLayoutService;

        protected FormattableProvider(IChart chart)
        {
            Owner = chart;
        }

        protected string FormatValue(object value, string format)
        {
            if (_textLayoutService == null && !_failedToGetTextLayoutService)
            {
                var service = (ITextLayoutService)Owner.GetService(typeof(ITextLayoutService));
                if (service == null)
                {
                    _failedToGetTextLayoutService = true;
                }
                else
                {
                    // The service from GetService is not used for formatting itself; the
                    // chart-specific service it returns for Owner is kept for all later calls.
                    _textLayoutService = service.GetTextLayoutService(Owner);
                }
            }

            if (_textLayoutService == null)
            {
                // With no layout service the format string is ignored; a null value gives "".
                return value?.ToString() ?? string.Empty;
            }

            var service1 = _textLayoutService as IExtendedFormattingService;
            if (service1 != null)
            {
                return service1.Format(value, Owner.Style, format);
            }
            return _textLayoutService.Format(value, format);
        }
    }

    internal sealed class CategoryLabelProvider : FormattableProvider, ILabelProvider
    {
        private readonly string _labelFormat;

        public CategoryLabelProvider(IChart chart, string labelFormat) : base(chart)
        {
            _labelFormat = labelFormat;
        }

        public string GetLabel(int pointIndex, int groupLevel)
        {
            // A position outside the member list is labelled with its own number, e.g. "7".
            if (pointIndex < 0 || pointIndex >= Owner.PlainCategoryMembers.Length)
                return pointIndex.ToString(CultureInfo.CurrentCulture);

            var member = Owner.PlainCategoryMembers[pointIndex];
            // groupLevel 0 labels the member itself, and each further level steps to Parent, so
            // groupLevel 2 uses the grandparent's label.
            while (groupLevel-- > 0)
                member = member.Parent;

            return FormatValue(member.LabelValue, _labelFormat);
        }

        public string Format => _labelFormat;

        /// <summary>
        /// One fewer than the number of category groupings, and never negative: 3 groupings give 2
        /// levels, while 0 or 1 grouping give 0.
        /// </summary>
        public int LevelCount => Math.Max(0, Owner.CategoryGroupingsCount - 1);
    }

    internal sealed class DataPointLabelProvider : FormattableProvider, IDataPointNameProvider
    {
        private readonly int _plainSeriesIndex;
        private readonly int _dataValueIndexY;

        public DataPointLabelProvider(IChart owner, IChartData chartData, int plainSeriesIndex, int dataValueIndexY) : base(owner)
        {
            _plainSeriesIndex = plainSeriesIndex;
            _dataValueIndexY = dataValueIndexY;
        }

        public object GetPointName(int index)
        {
            var dataPoint = Owner.DataPointCollection[_plainSeriesIndex, index];
            // Hidden labels, and labels whose text is empty, produce "".
            var labelStr = string.Empty;
            if (dataPoint.DataLabel.Visible)
            {
                var labelValue = dataPoint.DataLabel.Value;
                // An explicit DataLabel.Value takes precedence; otherwise the point's Y data value
                // is shown.
                var label = string.IsNullOrEmpty(labelValue) ? dataPoint.DataValues[_dataValueIndexY] : labelValue;
                if (label != null && label.ToString() != string.Empty)
                {
                    var format = dataPoint.DataLabel.Style.Format;
                    if (format != null && format.Length > 0)
                    {
                        // With a format, the label is first converted to DateTime or double so
                        // that date and numeric format strings apply. A label that cannot be
                        // converted, such as the text "n/a" under format "N2", leaves the result
                        // as "".
                        try
                        {
                            if (label.GetType() == typeof(DateTime) || label.GetType() == typeof(TimeSpan))
                                labelStr = FormatValue(Convert.ToDateTime(label), format);
                            else
                                labelStr = FormatValue(Convert.ToDouble(label), format);
                        }
                        catch (InvalidCastException) { }
                        catch (FormatException) { }
                    }
                    else
                    {
                        // Without a format, the raw value is passed on with an empty format
                        // string.
                        labelStr = FormatValue(label, string.Empty);
                    }
                }
            }
            return labelStr;
        }
    }
}
