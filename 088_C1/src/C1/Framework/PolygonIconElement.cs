/*
 * Is a vector icon built from a point array. A closed shape becomes a filled polygon. An open one
 * becomes a chain of lines that is only stroked, because HasFill follows IsClosed. The Points and
 * IsClosed setters mark the path dirty, and CreatePath rebuilds it from the current fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
    internal class PolygonIconElement : VectorIconElement
    {
        public PolygonIconElement()
        {
        }

        public PolygonIconElement(string key)
            : base(key)
        {
        }

        public PolygonIconElement(C1PolygonIcon icon)
            : base(icon)
        {
        }

        public PolygonIconElement(C1PolygonIcon icon, Style style)
            : base(icon, style)
        {
        }

        private PointF[] points;
        public PointF[] Points
        {
            get
            {
                return points;
            }
            set
            {
                // The comparison is by reference, so editing items inside the same array does not
                // mark the path dirty.
                if (points != value)
                {
                    points = value;
                    SetPathDirty();
                }
            }
        }

        private bool isClosed = true;
        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                if (isClosed != value)
                {
                    isClosed = value;
                    SetPathDirty();
                }
            }
        }

        protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
        {
            base.OnIconChanged(icon, e);
            var polygonIcon = icon as C1PolygonIcon;
            Points = polygonIcon.Points;
            // The field is written directly, bypassing the setter. The base OnIconChanged has
            // already marked the path dirty, so the shape is still rebuilt.
            isClosed = polygonIcon.IsClosed;
        }

        /// <summary>
        /// An open polyline has no interior, so it is drawn with a pen in the foreground color
        /// instead of being filled.
        /// </summary>
        internal override bool HasFill
        {
            get
            {
                return IsClosed;
            }
        }

        protected override GraphicsPath CreatePath()
        {
            GraphicsPath p = new GraphicsPath();
            // Without points an empty path is returned, and no icon-dirty mark is made.
            if (points != null)
            {
                if (isClosed)
                    p.AddPolygon(points);
                else
                    p.AddLines(points);
                SetPathDirty(false);
                SetIconDirty();
            }
            return p;
        }
    }
}
