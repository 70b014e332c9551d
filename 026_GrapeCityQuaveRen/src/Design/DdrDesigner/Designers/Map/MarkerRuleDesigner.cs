/*
 * Designs a map marker rule. A null rule is replaced by a new one, and the third base argument
 * records whether a rule was actually supplied. The rule's marker list is exposed as a
 * state-dependent property.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MarkerRuleDesigner : AppearanceRuleDesigner
    {
        public MarkerRuleDesigner(MapMarkerRule markerRule, Action<MapAppearanceRule> ruleSetter)
            : base(markerRule ?? new(), ruleSetter, markerRule != null)
        {
            Markers = MapMarkerCollection.New((MapMarkerRule)AppearanceRule);
            StateDependentProperties.Add(this.AddProperty(designer => designer.Markers));
        }

        public MapMarkerCollection Markers { get; private set; }
    }
}
