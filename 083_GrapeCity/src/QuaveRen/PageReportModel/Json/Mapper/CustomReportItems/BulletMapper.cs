/*
 * Converts a bullet graph between its design-model object and a generic custom report item that
 * stores its settings as named custom properties. Building the report item copies common report
 * item data, sets the type, then writes one property per bullet setting, plus the range bounds and
 * their count. The reverse direction creates a design bullet, copies common data, and assigns each
 * setting whose property it finds. Both directions use the same property-name constants, so a name
 * must match on both sides.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper.CustomReportItems
{
    internal static class BulletMapper
    {
        /// <summary>
        /// Property names under which each bullet setting is written and later looked up; the
        /// reading side finds a value only under the exact name used when writing.
        /// </summary>
        private const string WorstValueName = "bullet:Min";
        private const string BestValueName = "bullet:Max";
        private const string ValueName = "bullet:Value";
        private const string TargetValueName = "bullet:MarkerValue";
        private const string Range1ValueName = "bullet:Ranges[0].Bound";
        private const string Range2ValueName = "bullet:Ranges[1].Bound";
        /// <summary>
        /// Written only when building the report item; the reverse conversion never reads it and
        /// relies on the two fixed range names instead.
        /// </summary>
        private const string RangesCountName = "bullet:Ranges.Count";
        private const string IntervalName = "bullet:Interval";
        private const string TargetLineColorName = "bullet:MarkerValue.LineColor";
        private const string TargetLineWidthName = "bullet:MarkerValue.LineWidth";
        private const string TargetShapeName = "bullet:MarkerShape";
        private const string TickMarksName = "bullet:TickMark";
        private const string TicksLineColorName = "bullet:Ticks.LineColor";
        private const string TicksLineWidthName = "bullet:Ticks.LineWidth";
        private const string ValueColorName = "bullet:Value.LineColor";
        private const string LabelFormatName = "bullet:LabelFormat";
        private const string LabelFontStyleName = "bullet:Labels.FontStyle";
        private const string LabelFontFamilyName = "bullet:Labels.FontFamily";
        private const string LabelFontSizeName = "bullet:Labels.FontSize";
        private const string LabelFontColorName = "bullet:Labels.FontColor";
        private const string ShowLabelsName = "bullet:ShowLabels";
        private const string OrientationName = "bullet:Type";

        internal static CustomReportItem Convert(Design.Bullet bullet)
        {
            // Counts the range boundary properties actually written, so it ends at 0, 1 or 2.
            short ranges = 0;
            var ret = new CustomReportItem();
            // Shared report item data is copied first, before the bullet-specific type and
            // properties are set.
            MapHelper.ConvertReportItem(ret, bullet);
            ret.Type = MapHelper.GetCustomReportItemRomType(bullet.Type);
            // ShowLabels is a non-expression value, so it is turned into its string form and cast
            // to an expression to be stored like the other settings.
            var props = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(WorstValueName,bullet.WorstValue)
                .AddIfNotNullOrEmpty(BestValueName, bullet.BestValue)
                .AddIfNotNullOrEmpty(ValueName, bullet.Value)
                .AddIfNotNullOrEmpty(TargetValueName, bullet.TargetValue)
                .AddIfNotNullOrEmpty(IntervalName, bullet.Interval)
                .AddIfNotNullOrEmpty(TargetLineColorName, bullet.TargetLineColor)
                .AddIfNotNullOrEmpty(TargetLineWidthName, bullet.TargetLineWidth)
                .AddIfNotNullOrEmpty(TargetShapeName,bullet.TargetShape)
                .AddIfNotNullOrEmpty(TickMarksName, bullet.TickMarks)
                .AddIfNotNullOrEmpty(TicksLineColorName, bullet.TicksLineColor)
                .AddIfNotNullOrEmpty(TicksLineWidthName, bullet.TicksLineWidth)
                .AddIfNotNullOrEmpty(ValueColorName, bullet.ValueColor)
                .AddIfNotNullOrEmpty(LabelFormatName, bullet.LabelFormat)
                .AddIfNotNullOrEmpty(LabelFontStyleName, bullet.LabelFontStyle)
                .AddIfNotNullOrEmpty(LabelFontFamilyName, bullet.LabelFontFamily)
                .AddIfNotNullOrEmpty(LabelFontSizeName, bullet.LabelFontSize)
                .AddIfNotNullOrEmpty(LabelFontColorName, bullet.LabelFontColor)
                .AddIfNotNullOrEmpty(ShowLabelsName, (ExpressionInfo)bullet.ShowLabels.ToString())
                .AddIfNotNullOrEmpty(OrientationName, bullet.Orientation);

            // Range boundaries are added outside the chain so that each one written also bumps the
            // count; a null boundary or one that is an empty string is skipped. Example: only
            // Range2Boundary set gives ranges = 1, with the value stored under the index-1 name.
            if (bullet.Range1Boundary!=null && !bullet.Range1Boundary.IsEmptyString)
            {
                props.Add(new CustomPropertyDefinition(Range1ValueName, bullet.Range1Boundary));
                ranges++;
            }

            if (bullet.Range2Boundary != null && !bullet.Range2Boundary.IsEmptyString)
            {
                props.Add(new CustomPropertyDefinition(Range2ValueName, bullet.Range2Boundary));
                ranges++;
            }

            // The count property is written only when at least one boundary was stored; with no
            // boundaries the item has no count property at all.
            if (ranges > 0)
                props.Add(new CustomPropertyDefinition(RangesCountName, (ExpressionInfo)ranges.ToString()));

            // The finished collection is appended to the item's custom properties in one step.
            ret.CustomProperties.AddRange(props);
            return ret;
        }

        /// <summary>
        /// Each property found sets the matching bullet member, and a property that is missing
        /// leaves that member as a new Design.Bullet has it.
        /// </summary>
        internal static Design.Bullet Convert(CustomReportItem reportItem)
        {
            var bullet = new Design.Bullet();
            MapHelper.ConvertReportItem(bullet, reportItem);
            // TargetLineWidth, TicksLineWidth and LabelFontSize go through
            // NormalizeLengthExpression before assignment, while the other values are assigned as
            // stored. ShowLabels is parsed back with ToBoolean, with Defaults.BulletShowLabels
            // passed in.
            reportItem.CustomProperties
                .SetIfNotNull(WorstValueName, ei => bullet.WorstValue=ei)
                .SetIfNotNull(BestValueName, ei => bullet.BestValue=ei)
                .SetIfNotNull(ValueName, ei => bullet.Value=ei)
                .SetIfNotNull(TargetValueName, ei => bullet.TargetValue=ei)
                .SetIfNotNull(Range1ValueName, ei => bullet.Range1Boundary=ei)
                .SetIfNotNull(Range2ValueName, ei => bullet.Range2Boundary=ei)
                .SetIfNotNull(IntervalName, ei => bullet.Interval=ei)
                .SetIfNotNull(TargetLineColorName, ei => bullet.TargetLineColor = ei)
                .SetIfNotNull(TargetLineWidthName, ei => bullet.TargetLineWidth = ei.NormalizeLengthExpression())
                .SetIfNotNull(TargetShapeName, ei => bullet.TargetShape = ei)
                .SetIfNotNull(TickMarksName, ei => bullet.TickMarks = ei)
                .SetIfNotNull(TicksLineColorName, ei => bullet.TicksLineColor = ei)
                .SetIfNotNull(TicksLineWidthName, ei => bullet.TicksLineWidth = ei.NormalizeLengthExpression())
                .SetIfNotNull(ValueColorName, ei => bullet.ValueColor=ei)
                .SetIfNotNull(LabelFormatName, ei => bullet.LabelFormat=ei)
                .SetIfNotNull(LabelFontStyleName, ei => bullet.LabelFontStyle=ei)
                .SetIfNotNull(LabelFontFamilyName, ei => bullet.LabelFontFamily=ei)
                .SetIfNotNull(LabelFontSizeName, ei => bullet.LabelFontSize=ei.NormalizeLengthExpression())
                .SetIfNotNull(LabelFontColorName, ei => bullet.LabelFontColor=ei)
                .SetIfNotNull(ShowLabelsName, ei => bullet.ShowLabels = ei.ToBoolean(Defaults.BulletShowLabels))
                .SetIfNotNull(OrientationName, ei => bullet.Orientation=ei)
                ;
            return bullet;
        }
    }
}
