/*
 * Fills in the unset settings of one axis option from a shared parallel-axis option, so the axis's
 * own values always take precedence. Most scalar fields are copied only when the axis value is
 * null and the shared value is not. The major and minor units are copied as a whole. The shared
 * rules are added on every call. Each style group goes through one of three helpers: text and
 * label styles are rebuilt as new objects, while plain styles and padding are edited in place. The
 * method changes axisOption and returns nothing.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelAxisOptionExtension
    {
        /// <summary>
        /// Both arguments are read directly, along with their majorUnit, minorUnit and rules and
        /// their plain and label style members, so none of these may be null.
        /// </summary>
        public static void _mergeFromParallelAxisOption(IAxisOption axisOption, IParallelAxisOption parallelAxisOption)
        {
            // Every plain field below follows this pattern. For example, an axis min of null and a
            // shared min of 0 gives 0, while an axis min of 5 keeps 5.
            if (axisOption.axisLine == null && parallelAxisOption.axisLine != null) {
                axisOption.axisLine = parallelAxisOption.axisLine;
            }

            if (axisOption.dateMode == null && parallelAxisOption.dateMode != null) {
                axisOption.dateMode = parallelAxisOption.dateMode;
            }

            if (axisOption.labelTemplate == null && parallelAxisOption.labelTemplate != null) {
                axisOption.labelTemplate = parallelAxisOption.labelTemplate;
            }

            if (axisOption.labels == null && parallelAxisOption.labels != null) {
                axisOption.labels = parallelAxisOption.labels;
            }

            if (axisOption.logBase == null && parallelAxisOption.logBase != null) {
                axisOption.logBase = parallelAxisOption.logBase;
            }

            if (axisOption.majorTickSize == null && parallelAxisOption.majorTickSize != null) {
                axisOption.majorTickSize = parallelAxisOption.majorTickSize;
            }

            if (axisOption.majorTicks == null && parallelAxisOption.majorTicks != null) {
                axisOption.majorTicks = parallelAxisOption.majorTicks;
            }

            // A unit is copied only as a whole: the axis unit must have neither part set, and the
            // shared unit must have at least one part set, or nothing is copied.
            if (axisOption.majorUnit.dateMode == null && axisOption.majorUnit.value == null) {
                if (parallelAxisOption.majorUnit.dateMode != null || parallelAxisOption.majorUnit.value != null) {
                    axisOption.majorUnit = parallelAxisOption.majorUnit;
                }
            }

            if (axisOption.minorTickSize == null && parallelAxisOption.minorTickSize != null) {
                axisOption.minorTickSize = parallelAxisOption.minorTickSize;
            }

            if (axisOption.minorTicks == null && parallelAxisOption.minorTicks != null) {
                axisOption.minorTicks = parallelAxisOption.minorTicks;
            }

            // Under the same whole-unit rule, an axis minorUnit whose value is set but whose
            // dateMode is null stays unchanged and does not take the shared dateMode.
            if (axisOption.minorUnit.dateMode == null && axisOption.minorUnit.value == null) {
                if (parallelAxisOption.minorUnit.dateMode != null || parallelAxisOption.minorUnit.value != null) {
                    axisOption.minorUnit = parallelAxisOption.minorUnit;
                }
            }

            if (axisOption.max == null && parallelAxisOption.max != null) {
                axisOption.max = parallelAxisOption.max;
            }

            if (axisOption.min == null && parallelAxisOption.min != null) {
                axisOption.min = parallelAxisOption.min;
            }

            if (axisOption.overlappingLabels == null && parallelAxisOption.overlappingLabels != null) {
                axisOption.overlappingLabels = parallelAxisOption.overlappingLabels;
            }

            if (axisOption.reversed == null && parallelAxisOption.reversed != null) {
                axisOption.reversed = parallelAxisOption.reversed;
            }

            // Unlike the other fields, rules are not a fallback: the shared rules are passed to
            // unshift on every call, whatever the axis already holds, so running the merge twice
            // on one axis adds them twice.
            axisOption.rules.unshift(parallelAxisOption.rules.toArray());

            if (axisOption.scale == null && parallelAxisOption.scale != null) {
                axisOption.scale = parallelAxisOption.scale;
            }

            if (axisOption.scrollbarVisible == null && parallelAxisOption.scrollbarVisible != null) {
                axisOption.scrollbarVisible = parallelAxisOption.scrollbarVisible;
            }

            if (axisOption.title == null && parallelAxisOption.title != null) {
                axisOption.title = parallelAxisOption.title;
            }

            if (axisOption.useActualMax == null && parallelAxisOption.useActualMax != null) {
                axisOption.useActualMax = parallelAxisOption.useActualMax;
            }

            if (axisOption.useActualMin == null && parallelAxisOption.useActualMin != null) {
                axisOption.useActualMin = parallelAxisOption.useActualMin;
            }

            if (axisOption.format == null && parallelAxisOption.format != null) {
                axisOption.format = parallelAxisOption.format;
            }



            if (axisOption.viewSize == null && parallelAxisOption.viewSize != null) {
                axisOption.viewSize = parallelAxisOption.viewSize;
            }

            if (axisOption.position == null && parallelAxisOption.position != null) {
                axisOption.position = parallelAxisOption.position;
            }

            // Hover and text styles use the text-style merge, label and title styles use the
            // label-style merge, and the stroke and fill styles use the in-place merge; each
            // result is assigned back to the axis.
            axisOption.hoverStyle = _mergerTextStyleOption(axisOption.hoverStyle, parallelAxisOption.hoverStyle);

            axisOption.style = _mergerStyleOption(axisOption.style, parallelAxisOption.style);
            axisOption.labelStyle = _mergerLabelStyleOption(axisOption.labelStyle, parallelAxisOption.labelStyle);
            axisOption.textStyle = _mergerTextStyleOption(axisOption.textStyle, parallelAxisOption.textStyle);
            axisOption.minorTickStyle = _mergerStyleOption(axisOption.minorTickStyle, parallelAxisOption.minorTickStyle);
            axisOption.lineStyle = _mergerStyleOption(axisOption.lineStyle, parallelAxisOption.lineStyle);
            axisOption.titleStyle = _mergerLabelStyleOption(axisOption.titleStyle, parallelAxisOption.titleStyle);
            axisOption.majorTickStyle = _mergerStyleOption(axisOption.majorTickStyle, parallelAxisOption.majorTickStyle);
        }

        /// <summary>
        /// Returns a fresh _TextStyleOption and edits neither input. The shared style is applied
        /// first and the axis style second, so swapping the two calls changes which side is merged
        /// last.
        /// </summary>
        static ITextStyleOption _mergerTextStyleOption(ITextStyleOption option, ITextStyleOption a)
        {
            var textStyleOption = new _TextStyleOption();
            textStyleOption._mergeToInternalTextStyleOption(a);
            textStyleOption._mergeToInternalTextStyleOption(option);

            return textStyleOption;
        }

        /// <summary>
        /// Follows the same order as the text-style merge, but then merges padding separately; it
        /// reads option.padding and a.padding directly, so both label styles must be non-null.
        /// </summary>
        static ILabelStyleOption _mergerLabelStyleOption(ILabelStyleOption option, ILabelStyleOption a)
        {
            var labelStyleOption = new _LabelStyleOption();
            labelStyleOption._mergeToInternalTextStyleOption(a);
            labelStyleOption._mergeToInternalTextStyleOption(option);
            labelStyleOption.padding = _mergerPaddingOption(option.padding, a.padding);
            return labelStyleOption;
        }

        /// <summary>
        /// Returns null only when both paddings are null, and returns whichever one is present when
        /// only one is. Otherwise it edits and returns dest itself, so the axis label style keeps
        /// its own padding object.
        /// </summary>
        static IPaddingOption _mergerPaddingOption(IPaddingOption dest, IPaddingOption source)
        {
            if (dest == null && source == null)
                return null;
            if (dest == null)
                return source;
            if (source == null)
                return dest;


            // A side counts as unset only when it is a Number of exactly 0. For example, dest left
            // 0 and source left 5 gives 5, while dest right 3 stays 3; an explicit zero on the
            // axis is therefore also replaced.
            if (dest.left.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number && dest.left.value == 0)
            {
                dest.left = source.left;
            }

            if (dest.right.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number && dest.right.value == 0)
            {
                dest.right = source.right;
            }

            if (dest.top.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number && dest.top.value == 0)
            {
                dest.top = source.top;
            }

            if (dest.bottom.type == global::GrapeCity.DataVisualization.Options.ValueOptionType.Number && dest.bottom.value == 0)
            {
                dest.bottom = source.bottom;
            }

            return dest;
        }

        /// <summary>
        /// Fills each null stroke or fill field of option from a and returns option itself, changed
        /// in place; both arguments must be non-null.
        /// </summary>
        static IStyleOption _mergerStyleOption(IStyleOption option, IStyleOption a)
        {
            if (option.stroke == null && a.stroke != null)
            {
                option.stroke = a.stroke;
            }

            if (option.strokeWidth == null && a.strokeWidth != null)
            {
                option.strokeWidth = a.strokeWidth;
            }

            if (option.strokeDasharray == null && a.strokeDasharray != null)
            {
                option.strokeDasharray = a.strokeDasharray;
            }

            if (option.fill == null && a.fill != null)
            {
                option.fill = a.fill;
            }

            if (option.fillOpacity == null && a.fillOpacity != null)
            {
                option.fillOpacity = a.fillOpacity;
            }

            if (option.strokeOpacity == null && a.strokeOpacity != null)
            {
                option.strokeOpacity = a.strokeOpacity;
            }

            return option;
        }
    }
}
