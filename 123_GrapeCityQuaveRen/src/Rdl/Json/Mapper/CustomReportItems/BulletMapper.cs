/*
 * Translates a bullet gauge between the JSON design model and the page report model, where the
 * page side keeps each bullet setting as a named entry in a CustomReportItem's custom property
 * list. Convert(Bullet) copies shared report item data through MapHelper, then writes one entry
 * per setting, up to two range bounds and a range count. Convert(CustomReportItem) hands each
 * known key to SetIfNotNullAndRemove with a setter, normalizing lengths and parsing the label
 * flag, and then copies the shared report item data.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Bullet = GrapeCity.QuaveRen.Rdl.Json.Design.Bullet;
using CustomPropertyDefinition = GrapeCity.QuaveRen.PageReportModel.CustomPropertyDefinition;
using ReportItemD = GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem;
using ReportItemR = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
	internal static class BulletMapper
	{
		/// <summary>
		/// Property keys shared by both Convert methods; a value written under one key is looked up
		/// by the same string on the way back, so each key has to match in both directions.
		/// </summary>
		private const string WorstValueName = "bullet:Min";
		private const string BestValueName = "bullet:Max";
		private const string ValueName = "bullet:Value";
		private const string TargetValueName = "bullet:MarkerValue";
		private const string Range1ValueName = "bullet:Ranges[0].Bound";
		private const string Range2ValueName = "bullet:Ranges[1].Bound";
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
		/// Builds the page model item from a design bullet; numRanges counts the range bounds
		/// actually written so the count entry agrees with them.
		/// </summary>
		internal static CustomReportItem Convert(Bullet bullet)
		{
			short numRanges = 0;

			CustomReportItem customReportItem = new CustomReportItem();
			MapHelper.ConvertReportItem(customReportItem, bullet);
			// Type is assigned after the shared copy, so the value from GetCustomReportItemRomType
			// is the one that stays.
			customReportItem.Type = MapHelper.GetCustomReportItemRomType(bullet.Type);
			// A null accessible description becomes an empty expression rather than null.
			customReportItem.AccessibleDescription = bullet.AccessibleDescription ?? ExpressionInfo.EmptyString;

			// Each setting is offered under its key; ShowLabels is first turned into its text
			// form, such as "True".
			var customProperties = new CustomPropertyDefinitionCollection()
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

			// A range bound is written only when it is set and not an empty string, and each one
			// written raises numRanges by one.
			if (bullet.Range1Boundary != null && !bullet.Range1Boundary.IsEmptyString)
			{
				customProperties.Add(new CustomPropertyDefinition(Range1ValueName, bullet.Range1Boundary));
				numRanges++;
			}
			if (bullet.Range2Boundary != null && !bullet.Range2Boundary.IsEmptyString)
			{
				customProperties.Add(new CustomPropertyDefinition(Range2ValueName, bullet.Range2Boundary));
				numRanges++;
			}
			// The count entry is written only when at least one bound was: with both bounds set it
			// is "2", and with neither there is no Ranges.Count entry at all.
			if (numRanges > 0)
			{
				customProperties.Add(new CustomPropertyDefinition(
					RangesCountName, numRanges.ToString()));
			}

			customReportItem.CustomProperties.AddRange(customProperties);

			return customReportItem;
		}

		/// <summary>
		/// Rebuilds a design bullet from a page model item by matching each custom property key to
		/// a setter.
		/// </summary>
		internal static Bullet Convert(CustomReportItem reportItem)
		{
			Bullet bullet = new Bullet();

			bullet.AccessibleDescription = reportItem.AccessibleDescription;

			// Both line widths and the label font size pass through NormalizeLengthExpression,
			// ShowLabels is parsed with ToBoolean given Defaults.BulletShowLabels, and the other
			// values are stored as they are. Ranges.Count gets an empty setter because the bullet
			// keeps no count; Convert(Bullet) derives it again from the bounds.
			reportItem.CustomProperties
				.SetIfNotNullAndRemove(WorstValueName, (ExpressionInfo ei) => { bullet.WorstValue = ei; })
				.SetIfNotNullAndRemove(BestValueName, (ExpressionInfo ei) => { bullet.BestValue = ei; })
				.SetIfNotNullAndRemove(ValueName, (ExpressionInfo ei) => { bullet.Value = ei; })
				.SetIfNotNullAndRemove(TargetValueName, (ExpressionInfo ei) => { bullet.TargetValue = ei; })
				.SetIfNotNullAndRemove(Range1ValueName, (ExpressionInfo ei) => { bullet.Range1Boundary = ei; })
				.SetIfNotNullAndRemove(Range2ValueName, (ExpressionInfo ei) => { bullet.Range2Boundary = ei; })
				.SetIfNotNullAndRemove(IntervalName, (ExpressionInfo ei) => { bullet.Interval = ei; })
				.SetIfNotNullAndRemove(TargetLineColorName, (ExpressionInfo ei) => { bullet.TargetLineColor = ei; })
				.SetIfNotNullAndRemove(TargetLineWidthName, (ExpressionInfo ei) => { bullet.TargetLineWidth = ei.NormalizeLengthExpression(); })
				.SetIfNotNullAndRemove(TargetShapeName, (ExpressionInfo ei) => { bullet.TargetShape = ei; })
				.SetIfNotNullAndRemove(TickMarksName, (ExpressionInfo ei) => { bullet.TickMarks = ei; })
				.SetIfNotNullAndRemove(TicksLineColorName, (ExpressionInfo ei) => { bullet.TicksLineColor = ei; })
				.SetIfNotNullAndRemove(TicksLineWidthName, (ExpressionInfo ei) => { bullet.TicksLineWidth = ei.NormalizeLengthExpression(); })
				.SetIfNotNullAndRemove(ValueColorName, (ExpressionInfo ei) => { bullet.ValueColor = ei; })
				.SetIfNotNullAndRemove(LabelFormatName, (ExpressionInfo ei) => { bullet.LabelFormat = ei; })
				.SetIfNotNullAndRemove(LabelFontStyleName, (ExpressionInfo ei) => { bullet.LabelFontStyle = ei; })
				.SetIfNotNullAndRemove(LabelFontFamilyName, (ExpressionInfo ei) => { bullet.LabelFontFamily = ei; })
				.SetIfNotNullAndRemove(LabelFontSizeName, (ExpressionInfo ei) => { bullet.LabelFontSize = ei.NormalizeLengthExpression(); })
				.SetIfNotNullAndRemove(LabelFontColorName, (ExpressionInfo ei) => { bullet.LabelFontColor = ei; })
				.SetIfNotNullAndRemove(ShowLabelsName, (ExpressionInfo ei) => { bullet.ShowLabels = ei.ToBoolean(Defaults.BulletShowLabels); })
				.SetIfNotNullAndRemove(OrientationName, (ExpressionInfo ei) => { bullet.Orientation = ei; })
				.SetIfNotNullAndRemove(RangesCountName, (ExpressionInfo ei) => { });

			// The shared report item data is copied only after the bullet keys are processed, so
			// ConvertReportItem sees the collection as the chain left it.
			MapHelper.ConvertReportItem(bullet, reportItem);

			return bullet;
		}
	}
}
