/*
 * Defines an autoshape whose reported type is always Callout and which exposes callout formatting
 * through the IShapeBase interface.
 */
using System;
using GrapeCity.Spreadsheet.Drawing.Internals;

namespace GrapeCity.Spreadsheet.Drawing
{
    internal sealed class CalloutShape : Shape, IShapeBase
    {
        internal CalloutShape() : base((ShapeProperties)null) { }

        internal CalloutShape(AutoShapeType type) : base(type) { }

        ICalloutFormat IShapeBase.Callout
        {
            // Each read creates a new CalloutFormatImpl that wraps this shape.
            get { return new CalloutFormatImpl(this); }
        }

        public override ShapeType Type { get { return ShapeType.Callout; } }
    }
}
