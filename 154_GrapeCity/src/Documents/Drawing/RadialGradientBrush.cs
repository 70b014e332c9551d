using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Gradient from a centre colour to an edge colour over an ellipse. Centre and gradient origin
    /// are relative to the painted bounds (0.5, 0.5 is the middle); the radii are fractions of the
    /// bounds' width and height.
    /// </summary>
    internal class RadialGradientBrush : Brush
    {
        private IList<GradientStop> gradientStops;

        public RadialGradientBrush(Color centerColor, Color edgeColor)
            : this(centerColor, edgeColor, new PointF(0.5f, 0.5f))
        {
        }

        public RadialGradientBrush(Color centerColor, Color edgeColor, PointF center)
        {
            CenterColor = centerColor;
            EdgeColor = edgeColor;
            Center = center;
            GradientOrigin = center;
            RadiusX = 0.5f;
            RadiusY = 0.5f;
        }

        public RadialGradientBrush(RadialGradientBrush source)
        {
            if (source.gradientStops != null && source.gradientStops.Count > 0)
                gradientStops = new List<GradientStop>(source.gradientStops);
            CenterColor = source.CenterColor;
            EdgeColor = source.EdgeColor;
            Center = source.Center;
            GradientOrigin = source.GradientOrigin;
            RadiusX = source.RadiusX;
            RadiusY = source.RadiusY;
        }

        public Color CenterColor { get; set; }

        public Color EdgeColor { get; set; }

        public PointF Center { get; set; }

        public PointF GradientOrigin { get; set; }

        public float RadiusX { get; set; }

        public float RadiusY { get; set; }

        public IList<GradientStop> GradientStops
        {
            get { return gradientStops; }
            set { gradientStops = value; }
        }

        public bool AreSemitransparentColorsUsed()
        {
            if (CenterColor.A != 0xFF || EdgeColor.A != 0xFF)
                return true;
            if (gradientStops != null)
                foreach (var item in gradientStops)
                    if (item.Color.A != 0xFF)
                        return true;
            return false;
        }

        public override bool Visible
        {
            get
            {
                if (ColorVisibilityExtensions.IsVisible(CenterColor) || ColorVisibilityExtensions.IsVisible(EdgeColor))
                    return true;
                if (gradientStops != null)
                    foreach (var item in gradientStops)
                        if (ColorVisibilityExtensions.IsVisible(item.Color))
                            return true;
                return false;
            }
        }

        protected override bool SameBrush(Brush brush)
        {
            if (!(brush is RadialGradientBrush rgb))
                return false;
            if (rgb.CenterColor != CenterColor || rgb.EdgeColor != EdgeColor || rgb.Center != Center ||
                rgb.GradientOrigin != GradientOrigin || rgb.RadiusX != RadiusX || rgb.RadiusY != RadiusY)
                return false;
            int n1 = rgb.gradientStops == null ? 0 : rgb.gradientStops.Count;
            int n2 = gradientStops == null ? 0 : gradientStops.Count;
            if (n1 != n2)
                return false;
            for (int i = 0; i < n1; i++)
                if (!GradientStop.AreEquivalent(rgb.gradientStops[i], gradientStops[i]))
                    return false;
            return true;
        }

        internal override Brush Clone()
        {
            return new RadialGradientBrush(this);
        }
    }
}
