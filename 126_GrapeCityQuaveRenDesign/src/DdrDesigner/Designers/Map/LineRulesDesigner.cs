/*
 * Wraps a map's line rules for the designer, exposing its color and size rules as sub-designers
 * that write replacement rules back to the model.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class LineRulesDesigner : ItemDesignerBase
	{
		public LineRulesDesigner(MapLineRules lineRules)
		{
			// Each callback casts the new rule to the model's rule type before storing it on the
			// line rules.
			ColorRule = new ColorRuleDesignerSwitcher(lineRules.MapColorRule,
				rule => lineRules.MapColorRule = (MapColorRule) rule);
			SizeRule = new SizeRuleDesigner(lineRules.MapSizeRule,
				rule => lineRules.MapSizeRule = (MapSizeRule) rule);
			this.AddProperties(ph => ph.ColorRule, ph => ph.SizeRule);
		}

		public ColorRuleDesignerSwitcher ColorRule { get; private set; }

		public SizeRuleDesigner SizeRule { get; private set; }
	}
}
