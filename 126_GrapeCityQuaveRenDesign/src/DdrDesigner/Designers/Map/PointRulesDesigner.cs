using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    /// <summary>
    /// Holds design-time info for point rules.
    /// </summary>
    internal sealed class PointRulesDesigner : ItemDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref = "PointRulesDesigner" /> class.
        /// </summary>
        public PointRulesDesigner(MapPointRules pointRules)
        {
            // Each setter casts and stores the rule back, so a rule created by its designer
            // reaches the point rules.
            ColorRule = new ColorRuleDesignerSwitcher(pointRules.MapColorRule, r => pointRules.MapColorRule = (MapColorRule)r);
            SizeRule = new SizeRuleDesigner(pointRules.MapSizeRule, r => pointRules.MapSizeRule = (MapSizeRule)r);
            MarkerRule = new MarkerRuleDesigner(pointRules.MapMarkerRule, r => pointRules.MapMarkerRule = (MapMarkerRule)r);
            // All three rule designers are built first so these properties read non-null values.
            AddProperties(this, x => x.ColorRule, x => x.SizeRule, x => x.MarkerRule);
        }

        /// <summary>
        /// Gets the color rule.
        /// </summary>
        public ColorRuleDesignerSwitcher ColorRule { get; private set; }

        /// <summary>
        /// Gets the size rule.
        /// </summary>
        public SizeRuleDesigner SizeRule { get; private set; }

        /// <summary>
        /// Gets the marker rule.
        /// </summary>
        public MarkerRuleDesigner MarkerRule { get; private set; }
    }
}
