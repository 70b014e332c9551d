using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    /// <summary>
    /// Holds design-time info for marker rules.
    /// </summary>
    internal sealed class MarkerRuleDesigner : AppearanceRuleDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref = "MarkerRuleDesigner" /> class.
        /// </summary>
        public MarkerRuleDesigner(MapMarkerRule? markerRule, Action<MapAppearanceRule>? ruleSetter)
            : base(markerRule ?? new MapMarkerRule(), ruleSetter, markerRule != null)
        {
            // The collection is built over the rule passed to the base, so with a null rule it
            // wraps the fresh placeholder rule rather than the model's.
            Markers = MapMarkerCollection.New((MapMarkerRule)AppearanceRule);
            // Marks Markers as depending on rule state, so its view follows whether the rule
            // exists.
            StateDependentProperties.Add(this.AddProperty(this, rule => rule.Markers));
        }

        /// <summary>
        /// Gets the marker collection.
        /// </summary>
        public MapMarkerCollection Markers { get; private set; }
    }
}
