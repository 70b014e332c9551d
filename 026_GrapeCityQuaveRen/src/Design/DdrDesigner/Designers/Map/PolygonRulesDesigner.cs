/*
 * Wraps a polygon rules model's color rule in a switcher designer whose setter writes any
 * replacement rule back into MapColorRule.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class PolygonRulesDesigner : ItemDesignerBase
	{
		public PolygonRulesDesigner(MapPolygonRules polygonRules)
		{
			ColorRule = new ColorRuleDesignerSwitcher(polygonRules.MapColorRule, rule => polygonRules.MapColorRule = (MapColorRule)rule);
			AddProperty(this, x => x.ColorRule);
		}

		public ColorRuleDesignerSwitcher ColorRule { get; private set; }
	}
}
