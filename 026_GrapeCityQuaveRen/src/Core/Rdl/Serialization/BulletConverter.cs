/*
 * Converts a Bullet design item to and from a generic CustomReportItem that keeps the bullet
 * settings as named custom properties. ToCustomReportItem first copies the shared report-item
 * fields through ReportConverter2 and sets Type, then writes each bullet setting under a "bullet:"
 * key. ToBullet reverses this by reading the same keys back into a new Bullet. A setting survives
 * a round trip only if both methods use the identical key string.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class BulletConverter
  {
    /// <summary>
    /// These are the property names for each bullet setting; the range entries use indexed names,
    /// so the first and second boundaries each have their own key.
    /// </summary>
    private const string MinKey = "bullet:Min";
    private const string MaxKey = "bullet:Max";
    private const string ValueKey = "bullet:Value";
    private const string MarkerValueKey = "bullet:MarkerValue";
    private const string Range1BoundKey = "bullet:Ranges[0].Bound";
    private const string Range2BoundKey = "bullet:Ranges[1].Bound";
    private const string RangesCountKey = "bullet:Ranges.Count";
    private const string IntervalKey = "bullet:Interval";
    private const string MarkerLineColorKey = "bullet:MarkerValue.LineColor";
    private const string MarkerLineWidthKey = "bullet:MarkerValue.LineWidth";
    private const string MarkerShapeKey = "bullet:MarkerShape";
    private const string TickMarkKey = "bullet:TickMark";
    private const string TicksLineColorKey = "bullet:Ticks.LineColor";
    private const string TicksLineWidthKey = "bullet:Ticks.LineWidth";
    private const string ValueLineColorKey = "bullet:Value.LineColor";
    private const string LabelFormatKey = "bullet:LabelFormat";
    private const string LabelsFontStyleKey = "bullet:Labels.FontStyle";
    private const string LabelsFontFamilyKey = "bullet:Labels.FontFamily";
    private const string LabelsFontSizeKey = "bullet:Labels.FontSize";
    private const string LabelsFontColorKey = "bullet:Labels.FontColor";
    private const string ShowLabelsKey = "bullet:ShowLabels";
    private const string TypeKey = "bullet:Type";
    internal static CustomReportItem ToCustomReportItem(Bullet bullet)
    {
      // This counts how many range boundaries were written, so that Ranges.Count matches the
      // number of Ranges[n].Bound entries.
      short num = 0;
      CustomReportItem reportItem = new CustomReportItem();
      // Shared report-item fields are copied before the bullet-specific properties are added.
      ReportConverter2.ConvertReportItem(reportItem, bullet);
      reportItem.Type = ReportConverter2.GetCustomReportItemRomType(bullet.Type);
      CustomPropertyDefinitionCollection propertyDefinitions = new CustomPropertyDefinitionCollection();
      // Design names are mapped to stored names here: WorstValue goes to Min, BestValue to Max,
      // TargetValue to MarkerValue and Orientation to Type. ShowLabels is a nullable value turned
      // into text, so a null ShowLabels gives an empty string.
      propertyDefinitions.AddIfNotNullOrEmpty("bullet:Min", bullet.WorstValue).AddIfNotNullOrEmpty("bullet:Max", bullet.BestValue).AddIfNotNullOrEmpty("bullet:Value", bullet.Value).AddIfNotNullOrEmpty("bullet:MarkerValue", bullet.TargetValue).AddIfNotNullOrEmpty("bullet:Interval", bullet.Interval).AddIfNotNullOrEmpty("bullet:MarkerValue.LineColor", bullet.TargetLineColor).AddIfNotNullOrEmpty("bullet:MarkerValue.LineWidth", bullet.TargetLineWidth).AddIfNotNullOrEmpty("bullet:MarkerShape", bullet.TargetShape).AddIfNotNullOrEmpty("bullet:TickMark", bullet.TickMarks).AddIfNotNullOrEmpty("bullet:Ticks.LineColor", bullet.TicksLineColor).AddIfNotNullOrEmpty("bullet:Ticks.LineWidth", bullet.TicksLineWidth).AddIfNotNullOrEmpty("bullet:Value.LineColor", bullet.ValueColor).AddIfNotNullOrEmpty("bullet:LabelFormat", bullet.LabelFormat).AddIfNotNullOrEmpty("bullet:Labels.FontStyle", bullet.LabelFontStyle).AddIfNotNullOrEmpty("bullet:Labels.FontFamily", bullet.LabelFontFamily).AddIfNotNullOrEmpty("bullet:Labels.FontSize", bullet.LabelFontSize).AddIfNotNullOrEmpty("bullet:Labels.FontColor", bullet.LabelFontColor).AddIfNotNullOrEmpty("bullet:ShowLabels", (ExpressionInfo) bullet.ShowLabels.ToString()).AddIfNotNullOrEmpty("bullet:Type", bullet.Orientation);
      // A boundary is written only when it is present and not an empty string expression, so an
      // unset range leaves no key.
      if (bullet.Range1Boundary != null && !bullet.Range1Boundary.IsEmptyString)
      {
        propertyDefinitions.Add(new CustomPropertyDefinition("bullet:Ranges[0].Bound", bullet.Range1Boundary));
        ++num;
      }
      if (bullet.Range2Boundary != null && !bullet.Range2Boundary.IsEmptyString)
      {
        propertyDefinitions.Add(new CustomPropertyDefinition("bullet:Ranges[1].Bound", bullet.Range2Boundary));
        ++num;
      }
      // Example: if only Range2Boundary is set, num is 1, Ranges[1].Bound is written and
      // Ranges.Count is "1". If neither boundary is set, no count entry is written.
      if (num > (short) 0)
        propertyDefinitions.Add(new CustomPropertyDefinition("bullet:Ranges.Count", (ExpressionInfo) num.ToString()));
      // The entries are collected in a separate collection first and then appended in one step to
      // the item's existing custom properties.
      reportItem.CustomProperties.AddRange(propertyDefinitions);
      return reportItem;
    }

    /// <summary>
    /// Builds a new Bullet from a CustomReportItem by copying the shared fields and then applying
    /// each recognised "bullet:" property through SetIfNotNull. Ranges.Count is not read; each
    /// boundary comes from its own indexed key.
    /// </summary>
    internal static Bullet ToBullet(CustomReportItem reportItem)
    {
      Bullet bullet = new Bullet();
      CustomReportItem reportItem2 = reportItem;
      ReportConverter2.ConvertReportItem((JsonDesign.ReportItem) bullet, (PageReportModel.ReportItem) reportItem2);
      // The three length values (marker line width, tick line width and label font size) pass
      // through NormalizeLengthExpression. ShowLabels is parsed with ToBoolean and falls back to
      // DefaultValues3.BulletShowLabels, so it always ends up as a non-null bool when the key is
      // present.
      reportItem2.CustomProperties.SetIfNotNull("bullet:Min", ei => bullet.WorstValue = ei).SetIfNotNull("bullet:Max", ei => bullet.BestValue = ei).SetIfNotNull("bullet:Value", ei => bullet.Value = ei).SetIfNotNull("bullet:MarkerValue", ei => bullet.TargetValue = ei).SetIfNotNull("bullet:Ranges[0].Bound", ei => bullet.Range1Boundary = ei).SetIfNotNull("bullet:Ranges[1].Bound", ei => bullet.Range2Boundary = ei).SetIfNotNull("bullet:Interval", ei => bullet.Interval = ei).SetIfNotNull("bullet:MarkerValue.LineColor", ei => bullet.TargetLineColor = ei).SetIfNotNull("bullet:MarkerValue.LineWidth", ei => bullet.TargetLineWidth = LengthExpressionExtensions.NormalizeLengthExpression(ei)).SetIfNotNull("bullet:MarkerShape", ei => bullet.TargetShape = ei).SetIfNotNull("bullet:TickMark", ei => bullet.TickMarks = ei).SetIfNotNull("bullet:Ticks.LineColor", ei => bullet.TicksLineColor = ei).SetIfNotNull("bullet:Ticks.LineWidth", ei => bullet.TicksLineWidth = LengthExpressionExtensions.NormalizeLengthExpression(ei)).SetIfNotNull("bullet:Value.LineColor", ei => bullet.ValueColor = ei).SetIfNotNull("bullet:LabelFormat", ei => bullet.LabelFormat = ei).SetIfNotNull("bullet:Labels.FontStyle", ei => bullet.LabelFontStyle = ei).SetIfNotNull("bullet:Labels.FontFamily", ei => bullet.LabelFontFamily = ei).SetIfNotNull("bullet:Labels.FontSize", ei => bullet.LabelFontSize = LengthExpressionExtensions.NormalizeLengthExpression(ei)).SetIfNotNull("bullet:Labels.FontColor", ei => bullet.LabelFontColor = ei).SetIfNotNull("bullet:ShowLabels", ei => bullet.ShowLabels = new bool?(ei.ToBoolean(DefaultValues3.BulletShowLabels))).SetIfNotNull("bullet:Type", ei => bullet.Orientation = ei);
      return bullet;
    }
  }
}
