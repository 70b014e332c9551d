/*
 * Edits a map size rule through shadow properties for its start and end sizes. Both are added to
 * the base's state-dependent list. When no rule exists, the designer works on a new MapSizeRule
 * and tells the base so through the third argument.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class SizeRuleDesigner : AppearanceRuleDesigner
    {
        public readonly ShadowProperty StartSizeProperty;
        public readonly ShadowProperty EndSizeProperty;

        public SizeRuleDesigner(MapSizeRule sizeRule, Action<MapAppearanceRule> ruleSetter)
            : base(sizeRule ?? new MapSizeRule(), ruleSetter, sizeRule != null)
        {
            // The cast back to MapSizeRule matches what the constructor passes to the base, either
            // sizeRule or a new MapSizeRule.
            StateDependentProperties.Add(StartSizeProperty = AddProperty((MapSizeRule)AppearanceRule, (MapSizeRule rule) => rule.StartSize));
            StateDependentProperties.Add(EndSizeProperty = AddProperty((MapSizeRule)AppearanceRule, (MapSizeRule rule) => rule.EndSize));
        }
    }
}
