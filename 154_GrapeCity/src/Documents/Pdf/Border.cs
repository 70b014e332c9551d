using System.ComponentModel;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The border of an annotation or a widget (the /BS or /Border entry, with the color of /C or
    /// /MK /BC): style, width, dash pattern, corner radii and color; draws itself on a graphics.
    /// Written from its callers.
    /// </summary>
    public class Border : INotifyPropertyChanged
    {
        private Color color = Color.Black;
        private float width = 1;
        private BorderStyle style = BorderStyle.Solid;
        private float horizontalCornerRadius;
        private float verticalCornerRadius;

        /// <summary>The dash pattern (/D), null when solid.</summary>
        public float[] DashPattern;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public Color Color
        {
            get => color;
            set
            {
                if (color == value) return;
                color = value;
                OnChanged(nameof(Color));
            }
        }

        /// <summary>The border color of a widget (/MK /BC): the same value as <see cref="Color"/>.</summary>
        public Color BorderColor
        {
            get => Color;
            set => Color = value;
        }

        internal Color ColorInternal => color;

        public float Width
        {
            get => width;
            set
            {
                if (width == value) return;
                width = value;
                OnChanged(nameof(Width));
            }
        }

        public BorderStyle Style
        {
            get => style;
            set
            {
                if (style == value) return;
                style = value;
                OnChanged(nameof(Style));
            }
        }

        /// <summary>The style as written in /BS /S: S, D, B, I, U; null for no border.</summary>
        public PdfName StyleName
        {
            get
            {
                switch (style)
                {
                    case BorderStyle.Solid: return PdfName.Std.S;
                    case BorderStyle.Dashed: return PdfName.Std.D;
                    case BorderStyle.Beveled: return PdfName.Std.B;
                    case BorderStyle.Inset: return PdfName.Std.I;
                    case BorderStyle.Underline: return PdfName.Std.U;
                    default: return null;
                }
            }
            set
            {
                BorderStyle s;
                if (value == null || value.IsNullOrEmpty()) s = BorderStyle.None;
                else if (value == PdfName.Std.S) s = BorderStyle.Solid;
                else if (value == PdfName.Std.D) s = BorderStyle.Dashed;
                else if (value == PdfName.Std.B) s = BorderStyle.Beveled;
                else if (value == PdfName.Std.I) s = BorderStyle.Inset;
                else if (value == PdfName.Std.U) s = BorderStyle.Underline;
                else s = BorderStyle.Unknown;
                Style = s;
            }
        }

        public float HorizontalCornerRadius
        {
            get => horizontalCornerRadius;
            set
            {
                if (horizontalCornerRadius == value) return;
                horizontalCornerRadius = value;
                OnChanged(nameof(HorizontalCornerRadius));
            }
        }

        public float VerticalCornerRadius
        {
            get => verticalCornerRadius;
            set
            {
                if (verticalCornerRadius == value) return;
                verticalCornerRadius = value;
                OnChanged(nameof(VerticalCornerRadius));
            }
        }

        /// <summary>True when a border is drawn: a style other than None, a width and a visible color (or the given one).</summary>
        public bool HasVisibleColor(Color? colorOverride)
        {
            return style != BorderStyle.None && width > 0 && (colorOverride ?? color).IsVisible();
        }

        public Border Clone()
        {
            var b = (Border)MemberwiseClone();
            b.PropertyChanged = null;
            b.DashPattern = (float[])DashPattern?.Clone();
            return b;
        }

        /// <summary>The area inside the border: bounds less the width (twice for beveled and inset borders).</summary>
        public RectangleF GetOuterRectangle(GcGraphics g, RectangleF bounds)
        {
            if (!HasVisibleColor(null))
            {
                return bounds;
            }
            float w = style == BorderStyle.Beveled || style == BorderStyle.Inset ? width * 2 : width;
            var r = bounds;
            r.Inflate(-w, -w);
            return r.Width < 0 || r.Height < 0 ? new RectangleF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2, 0, 0) : r;
        }

        private float[] Dashes => style == BorderStyle.Dashed
            ? DocumentUtilities.DivideValues(DashPattern != null && DashPattern.Length > 0 ? DashPattern : new float[] { 3 }, width)
            : null;

        /// <summary>Draws the border inside bounds (the line centred half a width in).</summary>
        public void Draw(GcGraphics g, RectangleF bounds, Color? colorOverride)
        {
            if (!HasVisibleColor(colorOverride))
            {
                return;
            }
            var c = colorOverride ?? color;
            float h = width / 2;
            if (style == BorderStyle.Underline)
            {
                g.DrawLine(bounds.Left, bounds.Bottom - h, bounds.Right, bounds.Bottom - h, c, width);
                return;
            }
            var r = new RectangleF(bounds.X + h, bounds.Y + h, bounds.Width - width, bounds.Height - width);
            var dashes = Dashes;
            if (dashes != null)
            {
                g.DrawRectangle(r, c, width, dashes);
            }
            else
            {
                g.DrawRectangle(r, c, width);
            }
            if (style == BorderStyle.Beveled || style == BorderStyle.Inset)
            {
                // The inner bevel: a lighter top-left and a darker bottom-right edge.
                var light = style == BorderStyle.Beveled ? Color.White : Color.Gray;
                var dark = style == BorderStyle.Beveled ? Color.Gray : Color.LightGray;
                float x1 = bounds.Left + width * 1.5f, y1 = bounds.Top + width * 1.5f;
                float x2 = bounds.Right - width * 1.5f, y2 = bounds.Bottom - width * 1.5f;
                g.DrawLine(x1, y1, x2, y1, light, width);
                g.DrawLine(x1, y1, x1, y2, light, width);
                g.DrawLine(x1, y2, x2, y2, dark, width);
                g.DrawLine(x2, y1, x2, y2, dark, width);
            }
        }

        /// <summary>Draws the border as a circle inside bounds (round check boxes and radio buttons).</summary>
        public void DrawCircle(GcGraphics g, RectangleF bounds, Color? colorOverride)
        {
            if (!HasVisibleColor(colorOverride))
            {
                return;
            }
            float h = width / 2;
            var r = new RectangleF(bounds.X + h, bounds.Y + h, bounds.Width - width, bounds.Height - width);
            var dashes = Dashes;
            if (dashes != null)
            {
                g.DrawEllipse(r, colorOverride ?? color, width, dashes);
            }
            else
            {
                g.DrawEllipse(r, colorOverride ?? color, width);
            }
        }

        /// <summary>Draws a vertical separator line (between the cells of a comb text field).</summary>
        public void DrawSeparator(GcGraphics g, float x, float y, float height, Color? colorOverride)
        {
            if (!HasVisibleColor(colorOverride))
            {
                return;
            }
            var dashes = Dashes;
            if (dashes != null)
            {
                g.DrawLine(x, y, x, y + height, colorOverride ?? color, width, dashes);
            }
            else
            {
                g.DrawLine(x, y, x, y + height, colorOverride ?? color, width);
            }
        }
    }
}
