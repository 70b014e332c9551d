/*
 * Maps a bullet report item between its design form (Bullet) and the page-report CustomReportItem,
 * where each bullet setting is stored as a named custom property. ToCustomReportItem copies the
 * shared report item data, then writes each setting under the "bullet:" name constants. It
 * finishes with the two range boundaries and a derived range count. ToBullet reads the same names
 * back out of the item's CustomProperties with SetIfNotNullAndRemove. Only after that does it copy
 * the shared data, so the two methods rely on this name table staying identical in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Both conversion methods key every property on these constant names, so renaming one breaks
    /// round-tripping of that setting in both directions.
    /// </summary>
    internal static class BulletConverter
    {
        private const string WorstValueName = "bullet:Min";
        private const string BestValueName = "bullet:Max";
        private const string ValueName = "bullet:Value";
        private const string TargetValueName = "bullet:MarkerValue";
        private const string Range1ValueName = "bullet:Ranges[0].Bound";
        private const string Range2ValueName = "bullet:Ranges[1].Bound";
        /// <summary>
        /// Not a bullet setting: it is computed from how many range boundaries were written, and
        /// ToBullet reads it only to take it out of the collection.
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

        /// <summary>
        /// Fills a fresh CustomReportItem from the bullet: shared item data first, then the type,
        /// the accessible description, and the per-setting properties.
        /// </summary>
        internal static CustomReportItem ToCustomReportItem(Bullet bullet)
        {
            var rangesCount = 0;
            var customReportItem = new CustomReportItem();
            ReportConverter.ConvertReportItem(customReportItem, bullet);
            // The type is taken from bullet.Type through GetCustomReportItemRomType, so the item
            // can later be routed back to BulletConverter by its type name.
            customReportItem.Type = ReportConverter.GetCustomReportItemRomType(bullet.Type);
            // A null description is replaced by the expression empty string, so the item never
            // carries a null description.
            customReportItem.AccessibleDescription = bullet.AccessibleDescription ?? Enterprise.Data.Expressions.ExpressionInfo.EmptyString;

            var customProperties = new CustomPropertyDefinitionCollection();
            customProperties
                .AddIfNotNullOrEmpty(WorstValueName, bullet.WorstValue)
                .AddIfNotNullOrEmpty(BestValueName, bullet.BestValue)
                .AddIfNotNullOrEmpty(ValueName, bullet.Value)
                .AddIfNotNullOrEmpty(TargetValueName, bullet.TargetValue)
                .AddIfNotNullOrEmpty(IntervalName, bullet.Interval)
                .AddIfNotNullOrEmpty(TargetLineColorName, bullet.TargetLineColor)
                .AddIfNotNullOrEmpty(TargetLineWidthName, bullet.TargetLineWidth)
                .AddIfNotNullOrEmpty(TargetShapeName, bullet.TargetShape)
                .AddIfNotNullOrEmpty(TickMarksName, bullet.TickMarks)
                .AddIfNotNullOrEmpty(TicksLineColorName, bullet.TicksLineColor)
                .AddIfNotNullOrEmpty(TicksLineWidthName, bullet.TicksLineWidth)
                .AddIfNotNullOrEmpty(ValueColorName, bullet.ValueColor)
                .AddIfNotNullOrEmpty(LabelFormatName, bullet.LabelFormat)
                .AddIfNotNullOrEmpty(LabelFontStyleName, bullet.LabelFontStyle)
                .AddIfNotNullOrEmpty(LabelFontFamilyName, bullet.LabelFontFamily)
                .AddIfNotNullOrEmpty(LabelFontSizeName, bullet.LabelFontSize)
                .AddIfNotNullOrEmpty(LabelFontColorName, bullet.LabelFontColor)
                .AddIfNotNullOrEmpty(ShowLabelsName, bullet.ShowLabels.ToString())
                .AddIfNotNullOrEmpty(OrientationName, bullet.Orientation);

            // Boundaries are checked here for null or an empty-string expression, and each one
            // written raises rangesCount. Example: both set gives two entries then a count of "2";
            // only Range2 set gives its entry and a count of "1".
            if (bullet.Range1Boundary != null && !bullet.Range1Boundary.IsEmptyString)
            {
                // Values have to be added to the collection in the order from ranges
                customProperties.Add(new CustomPropertyDefinition(Range1ValueName, bullet.Range1Boundary));
                rangesCount++;
            }
            if (bullet.Range2Boundary != null && !bullet.Range2Boundary.IsEmptyString)
            {
                // Values have to be added to the collection in the order from ranges
                customProperties.Add(new CustomPropertyDefinition(Range2ValueName, bullet.Range2Boundary));
                rangesCount++;
            }
            // With no boundaries no count entry is written at all, rather than a count of "0".
            if (rangesCount > 0)
            {
                customProperties.Add(new CustomPropertyDefinition(RangesCountName, rangesCount.ToString()));
            }
            customReportItem.CustomProperties.AddRange(customProperties);
            return customReportItem;
        }

        /// <summary>
        /// Builds a Bullet from the custom item by reading each known property name into the
        /// matching setting; the calls work on the passed item's own CustomProperties collection.
        /// </summary>
        internal static Bullet ToBullet(CustomReportItem customReportItem)
        {
            var bullet = new Bullet
            {
                AccessibleDescription = customReportItem.AccessibleDescription
            };
            customReportItem.CustomProperties
                .SetIfNotNullAndRemove(WorstValueName, a => bullet.WorstValue = a)
                .SetIfNotNullAndRemove(BestValueName, a => bullet.BestValue = a)
                .SetIfNotNullAndRemove(ValueName, a => bullet.Value = a)
                .SetIfNotNullAndRemove(TargetValueName, a => bullet.TargetValue = a)
                .SetIfNotNullAndRemove(Range1ValueName, a => bullet.Range1Boundary = a)
                .SetIfNotNullAndRemove(Range2ValueName, a => bullet.Range2Boundary = a)
                .SetIfNotNullAndRemove(IntervalName, a => bullet.Interval = a)
                .SetIfNotNullAndRemove(TargetLineColorName, a => bullet.TargetLineColor = a)
                .SetIfNotNullAndRemove(TargetLineWidthName, a => bullet.TargetLineWidth = LengthExpressionExtensions.NormalizeLengthExpression(a))
                .SetIfNotNullAndRemove(TargetShapeName, a => bullet.TargetShape = a)
                .SetIfNotNullAndRemove(TickMarksName, a => bullet.TickMarks = a)
                .SetIfNotNullAndRemove(TicksLineColorName, a => bullet.TicksLineColor = a)
                .SetIfNotNullAndRemove(TicksLineWidthName, a => bullet.TicksLineWidth = LengthExpressionExtensions.NormalizeLengthExpression(a))
                .SetIfNotNullAndRemove(ValueColorName, a => bullet.ValueColor = a)
                .SetIfNotNullAndRemove(LabelFormatName, a => bullet.LabelFormat = a)
                .SetIfNotNullAndRemove(LabelFontStyleName, a => bullet.LabelFontStyle = a)
                .SetIfNotNullAndRemove(LabelFontFamilyName, a => bullet.LabelFontFamily = a)
                .SetIfNotNullAndRemove(LabelFontSizeName, a => bullet.LabelFontSize = LengthExpressionExtensions.NormalizeLengthExpression(a))
                .SetIfNotNullAndRemove(LabelFontColorName, a => bullet.LabelFontColor = a)
                .SetIfNotNullAndRemove(ShowLabelsName, a => bullet.ShowLabels = a.ToBoolean(ReportDefaults2.BulletShowLabels))
                .SetIfNotNullAndRemove(OrientationName, a => bullet.Orientation = a)
                .SetIfNotNullAndRemove(RangesCountName, _ => { });
            // Shared item data is copied last, after the bullet-specific entries have been taken
            // out of the collection.
            ReportConverter.ConvertReportItem(bullet, customReportItem);
            return bullet;
        }

    }
}
