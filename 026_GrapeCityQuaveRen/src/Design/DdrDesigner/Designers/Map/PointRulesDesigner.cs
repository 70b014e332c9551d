/*
 * Groups the color, size and marker rule designers of a point layer. Each child receives the
 * current rule and a setter that writes a replacement rule back into MapPointRules, cast to the
 * concrete rule type, so that a rule stored through the child ends up in the model.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class PointRulesDesigner : ItemDesignerBase
    {
        public PointRulesDesigner(MapPointRules pointRules)
        {
            ColorRule = new(pointRules.MapColorRule, rule => pointRules.MapColorRule = (MapColorRule)rule);
            SizeRule = new(pointRules.MapSizeRule, rule => pointRules.MapSizeRule = (MapSizeRule)rule);
            MarkerRule = new(pointRules.MapMarkerRule, rule => pointRules.MapMarkerRule = (MapMarkerRule)rule);
            this.AddProperties(x => x.ColorRule, x => x.SizeRule, x => x.MarkerRule);
        }

        public ColorRuleDesignerSwitcher ColorRule { get; private set; }
        public SizeRuleDesigner SizeRule { get; private set; }
        public MarkerRuleDesigner MarkerRule { get; private set; }
    }
}
