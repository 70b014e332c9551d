using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FarPoint.Win.Spread
{
    /// <summary>The frame's shapes: a band of a given width inside the cell's edge, on the sides asked for.</summary>
    internal static class FocusFrame
    {
        internal static Region Band(Rectangle cell, int thickness, bool left, bool top, bool right, bool bottom)
        {
            var band = new Region(Rectangle.Empty);
            int t = Math.Max(0, thickness);
            if (left) band.Union(new Rectangle(cell.X, cell.Y, Math.Min(t, cell.Width), cell.Height));
            if (top) band.Union(new Rectangle(cell.X, cell.Y, cell.Width, Math.Min(t, cell.Height)));
            if (right) band.Union(new Rectangle(cell.Right - Math.Min(t, cell.Width), cell.Y, Math.Min(t, cell.Width), cell.Height));
            if (bottom) band.Union(new Rectangle(cell.X, cell.Bottom - Math.Min(t, cell.Height), cell.Width, Math.Min(t, cell.Height)));
            return band;
        }

        /// <summary>The pen's line along the middle of each side's band.</summary>
        internal static void Lines(Graphics g, Pen pen, Rectangle cell, int thickness, bool left, bool top, bool right, bool bottom)
        {
            if (thickness <= 0)
                return;
            float h = thickness / 2f;
            if (left) g.DrawLine(pen, cell.X + h, cell.Y, cell.X + h, cell.Bottom);
            if (top) g.DrawLine(pen, cell.X, cell.Y + h, cell.Right, cell.Y + h);
            if (right) g.DrawLine(pen, cell.Right - h, cell.Y, cell.Right - h, cell.Bottom);
            if (bottom) g.DrawLine(pen, cell.X, cell.Bottom - h, cell.Right, cell.Bottom - h);
        }
    }

    /// <summary>The grid's own frame (the highlight colour) at a chosen width.</summary>
    public class DefaultFocusIndicatorRenderer : IFocusIndicatorRenderer
    {
        public DefaultFocusIndicatorRenderer(int thickness)
        {
            Thickness = thickness;
        }

        public int Thickness { get; set; }

        public virtual void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            using (var brush = new SolidBrush(SystemColors.Highlight))
            using (Region band = FocusFrame.Band(new Rectangle(x, y, width, height), Thickness, left, top, right, bottom))
                g.FillRegion(brush, band);
        }
    }

    /// <summary>The default frame dashed; Position is the dash offset the animation steps.</summary>
    public class AnimatedDefaultFocusIndicatorRenderer : DefaultFocusIndicatorRenderer
    {
        public AnimatedDefaultFocusIndicatorRenderer(int thickness) : base(thickness)
        {
        }

        public int Position { get; set; }

        public override void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            using (var pen = new Pen(SystemColors.Highlight, Thickness) { DashStyle = DashStyle.Dash, DashOffset = Position })
                FocusFrame.Lines(g, pen, new Rectangle(x, y, width, height), Thickness, left, top, right, bottom);
        }
    }

    /// <summary>A dashed frame of one colour; Position is the dash offset.</summary>
    public class MarqueeFocusIndicatorRenderer : IFocusIndicatorRenderer
    {
        public Color Color { get; set; } = Color.Black;
        public int Thickness { get; set; } = 1;
        public int Position { get; set; }

        public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            using (var pen = new Pen(Color, Thickness) { DashStyle = DashStyle.Dash, DashOffset = Position })
                FocusFrame.Lines(g, pen, new Rectangle(x, y, width, height), Thickness, left, top, right, bottom);
        }
    }

    /// <summary>The default frame with a white line along its inner edge, so it shows on dark and highlighted cells.</summary>
    public class EnhancedFocusIndicatorRenderer : DefaultFocusIndicatorRenderer, ICloneable
    {
        public EnhancedFocusIndicatorRenderer(int thickness) : base(thickness)
        {
        }

        public override void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            base.Paint(g, x, y, width, height, left, top, right, bottom);
            if (Thickness > 0)
                FocusFrame.Lines(g, Pens.White, Rectangle.Inflate(new Rectangle(x, y, width, height), -Thickness, -Thickness), 1, left, top, right, bottom);
        }

        public object Clone() => new EnhancedFocusIndicatorRenderer(Thickness);
    }

    /// <summary>A dotted frame of Color over a band of BackColor (empty: no band).</summary>
    public class FlatFocusIndicatorRenderer : IFocusIndicatorRenderer
    {
        public FlatFocusIndicatorRenderer() : this(1, Color.Black, Color.Empty)
        {
        }

        public FlatFocusIndicatorRenderer(int thickness, Color color, Color backColor)
        {
            Thickness = thickness;
            Color = color;
            BackColor = backColor;
        }

        public int Thickness { get; set; }
        public Color Color { get; set; }
        public Color BackColor { get; set; }

        public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            var cell = new Rectangle(x, y, width, height);
            if (!BackColor.IsEmpty)
                using (var brush = new SolidBrush(BackColor))
                using (Region band = FocusFrame.Band(cell, Thickness, left, top, right, bottom))
                    g.FillRegion(brush, band);
            using (var pen = new Pen(Color, Thickness) { DashStyle = DashStyle.Dot })
                FocusFrame.Lines(g, pen, cell, Thickness, left, top, right, bottom);
        }
    }

    /// <summary>
    /// A frame band filled with a pattern image: an image smaller than the thickness repeats, a larger one is cropped
    /// (the focus editor's rule). The image is copied, so the caller may dispose its own.
    /// </summary>
    public class CustomFocusIndicatorRenderer : IFocusIndicatorRenderer, ICloneable
    {
        public CustomFocusIndicatorRenderer(Bitmap bitmap, int thickness)
        {
            Bitmap = bitmap == null ? null : new Bitmap(bitmap);
            Thickness = thickness;
        }

        public Bitmap Bitmap { get; }
        public int Thickness { get; set; }

        public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            if (Bitmap == null)
                return;
            using (var brush = new TextureBrush(Bitmap, WrapMode.Tile))
            using (Region band = FocusFrame.Band(new Rectangle(x, y, width, height), Thickness, left, top, right, bottom))
            {
                brush.TranslateTransform(x, y);
                g.FillRegion(brush, band);
            }
        }

        public object Clone() => new CustomFocusIndicatorRenderer(Bitmap, Thickness);
    }

    /// <summary>An image drawn over the cell; pixels of TransparencyColor (empty: none) are left out.</summary>
    public class ImageFocusIndicatorRenderer : IFocusIndicatorRenderer
    {
        public ImageFocusIndicatorRenderer(Image image, Color transparencyColor)
        {
            Image = image;
            TransparencyColor = transparencyColor;
        }

        public Image Image { get; }
        public Color TransparencyColor { get; }

        public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            if (Image == null)
                return;
            using (var attributes = new ImageAttributes())
            {
                if (!TransparencyColor.IsEmpty)
                    attributes.SetColorKey(TransparencyColor, TransparencyColor);
                g.DrawImage(Image, new Rectangle(x, y, width, height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }

    /// <summary>The frame of the cell being edited: the border's sides drawn on the cell.</summary>
    public class EditingFocusIndicatorRenderer : IFocusIndicatorRenderer
    {
        public IBorder Border { get; set; }

        public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            (Border as ComplexBorder)?.Paint(g, new Rectangle(x, y, width, height));
        }
    }
}
