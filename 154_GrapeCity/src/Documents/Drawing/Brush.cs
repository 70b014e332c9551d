/*
 * Describes fills that can be compared by content and cloned: a solid color, or a linear gradient
 * between a start color and an end color along a line from a start point to an end point, with an
 * optional list of gradient stops. Brush.AreEquivalent deals with shared references and nulls
 * itself and only then calls the first brush's SameBrush. Each subclass therefore compares just
 * its own fields and returns false for any other brush type. Clone gives callers a brush that
 * later setter calls or list edits on the source do not reach.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Drawing
{
    public abstract class Brush
    {
        /// <summary>
        /// Returns true for the same reference, which includes two nulls, and false when only one
        /// side is null. Otherwise the result comes from a.SameBrush(b), so the check is decided by
        /// the runtime type of a.
        /// </summary>
        internal static bool AreEquivalent(Brush a, Brush b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            return a.SameBrush(b);
        }

        /// <summary>
        /// Called from AreEquivalent with a non-null argument that is not the same reference;
        /// implementations compare their own state and return false when brush is of another type.
        /// </summary>
        protected abstract bool SameBrush(Brush brush);

        public abstract bool Visible { get; }

        internal abstract Brush Clone();
    }

    internal class SolidBrush : Brush
    {
        private Color color;

        public SolidBrush(Color color)
        {
            this.color = color;
        }

        public Color Color
        {
            get
            {
                return this.color;
            }
        }

        /// <summary>
        /// Any nonzero alpha counts as visible; only alpha 0 hides the brush.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return this.color.A > 0;
            }
        }

        /// <summary>
        /// Equal only to another SolidBrush whose Color compares equal with ==.
        /// </summary>
        protected override bool SameBrush(Brush brush)
        {
            return brush is SolidBrush sb && sb.color == this.color;
        }

        /// <summary>
        /// Returns the same instance rather than a copy: the color is set only in the constructor,
        /// so a shared instance cannot change under either holder.
        /// </summary>
        internal override Brush Clone()
        {
            return this;
        }
    }

    internal class LinearGradientBrush : Brush
    {
        private IList<GradientStop> gradientStops;
        private Color startColor;
        private Color endColor;
        private PointF startPoint;
        private PointF endPoint;

        /// <summary>
        /// The default axis runs horizontally from x 0 to x 1 at y 0.5, and no gradient stops are
        /// set.
        /// </summary>
        public LinearGradientBrush(Color startColor, Color endColor)
        {
            this.startColor = startColor;
            this.endColor = endColor;
            this.startPoint = new PointF(0, 0.5f);
            this.endPoint = new PointF(1, 0.5f);
        }

        public LinearGradientBrush(Color startColor, PointF startPoint, Color endColor, PointF endPoint)
        {
            this.startColor = startColor;
            this.endColor = endColor;
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        /// <summary>
        /// Copies the stop list into a new List so later edits to either list stay separate. A null
        /// or empty source list leaves this brush's list null, which SameBrush treats the same as
        /// an empty one.
        /// </summary>
        public LinearGradientBrush(LinearGradientBrush source)
        {
            var gradientStops = source.gradientStops;

            if (gradientStops != null && gradientStops.Count > 0)
            {
                this.gradientStops = new List<GradientStop>(gradientStops);
            }

            this.startColor = source.startColor;
            this.endColor = source.endColor;
            this.startPoint = source.startPoint;
            this.endPoint = source.endPoint;
        }

        /// <summary>
        /// True when the start color, the end color or any stop color has an alpha below 255, fully
        /// transparent colors included; a null stop list adds nothing.
        /// </summary>
        public bool AreSemitransparentColorsUsed()
        {
            if (this.startColor.A != 0xFF || this.endColor.A != 0xFF)
            {
                return true;
            }

            if (this.gradientStops != null)
            {
                foreach (var item in this.gradientStops)
                {
                    if (item.Color.A != 0xFF)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override bool Visible
        {
            get
            {
                // Visible as soon as IsVisible accepts the start color, the end color or any
                // single stop color.
                if (ColorVisibilityExtensions.IsVisible(this.startColor) || ColorVisibilityExtensions.IsVisible(this.endColor))
                {
                    return true;
                }

                if (this.gradientStops != null)
                {
                    foreach (var item in this.gradientStops)
                    {
                        if (ColorVisibilityExtensions.IsVisible(item.Color))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public Color StartColor
        {
            get
            {
                return this.startColor;
            }

            set
            {
                this.startColor = value;
            }
        }

        public PointF StartPoint
        {
            get
            {
                return this.startPoint;
            }

            set
            {
                this.startPoint = value;
            }
        }

        public Color EndColor
        {
            get
            {
                return this.endColor;
            }

            set
            {
                this.endColor = value;
            }
        }

        public PointF EndPoint
        {
            get
            {
                return this.endPoint;
            }

            set
            {
                this.endPoint = value;
            }
        }

        /// <summary>
        /// The setter keeps the given list reference itself, so the caller and the brush share it
        /// until Clone makes a copy.
        /// </summary>
        public IList<GradientStop> GradientStops
        {
            get
            {
                return this.gradientStops;
            }

            set
            {
                this.gradientStops = value;
            }
        }

        protected override bool SameBrush(Brush brush)
        {
            if (brush is LinearGradientBrush lgb)
            {
                if (lgb.startColor != this.startColor ||
                    lgb.endColor != this.endColor ||
                    lgb.startPoint != this.startPoint ||
                    lgb.endPoint != this.endPoint)
                {
                    return false;
                }

                var gradientStops1 = lgb.gradientStops;
                var gradientStops2 = this.gradientStops;

                // A null stop list counts as zero stops, so null and empty lists compare equal.
                // Lists of equal count are then compared pairwise by index, so the same stops in a
                // different order make the brushes differ.
                var n1 = gradientStops1 == null ? 0 : gradientStops1.Count;
                var n2 = gradientStops2 == null ? 0 : gradientStops2.Count;

                if (n1 != n2)
                {
                    return false;
                }

                for (int i = 0; i < n1; i++)
                {
                    if (!GradientStop.AreEquivalent(gradientStops1[i], gradientStops2[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        internal override Brush Clone()
        {
            return new LinearGradientBrush(this);
        }
    }
}
