/*
 * Wraps a line layer's color and size rules for editing. Each sub-designer gets a callback that
 * stores a replacement rule back on MapLineRules, cast to MapColorRule or MapSizeRule, so a
 * swapped rule replaces the one in the model.
 */
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class LineRulesDesigner : ItemDesignerBase
	{
		public LineRulesDesigner(MapLineRules lineRules)
		{
			ColorRule = new ColorRuleDesignerSwitcher(lineRules.MapColorRule,
													  rule => lineRules.MapColorRule = (MapColorRule)rule);
			SizeRule = new SizeRuleDesigner(lineRules.MapSizeRule,
											rule => lineRules.MapSizeRule = (MapSizeRule)rule);

			AddProperties(this, x => x.ColorRule, x => x.SizeRule);
		}

		public ColorRuleDesignerSwitcher ColorRule { get; private set; }
		public SizeRuleDesigner SizeRule { get; private set; }
	}
}
