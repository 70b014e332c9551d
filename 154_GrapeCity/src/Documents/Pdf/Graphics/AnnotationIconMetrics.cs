using System;
using GrapeCity.Documents.Drawing;
using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.Documents.Pdf.Graphics
{
    /// <summary>
    /// The icons drawn for text, caret, file attachment, sound and signature annotations: a natural
    /// size in points and a plain outline (filled and stroked) with detail strokes, given in a unit
    /// box (0..1, y down) and scaled to the bounds they are drawn into.
    /// </summary>
    internal sealed class AnnotationIconMetrics
    {
        private readonly float[] m_Outline;
        private readonly float[][] m_Strokes;

        private AnnotationIconMetrics(float width, float height, float[] outline, params float[][] strokes)
        {
            Width = width;
            Height = height;
            m_Outline = outline;
            m_Strokes = strokes;
        }

        /// <summary>The natural width in points.</summary>
        public float Width { get; }

        /// <summary>The natural height in points.</summary>
        public float Height { get; }

        internal float q => Width;

        internal float r => Height;

        public static readonly AnnotationIconMetrics Note = new AnnotationIconMetrics(20, 20,
            new[] { .1f, 0, .7f, 0, .9f, .2f, .9f, 1, .1f, 1 },
            new[] { .7f, 0, .7f, .2f, .9f, .2f }, new[] { .25f, .4f, .75f, .4f }, new[] { .25f, .6f, .75f, .6f }, new[] { .25f, .8f, .75f, .8f });

        public static readonly AnnotationIconMetrics Comment = new AnnotationIconMetrics(20, 20,
            new[] { 0, 0, 1, 0, 1, .7f, .45f, .7f, .2f, 1, .25f, .7f, 0, .7f },
            new[] { .2f, .25f, .8f, .25f }, new[] { .2f, .45f, .8f, .45f });

        public static readonly AnnotationIconMetrics Help = new AnnotationIconMetrics(20, 20,
            new[] { .3f, 0, .7f, 0, 1, .3f, 1, .7f, .7f, 1, .3f, 1, 0, .7f, 0, .3f },
            new[] { .35f, .35f, .4f, .22f, .6f, .22f, .65f, .35f, .5f, .5f, .5f, .65f }, new[] { .5f, .75f, .5f, .82f });

        public static readonly AnnotationIconMetrics Insert = new AnnotationIconMetrics(20, 17,
            new[] { .5f, 0, 1, 1, 0, 1 });

        public static readonly AnnotationIconMetrics Key = new AnnotationIconMetrics(20, 20,
            new[] { .1f, .1f, .4f, .1f, .5f, .25f, .5f, .4f, .4f, .5f, .1f, .5f, 0, .4f, 0, .2f },
            new[] { .45f, .45f, 1, 1 }, new[] { .8f, .8f, .7f, .9f }, new[] { .9f, .9f, .8f, 1 }, new[] { .2f, .25f, .3f, .25f });

        public static readonly AnnotationIconMetrics NewParagraph = new AnnotationIconMetrics(20, 20,
            new[] { .5f, 0, 1, .45f, 0, .45f },
            new[] { .1f, 1, .1f, .6f, .4f, 1, .4f, .6f }, new[] { .6f, 1, .6f, .6f, .8f, .6f, .9f, .7f, .8f, .8f, .6f, .8f });

        public static readonly AnnotationIconMetrics Paragraph = new AnnotationIconMetrics(20, 20,
            new[] { .55f, 0, .2f, 0, .05f, .2f, .2f, .45f, .55f, .45f },
            new[] { .55f, 0, .55f, 1 }, new[] { .8f, 0, .8f, 1 }, new[] { .55f, 0, .9f, 0 });

        public static readonly AnnotationIconMetrics Caret = new AnnotationIconMetrics(15, 10,
            new[] { .5f, 0, 1, 1, .5f, .6f, 0, 1 });

        public static readonly AnnotationIconMetrics FileAttachmentGraph = new AnnotationIconMetrics(14, 20,
            new float[] { 0, 0, 1, 0, 1, 1, 0, 1 },
            new[] { .15f, .15f, .15f, .85f, .85f, .85f }, new[] { .35f, .85f, .35f, .55f }, new[] { .55f, .85f, .55f, .35f }, new[] { .75f, .85f, .75f, .45f });

        public static readonly AnnotationIconMetrics FileAttachmentTag = new AnnotationIconMetrics(14, 20,
            new[] { 0, .2f, .5f, 0, 1, .2f, 1, 1, 0, 1 },
            new[] { .4f, .2f, .6f, .2f });

        public static readonly AnnotationIconMetrics FileAttachmentPin = new AnnotationIconMetrics(14, 20,
            new[] { .2f, 0, .8f, 0, .7f, .15f, .7f, .4f, .95f, .55f, .05f, .55f, .3f, .4f, .3f, .15f },
            new[] { .5f, .55f, .5f, 1 });

        public static readonly AnnotationIconMetrics FileAttachmentPaperclip = new AnnotationIconMetrics(14, 20,
            new float[0],
            new[] { .7f, .3f, .7f, .85f, .5f, 1, .3f, .85f, .3f, .1f, .45f, 0, .6f, .1f, .6f, .75f, .5f, .85f, .4f, .75f, .4f, .3f });

        /// <summary>The Ear sound icon.</summary>
        public static readonly AnnotationIconMetrics l = new AnnotationIconMetrics(20, 20,
            new float[0],
            new[] { .35f, .9f, .45f, 1, .6f, .95f, .65f, .7f, .85f, .45f, .8f, .15f, .55f, 0, .3f, .1f, .2f, .35f }, new[] { .4f, .35f, .5f, .25f, .6f, .35f, .5f, .55f });

        /// <summary>The Mic sound icon.</summary>
        public static readonly AnnotationIconMetrics m = new AnnotationIconMetrics(20, 20,
            new[] { .35f, 0, .65f, 0, .65f, .6f, .35f, .6f },
            new[] { .2f, .45f, .2f, .7f, .8f, .7f, .8f, .45f }, new[] { .5f, .7f, .5f, 1 }, new[] { .3f, 1, .7f, 1 });

        /// <summary>The Speaker sound icon.</summary>
        public static readonly AnnotationIconMetrics n = new AnnotationIconMetrics(20, 20,
            new[] { 0, .35f, .25f, .35f, .55f, .05f, .55f, .95f, .25f, .65f, 0, .65f },
            new[] { .7f, .35f, .75f, .5f, .7f, .65f }, new[] { .85f, .2f, .95f, .5f, .85f, .8f });

        /// <summary>The icon in the corner of a signature field.</summary>
        public static readonly AnnotationIconMetrics SignatureIcon = new AnnotationIconMetrics(16, 16,
            new[] { .55f, .1f, .75f, 0, .9f, .15f, .4f, .65f, .25f, .7f, .3f, .55f },
            new[] { 0, .9f, .2f, .8f, .35f, .95f, .5f, .85f }, new[] { .6f, .9f, 1, .9f });

        /// <summary>
        /// Draws the icon scaled into bounds: the outline filled with fillColor and stroked with
        /// strokeColor, then the detail strokes. opacity (0..1) scales the alpha of both colours.
        /// </summary>
        public void Draw(GcGraphics g, RectangleF bounds, Color strokeColor, Color fillColor, float opacity)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            var stroke = Fade(strokeColor, opacity);
            var fill = Fade(fillColor, opacity);
            float lineWidth = Math.Max(0.5f, Math.Min(bounds.Width, bounds.Height) / 20f);
            if (m_Outline.Length >= 6)
            {
                var outline = ToPoints(m_Outline, bounds);
                if (fill.A > 0)
                    g.FillPolygon(outline, fill);
                if (stroke.A > 0)
                    g.DrawPolygon(outline, stroke, lineWidth);
            }
            if (stroke.A > 0)
            {
                foreach (var s in m_Strokes)
                    g.DrawLines(ToPoints(s, bounds), stroke, lineWidth);
            }
        }

        private static Color Fade(Color c, float opacity)
        {
            opacity = Math.Max(0f, Math.Min(1f, opacity));
            return Color.FromArgb((int)Math.Round(c.A * opacity), c);
        }

        private static PointF[] ToPoints(float[] xy, RectangleF bounds)
        {
            var pts = new PointF[xy.Length / 2];
            for (int i = 0; i < pts.Length; i++)
                pts[i] = new PointF(bounds.X + xy[2 * i] * bounds.Width, bounds.Y + xy[2 * i + 1] * bounds.Height);
            return pts;
        }
    }
}
