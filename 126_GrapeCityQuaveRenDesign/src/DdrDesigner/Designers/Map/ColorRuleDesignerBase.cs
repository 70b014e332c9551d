/*
 * Shared base for the three map color rule designers. It adds the ShowInColorScale property and
 * copies the settings all color rules share from one designer to another. Copying those settings
 * is what keeps the common data when the switcher changes rule types.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal abstract class ColorRuleDesignerBase : AppearanceRuleDesigner
	{
		/// <summary>
		/// Subclasses pass either a real rule or a new placeholder, and the enabled flag records
		/// which one it is.
		/// </summary>
		protected ColorRuleDesignerBase(MapColorRule colorRule, Action<MapAppearanceRule> ruleSetter, bool enabled) : base(colorRule, ruleSetter, enabled)
		{
			ShowInColorScaleProperty = AddProperty((MapColorRule)AppearanceRule, rule => rule.ShowInColorScale);
			// ShowInColorScale is grouped with the legend name and text properties rather than
			// with the state-dependent ones.
			LegendNameTextProperties.Add(ShowInColorScaleProperty);
			UpdateStateDependentProperties();
		}

		private MapColorRangeRule _colorRangeRule;
		private MapColorPaletteRule _colorPaletteRule;
		private MapCustomColorRule _customColorsRule;
		private ShadowProperty[] _properties;
		public readonly ShadowProperty ShowInColorScaleProperty;

		/// <summary>
		/// Overwrites this designer's shared color-rule fields with those of another designer, such
		/// as the data value, distribution, value range, bucket count, legend and data output
		/// settings.
		/// </summary>
		internal void FillBaseFieldsFrom(ColorRuleDesignerBase designer)
		{
			MapColorRule colorRule = (MapColorRule)AppearanceRule;
			MapColorRule designerColorRule = (MapColorRule)designer.AppearanceRule;

			colorRule.DataValue = designerColorRule.DataValue;
			colorRule.DistributionType = designerColorRule.DistributionType;
			colorRule.StartValue = designerColorRule.StartValue;
			colorRule.EndValue = designerColorRule.EndValue;
			colorRule.BucketCount = designerColorRule.BucketCount;
			colorRule.LegendName = designerColorRule.LegendName;
			colorRule.LegendText = designerColorRule.LegendText;
			colorRule.DataElementName = designerColorRule.DataElementName;
			colorRule.DataElementOutput = designerColorRule.DataElementOutput;
			colorRule.ShowInColorScale = designerColorRule.ShowInColorScale;

			// Clearing first makes the bucket list an exact copy of the source list; without it,
			// the buckets would be appended to any already present.
			colorRule.MapBuckets.Clear();
			foreach (var bucket in designerColorRule.MapBuckets)
				colorRule.MapBuckets.Add(bucket);

			// Refreshed after copying so that property states match the new values.
			UpdateStateDependentProperties();
		}
	}
}
