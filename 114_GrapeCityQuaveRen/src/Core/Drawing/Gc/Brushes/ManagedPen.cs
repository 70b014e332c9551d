/*
 * Keeps the pen settings (color, width, dash style and pattern, alignment, caps and join) as plain
 * fields behind the PenEx overrides. There is no validation or derived state, so each value reads
 * back exactly as it was set. Clone builds a new pen and copies every setting across through the
 * property setters.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Brushes
{
    internal sealed class ManagedPen : PenEx
    {
        private Color color;
        public override Color Color
        {
            get => this.color;
            set => this.color = value;
        }

        /// <summary>
        /// Any float is accepted here, including zero or negative widths.
        /// </summary>
        private float width;
        public override float Width
        {
            get => width;
            set => width = value;
        }

        private PenStyleEx dashStyle;
        public override PenStyleEx DashStyle
        {
            get => dashStyle;
            set => dashStyle = value;
        }

        /// <summary>
        /// The array is stored as given, so later changes to its elements by the caller show
        /// through DashPattern.
        /// </summary>
        private float[] dashPattern;
        public override float[] DashPattern
        {
            get => dashPattern;
            set => dashPattern = value;
        }

        private PenAlignment alignment;
        public override PenAlignment Alignment
        {
            get => alignment;
            set => alignment = value;
        }

        private LineCap startCap;
        public override LineCap StartCap
        {
            get => startCap;
            set => startCap = value;
        }
        
        private LineCap endCap;
        public override LineCap EndCap
        {
            get => endCap;
            set => endCap = value;
        }

        private DashCap dashCap;
        public override DashCap DashCap
        {
            get => dashCap;
            set => dashCap = value;
        }

        private LineJoin lineJoin;
        public override LineJoin LineJoin
        {
            get => lineJoin;
            set => lineJoin = value;
        }

        /// <summary>
        /// Each value-type setting is copied, but DashPattern passes the same array reference. The
        /// clone and the original therefore share one dash array, and editing its elements affects
        /// both pens.
        /// </summary>
        public override object Clone() => new ManagedPen
        {
            Color = Color,
            Width = Width,
            DashStyle = DashStyle,
            Alignment = Alignment,
            StartCap = StartCap,
            EndCap = EndCap,
            DashCap = DashCap,
            LineJoin = LineJoin,
            DashPattern = DashPattern
        };
    }
}
