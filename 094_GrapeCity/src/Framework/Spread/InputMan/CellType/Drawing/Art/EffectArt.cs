/*
 * Paints decorative effects around an outline path onto a Graphics: a solid shadow offset from the
 * shape, a glow built from stacked strokes, and gradient star sparkles scattered near the path's
 * points. Each class takes its settings from plain properties and does all its work in Draw, which
 * reads the path but leaves it unchanged. ShadowEffect always, and GlowingEffect in its Outer and
 * Inner modes, narrow the clip while painting and put the saved clip back before returning.
 * PlaneTextArt calls these through its Shadow property, before the text fill, and its Decoration
 * property, after the stroke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art
{
    [TypeConverter(typeof(EffectArtConverter))]
    internal abstract class EffectArt
    {
        protected EffectArt()
        {
        }

        public abstract void Draw(Graphics graphics, GraphicsPath path);

        public override string ToString()
        {
            base.ToString();
            // Returns the runtime type name, so a ShadowEffect shows as "ShadowEffect".
            return GetType().Name;
        }
    }

    internal class ShadowEffect : EffectArt
    {
        /// <summary>
        /// Applied on both axes, so a positive value moves the shadow right and down by the same
        /// amount.
        /// </summary>
        private float _offset = 5f;
        private Color _color = SystemColors.GrayText;

        public ShadowEffect()
        {

        }

        public float Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public override void Draw(Graphics graphics, GraphicsPath path)
        {
            using (Brush brush = new SolidBrush(Color))
            {
                // Save the clip, then exclude the shape's own area so the shadow only shows where
                // the shape will not cover it. The exclusion uses the untranslated path, so with
                // Offset 5 the visible shadow is the part of the shape shifted 5 right and 5 down
                // that falls outside the original.
                Region oldClip = graphics.Clip;
                graphics.ExcludeClip(new Region(path));
                // Shift, fill and shift back by the same amount so the caller's transform is
                // unchanged afterwards; with Offset 5 a path point at (10,10) is filled at
                // (15,15).
                graphics.TranslateTransform(Offset, Offset);
                graphics.FillPath(brush, path);
                graphics.TranslateTransform(-Offset, -Offset);
                graphics.Clip = oldClip;
            }
        }
    }

    internal class GlowingEffect : EffectArt
    {
        private Color _color = Color.Gray;
        private int _luminosity = 10;
        private GlowingMode _mode;

        public GlowingEffect()
        {
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public int Luminosity
        {
            get
            {
                return _luminosity;
            }
            set
            {
                _luminosity = value;
            }
        }

        public GlowingMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }

        public override void Draw(Graphics graphics, GraphicsPath path)
        {
            Region oldClip = null;
            // Outer removes the path's interior from the clip so only the part of each stroke
            // outside the outline shows; Inner clips to the interior so only the inside half
            // shows; Both leaves the clip alone and shows the whole stroke.
            if (Mode == GlowingMode.Outer)
            {
                oldClip = graphics.Clip;
                graphics.ExcludeClip(new Region(path));
            }
            else if (Mode == GlowingMode.Inner)
            {
                oldClip = graphics.Clip;
                graphics.Clip = new Region(path);
            }
            // Draws from the widest, faintest stroke to the narrowest, most opaque one: width is
            // Luminosity - i and alpha is 255 / width. With Luminosity 10 the widths run 10 down
            // to 1 and alpha runs 25, 28, 31, 36, 42, 51, 63, 85, 127, 255, building a fade away
            // from the outline. A Luminosity of zero or less draws nothing.
            for (int i = 0; i < Luminosity; i++)
            {
                using (Pen pen = new Pen(Color.FromArgb(255 / (Luminosity - i), Color), Luminosity - i))
                {
                    // Round joins keep thick strokes from forming pointed miter spikes at sharp
                    // glyph corners.
                    pen.LineJoin = LineJoin.Round;
                    graphics.DrawPath(pen, path);
                }
            }
            // Only Outer and Inner saved the clip before replacing it, so only they restore it
            // here.
            if (Mode != GlowingMode.Both)
            {
                graphics.Clip = oldClip;
            }
        }
    }

    internal class StarEffect : EffectArt
    {
        private Color _color = SystemColors.GrayText;
        private int _size = 10;
        /// <summary>
        /// Seed for the Random in Draw; the same seed and path give the same star layout on every
        /// repaint.
        /// </summary>
        private int _flashSeed;
        /// <summary>
        /// Minimum distance between accepted star centres.
        /// </summary>
        private int _sparsity = 15;

        public StarEffect()
        {
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public int FlashSeed
        {
            get
            {
                return _flashSeed;
            }
            set
            {
                _flashSeed = value;
            }
        }


        public int Sparsity
        {
            get
            {
                return _sparsity;
            }
            set
            {
                _sparsity = value;
            }
        }

        public override void Draw(Graphics graphics, GraphicsPath path)
        {
            Random random = new Random(_flashSeed);
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;

            // A negative Size falls back to half-width 10 and half-height 20; otherwise the star
            // is twice as tall as wide, so Size 10 gives 10 and 20.
            int originalWidth = 10;
            int originalHeight = 20;

            if (_size >= 0)
            {
                originalWidth = _size;
                originalHeight = _size + _size;
            }

            List<PointF> list = new List<PointF>();
            for (int i = 0; i < points.Length; i++)
            {
                PointF p = points[i];
                // Jitter each point: Random.Next excludes its upper bound, so with half-width 10
                // the x shift is -2..1 and with half-height 20 the y shift is -5..4; Size 0 gives
                // Next(0,0), which returns 0.
                p.X += random.Next(-originalWidth / 4, originalWidth / 4);
                p.Y += random.Next(-originalHeight / 4, originalHeight / 4);
                // Greedy thinning in path order: a point is kept only if no already kept point
                // lies closer than Sparsity, so with Sparsity 15 a point at (10,5) is dropped
                // after one at (0,0), their distance being about 11.2.
                bool flag = true;
                for (int j = 0; j < list.Count; j++)
                {
                    if (Math.Sqrt((list[j].X - p.X) * (list[j].X - p.X) + (list[j].Y - p.Y) * (list[j].Y - p.Y)) < _sparsity)
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    list.Add(p);
                }
            }

            // Four quarter-ellipse arcs, each centred on a corner of the box (0,0)-(2w,2h), bow
            // inward to form a four-pointed star with tips at (w,0), (0,h), (w,2h) and (2w,h)
            // around the centre (w,h); for w 10 and h 20 the box is 20 by 40.
            GraphicsPath star = new GraphicsPath();
            star.AddArc(
                new Rectangle(-originalWidth, -originalHeight, originalWidth + originalWidth, originalHeight + originalHeight),
                0, 90);
            star.AddArc(
                new Rectangle(-originalWidth, originalHeight, originalWidth + originalWidth, originalHeight + originalHeight),
                -90, 90);
            star.AddArc(
                new Rectangle(originalWidth, originalHeight, originalWidth + originalWidth, originalHeight + originalHeight),
                -180, 90);
            star.AddArc(
                new Rectangle(originalWidth, -originalHeight, originalWidth + originalWidth, originalHeight + originalHeight),
                90, 90);
            star.CloseFigure();

            Matrix matrix = new Matrix();
            GraphicsPath tempStar = (GraphicsPath)star.Clone();
            RectangleF bounds = tempStar.GetBounds();
            // The gradient runs from Color at the star's centre to transparent at its outline, so
            // each star fades out toward its tips.
            using (PathGradientBrush brush = new PathGradientBrush(tempStar))
            {
                brush.CenterColor = Color;
                brush.SurroundColors = new Color[] { Color.Transparent };

                for (int i = 0; i < list.Count; i++)
                {
                    matrix.Reset();
                    // Each star gets independent scale factors in [0.5, 1.5). Scale acts after
                    // Translate in point order, so translating by the target point divided by the
                    // scale, minus (w,h), lands the star centre exactly on the point: for x 100,
                    // scale 1.5 and w 10 the translation is 56.67 and (10 + 56.67) * 1.5 = 100.
                    float xScale = (float)random.NextDouble() + 0.5F;
                    float yScale = (float)random.NextDouble() + 0.5F;
                    matrix.Scale(xScale, yScale);
                    matrix.Translate(list[i].X / xScale - originalWidth, list[i].Y / yScale - originalHeight);
                    brush.Transform = matrix;
                    // Map the untransformed star bounds through the same matrix and fill that
                    // rectangle, which covers the placed star. Random calls happen in a fixed
                    // order, two Next per path point then two NextDouble per star, so changing
                    // that order changes the layout for a given seed.
                    PointF[] pts = new PointF[]{bounds.Location,
                        new PointF(bounds.Right,bounds.Bottom)};
                    matrix.TransformPoints(pts);
                    graphics.FillRectangle(brush, RectangleF.FromLTRB(
                        pts[0].X, pts[0].Y,
                        pts[1].X, pts[1].Y));
                }
            }
        }
    }
}
