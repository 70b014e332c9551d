/*
 * Exposes a polygon rule set's color rule as one designer property.
 */
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class PolygonRulesDesigner : ItemDesignerBase
    {
        public PolygonRulesDesigner(MapPolygonRules polygonRules)
        {
            // The switcher gets the current color rule and a setter that writes any replacement
            // back onto polygonRules, cast to MapColorRule.
            ColorRule = new ColorRuleDesignerSwitcher(polygonRules.MapColorRule, rule => polygonRules.MapColorRule = (MapColorRule)rule);
            AddProperty(this, x => x.ColorRule);
        }

        public ColorRuleDesignerSwitcher ColorRule { get; }
    }
}
