/*
 * Lets the color list of a map custom-color rule be edited as a collection of per-color designers.
 * The designer adds a CustomColors property backed by a MapCustomColorCollection created on first
 * use. That collection wraps the rule's MapCustomColors and creates each new entry as the
 * expression White.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class CustomColorRuleDesigner : ColorRuleDesignerBase
	{
		private MapCustomColorCollection _customColors;

		public CustomColorRuleDesigner(MapColorRule colorRule, System.Action<MapAppearanceRule> ruleSetter)
			: base(colorRule ?? new MapCustomColorRule(), ruleSetter, colorRule != null)
		{
			var customColorsProperty = AddProperty(this, rule => rule.CustomColors);
			StateDependentProperties.Add(customColorsProperty);

			UpdateStateDependentProperties();
		}

		/// <summary>
		/// Created on first access. If AppearanceRule is not a MapCustomColorRule, the collection
		/// receives null and is left uninitialized.
		/// </summary>
		public MapCustomColorCollection CustomColors => _customColors ?? (_customColors = new MapCustomColorCollection(AppearanceRule as MapCustomColorRule));
	}

	internal sealed class MapCustomColorCollection : DesignCollection<ExpressionInfo, MapCustomColorDesigner>
	{
		internal MapCustomColorCollection(MapCustomColorRule rule)
		{
			if (rule != null)
				Initialize(rule.MapCustomColors);
		}

		protected override ExpressionInfo CreateItem(System.Type type)
		{
			return ExpressionInfo.FromString(@"White");
		}

		public override MapCustomColorDesigner CreateDesigner(ExpressionInfo item)
		{
			return new MapCustomColorDesigner(item);
		}
	}
}
