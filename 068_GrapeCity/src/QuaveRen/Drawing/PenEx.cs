/*
 * Declares the abstract pen that drawing code works against. Subclasses supply the color, width,
 * dash style and pattern, alignment, caps and join, and implement Clone; Dispose does nothing
 * here, so a subclass holding resources overrides it.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Drawing
{
    public abstract class PenEx : ICloneable, IDisposable
    {
        public abstract object Clone();

        public virtual void Dispose() { }

        public abstract Color Color { get; set; }

        public abstract float Width { get; set; }

        public abstract PenStyleEx DashStyle { get; set; }

        public abstract float[] DashPattern { get; set; }

        public abstract PenAlignment Alignment { get; set; }

        public abstract LineCap StartCap { get; set; }

        public abstract LineCap EndCap { get; set; }

        public abstract DashCap DashCap { get; set; }

        public abstract LineJoin LineJoin { get; set; }
    }
}
