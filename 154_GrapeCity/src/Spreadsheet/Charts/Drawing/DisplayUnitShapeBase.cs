/*
 * Base class for axis display-unit labels: it keeps the owning axis and creates a chart element
 * shape of the unit-label kind, rounded-rectangle by default. Hit testing goes through the label
 * text-hit test, and subclasses can supply a manual layout.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal abstract class DisplayUnitShapeBase : ChartElementShape
    {
        Axis _axis;

        /// <summary>
        /// RoundedRectangle is the starting shape type; DisplayUnitShape replaces it with Rectangle
        /// after construction.
        /// </summary>
        public DisplayUnitShapeBase(Axis axis, ShapeProperties shapeProperties) : base(shapeProperties, AutoShapeType.RoundedRectangle, ChartElement.UnitLabel)
        {
            this._axis = axis;
        }

        internal Axis Axis
        {
            get => this._axis;
        }

        internal virtual ManualLayout CustomLayout
        {
            // Null means automatic placement; subclasses return the label's manual layout when
            // there is one.
            get => null;
        }

        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            return LabelShape.HitTestText(this, context, x, y, rect, zoomFactor);
        }
    }
}
