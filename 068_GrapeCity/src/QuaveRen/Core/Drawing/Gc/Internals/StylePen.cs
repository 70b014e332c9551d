/*
 * Keeps every pen setting in a private field behind an overridable property, with no validation on
 * read or write. Clone passes all nine settings through the property setters into a fresh
 * instance.
 */
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Internals
{
    using System.Drawing;
    using GrapeCity.QuaveRen.Drawing;

    internal sealed class StylePen : GrapeCity.QuaveRen.Drawing.PenEx
    {
        /// <summary>
        /// Fields start at their type defaults, so a new pen has width 0 and a null dash pattern
        /// until they are set.
        /// </summary>
        private Color _penColor;
        private float _width;
        private PenStyleEx _dashStyle;
        private float[] _dashPattern;
        private PenAlignment _alignment;
        private LineCap _startCap;
        private LineCap _endCap;
        private DashCap _dashCap;
        private LineJoin _lineJoin;

        public override Color Color
        {
            get => _penColor;
            set => _penColor = value;
        }

        public override float Width
        {
            get => _width;
            set => _width = value;
        }

        public override PenStyleEx DashStyle
        {
            get => _dashStyle;
            set => _dashStyle = value;
        }

        public override float[] DashPattern
        {
            get => _dashPattern;
            set => _dashPattern = value;
        }

        public override PenAlignment Alignment
        {
            get => _alignment;
            set => _alignment = value;
        }

        public override LineCap StartCap
        {
            get => _startCap;
            set => _startCap = value;
        }

        public override LineCap EndCap
        {
            get => _endCap;
            set => _endCap = value;
        }

        public override DashCap DashCap
        {
            get => _dashCap;
            set => _dashCap = value;
        }

        public override LineJoin LineJoin
        {
            get => _lineJoin;
            set => _lineJoin = value;
        }


        /// <summary>
        /// DashPattern is copied by reference, so the clone and the original share one array:
        /// changing its elements affects both.
        /// </summary>
        public override object Clone() => new StylePen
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
