/*
 * Holds three settable references used together for one drawing item: series options, effect
 * options and a shape style. It has no logic, and each property may be null.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class DrawingRefs
    {
        public ChartSeriesOptions2 Geometry
        {
            get => this.geometry;
            set => this.geometry = value;
        }
        public ShapeEffectOptions Fill
        {
            get => this.fill;
            set => this.fill = value;
        }
        public OOModels.ShapeStyle Anchor
        {
            get => this.anchor;
            set => this.anchor = value;
        }

        private OOModels.ShapeStyle anchor;
        private ChartSeriesOptions2 geometry;
        private ShapeEffectOptions fill;
    }
}
