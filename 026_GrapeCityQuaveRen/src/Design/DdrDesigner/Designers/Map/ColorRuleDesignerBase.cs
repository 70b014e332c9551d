/*
 * Shared base for the three map color-rule designers. It adds the ShowInColorScale property. It
 * also copies the common rule settings from one designer's rule into another's, which lets the
 * switcher carry data over when the rule kind changes.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal abstract class ColorRuleDesignerBase : AppearanceRuleDesigner
	{
		public readonly ShadowProperty ShowInColorScaleProperty;

		protected ColorRuleDesignerBase(MapColorRule colorRule, Action<MapAppearanceRule> ruleSetter, bool enabled) : base(colorRule, ruleSetter, enabled)
		{
			ShowInColorScaleProperty = AddProperty((MapColorRule)AppearanceRule, rule => rule.ShowInColorScale);
			LegendNameTextProperties.Add(ShowInColorScaleProperty);

			UpdateStateDependentProperties();
		}

		private MapColorRangeRule _colorRangeRule;
		private MapColorPaletteRule _colorPaletteRule;
		private MapCustomColorRule _customColorsRule;

		private ShadowProperty[] _properties;

		/// <summary>
		/// Copies each field declared on MapColorRule from the other designer's rule, then
		/// refreshes the state-dependent properties. The bucket list is replaced with the same
		/// bucket objects rather than copies of them. Values that belong to one rule kind only,
		/// such as the palette or the range colors, are left as they were.
		/// </summary>
		internal void FillBaseFieldsFrom(ColorRuleDesignerBase designer)
		{
			var rule = (MapColorRule)AppearanceRule;
			var source = (MapColorRule)designer.AppearanceRule;

			rule.DataValue = source.DataValue;
			rule.DistributionType = source.DistributionType;
			rule.StartValue = source.StartValue;
			rule.EndValue = source.EndValue;
			rule.BucketCount = source.BucketCount;
			rule.LegendName = source.LegendName;
			rule.LegendText = source.LegendText;
			rule.DataElementName = source.DataElementName;
			rule.DataElementOutput = source.DataElementOutput;
			rule.ShowInColorScale = source.ShowInColorScale;

			rule.MapBuckets.Clear();

			foreach (var mapBucket in source.MapBuckets)
			{
				rule.MapBuckets.Add(mapBucket);
			}

			UpdateStateDependentProperties();
		}
	}
}
