/*
 * Converts a bullet design item to and from a generic custom report item, whose bullet settings
 * are kept as named custom properties. Both directions use the same private name constants, so
 * changing a key here changes what is written and what is read back. ToCustomReportItem copies the
 * shared report item settings, maps the type, then appends one property per bullet setting, plus
 * up to two range bounds and their count. FromCustomReportItem copies the shared settings back and
 * assigns each setting whose property is present, normalizing the length-valued ones on the way
 * in.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{ 
    /// <summary>
    /// Handler converter for the bullet item type.
    /// </summary>
    internal static class BulletMapper
    {
        #region Property definition constants
        /// <summary>
        /// Keys do not always match the bullet property names: Min and Max carry WorstValue and
        /// BestValue, MarkerValue carries TargetValue, and Type carries Orientation.
        /// </summary>
        private const string Min = "bullet:Min";
        private const string Max = "bullet:Max";
        private const string Value = "bullet:Value";
        private const string MarkerValue = "bullet:MarkerValue";
        /// <summary>
        /// Index 0 holds Range1Boundary and index 1 holds Range2Boundary, whichever of them is
        /// actually set.
        /// </summary>
        private const string RangeBound0 = "bullet:Ranges[0].Bound";
        private const string RangeBound1 = "bullet:Ranges[1].Bound";
        private const string RangesCount = "bullet:Ranges.Count";
        private const string Interval = "bullet:Interval";
        private const string MarkerValueLineColor = "bullet:MarkerValue.LineColor";
        private const string MarkerValueLineWidth = "bullet:MarkerValue.LineWidth";
        private const string MarkerShape = "bullet:MarkerShape";
        private const string TickMark = "bullet:TickMark";
        private const string TicksLineColor = "bullet:Ticks.LineColor";
        private const string TicksLineWidth = "bullet:Ticks.LineWidth";
        private const string ValueLineColor = "bullet:Value.LineColor";
        private const string LabelFormat = "bullet:LabelFormat";
        private const string LabelsFontStyle = "bullet:Labels.FontStyle";
        private const string LabelsFontFamily = "bullet:Labels.FontFamily";
        private const string LabelsFontSize = "bullet:Labels.FontSize";
        private const string LabelsFontColor = "bullet:Labels.FontColor";
        private const string ShowLabels = "bullet:ShowLabels";
        private const string Type = "bullet:Type";
        #endregion
        /// <summary>
        /// Converts the bullet to a custom report item.
        /// </summary>
        /// <param name="bullet">The bullet to convert.</param>
        internal static CustomReportItem ToCustomReportItem(Bullet bullet)
        {
            // Counts the range bound properties actually written, so it ends at 0, 1 or 2.
            var rangesCount = 0;
            var reportItem = new CustomReportItem();
            // The shared report item settings are copied first, and the item type is then set from
            // the bullet's own type.
            CustomReportItemConverter.ConvertReportItem(reportItem, bullet);
            reportItem.Type = CustomReportItemConverter.GetCustomReportItemRomType(bullet.Type);
            var cp = new CustomPropertyDefinitionCollection();
            // Calls chain on the returned collection. ShowLabels is sent as its ToString text,
            // which the read side parses back with ToBoolean.
            cp.AddIfNotNullOrEmpty(Min, bullet.WorstValue)
                .AddIfNotNullOrEmpty(Max, bullet.BestValue)
                .AddIfNotNullOrEmpty(Value, bullet.Value)
                .AddIfNotNullOrEmpty(MarkerValue, bullet.TargetValue)
                .AddIfNotNullOrEmpty(Interval, bullet.Interval)
                .AddIfNotNullOrEmpty(MarkerValueLineColor, bullet.TargetLineColor)
                .AddIfNotNullOrEmpty(MarkerValueLineWidth, bullet.TargetLineWidth)
                .AddIfNotNullOrEmpty(MarkerShape, bullet.TargetShape)
                .AddIfNotNullOrEmpty(TickMark, bullet.TickMarks)
                .AddIfNotNullOrEmpty(TicksLineColor, bullet.TicksLineColor)
                .AddIfNotNullOrEmpty(TicksLineWidth, bullet.TicksLineWidth)
                .AddIfNotNullOrEmpty(ValueLineColor, bullet.ValueColor)
                .AddIfNotNullOrEmpty(LabelFormat, bullet.LabelFormat)
                .AddIfNotNullOrEmpty(LabelsFontStyle, bullet.LabelFontStyle)
                .AddIfNotNullOrEmpty(LabelsFontFamily, bullet.LabelFontFamily)
                .AddIfNotNullOrEmpty(LabelsFontSize, bullet.LabelFontSize)
                .AddIfNotNullOrEmpty(LabelsFontColor, bullet.LabelFontColor)
                .AddIfNotNullOrEmpty(ShowLabels, bullet.ShowLabels.ToString())
                .AddIfNotNullOrEmpty(Type, bullet.Orientation);
            // Range bounds are added directly rather than through the chain, so each bound that is
            // kept can be counted; a null bound or one whose IsEmptyString is true is skipped.
            if (bullet.Range1Boundary != null && !bullet.Range1Boundary.IsEmptyString)
            {
                cp.Add(new CustomPropertyDefinition(RangeBound0, bullet.Range1Boundary));
                rangesCount++;
            }
            // Each bound keeps its own index whether or not the other bound exists. For example,
            // with only Range2Boundary set, Ranges[1].Bound is written and the count is 1.
            if (bullet.Range2Boundary != null && !bullet.Range2Boundary.IsEmptyString)
            {
                cp.Add(new CustomPropertyDefinition(RangeBound1, bullet.Range2Boundary));
                rangesCount++;
            }
            // With neither bound set, no count property is written at all, rather than a count of
            // zero.
            if (rangesCount > 0)
            {
                cp.Add(new CustomPropertyDefinition(RangesCount, rangesCount.ToString()));
            }
            // The new properties are appended after any the item already holds.
            reportItem.CustomProperties.AddRange(cp);
            return reportItem;
        }
        /// <summary>
        /// Converts the custom report item to a bullet
        /// </summary>
        /// <param name="reportItem">The custom report item to convert.</param>
        internal static Bullet FromCustomReportItem(CustomReportItem reportItem)
        {
            var bullet = new Bullet();
            CustomReportItemConverter.ConvertReportItem(bullet, reportItem);
            // Each setter runs only when its named property is found, so absent settings keep the
            // defaults of a new Bullet. The Ranges.Count key is not read here; each bound is
            // restored from its own key.
            reportItem.CustomProperties
                .SetIfNotNull(Min, ei => bullet.WorstValue = ei)
                .SetIfNotNull(Max, ei => bullet.BestValue = ei)
                .SetIfNotNull(Value, ei => bullet.Value = ei)
                .SetIfNotNull(MarkerValue, ei => bullet.TargetValue = ei)
                .SetIfNotNull(RangeBound0, ei => bullet.Range1Boundary = ei)
                .SetIfNotNull(RangeBound1, ei => bullet.Range2Boundary = ei)
                .SetIfNotNull(Interval, ei => bullet.Interval = ei)
                .SetIfNotNull(MarkerValueLineColor, ei => bullet.TargetLineColor = ei)
                .SetIfNotNull(MarkerValueLineWidth, ei => bullet.TargetLineWidth = LengthExpressionNormalizer.NormalizeLengthExpression(ei))
                .SetIfNotNull(MarkerShape, ei => bullet.TargetShape = ei)
                .SetIfNotNull(TickMark, ei => bullet.TickMarks = ei)
                .SetIfNotNull(TicksLineColor, ei => bullet.TicksLineColor = ei)
                .SetIfNotNull(TicksLineWidth, ei => bullet.TicksLineWidth = LengthExpressionNormalizer.NormalizeLengthExpression(ei))
                .SetIfNotNull(ValueLineColor, ei => bullet.ValueColor = ei)
                .SetIfNotNull(LabelFormat, ei => bullet.LabelFormat = ei)
                .SetIfNotNull(LabelsFontStyle, ei => bullet.LabelFontStyle = ei)
                .SetIfNotNull(LabelsFontFamily, ei => bullet.LabelFontFamily = ei)
                .SetIfNotNull(LabelsFontSize, ei => bullet.LabelFontSize = LengthExpressionNormalizer.NormalizeLengthExpression(ei))
                .SetIfNotNull(LabelsFontColor, ei => bullet.LabelFontColor = ei)
                .SetIfNotNull(ShowLabels, ei => bullet.ShowLabels = ei.ToBoolean(ReportDefaults.BulletShowLabels))
                .SetIfNotNull(Type, ei => bullet.Orientation = ei);

            return bullet;
        }
    }
}
