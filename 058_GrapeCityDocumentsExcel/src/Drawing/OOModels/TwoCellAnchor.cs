/*
 * An anchor holding two AnchorMarker fields, Geometry and Chart, plus an anchor behavior. These
 * hide the AnchoredShape Geometry and Chart properties, so the base parts stay reachable through
 * an AnchoredShape reference. Clone copies the base parts first and then gives the copy its own
 * markers.
 */
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    internal class TwoCellAnchor : AnchoredShape
    {
        // Fields
        private AnchorMarker geometry;
        private AnchorMarker chart;
        private AnchorBehavior anchorType;

        // Properties
        public AnchorMarker Geometry
        {
            get
            {
                return this.geometry;
            }
            set
            {
                this.geometry = value;
            }
        }

        public AnchorMarker Chart
        {
            get
            {
                return this.chart;
            }
            set
            {
                this.chart = value;
            }
        }

        [DefaultValue(AnchorBehavior.twoCell)]
        public AnchorBehavior AnchorType
        {
            get
            {
                return this.anchorType;
            }
            set
            {
                this.anchorType = value;
            }
        }

        public override AnchoredShape Clone()
        {
            TwoCellAnchor model = (TwoCellAnchor)base.Clone();
            // Both markers must be non-null, or this throws NullReferenceException. AnchorMarker
            // holds only value types, so the copied markers are fully independent.
            model.geometry = this.geometry.Clone();
            model.chart = this.chart.Clone();
            return model;
        }
    }
}
