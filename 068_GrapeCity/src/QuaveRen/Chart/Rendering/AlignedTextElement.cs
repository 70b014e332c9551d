/*
 * Places and draws a single text label next to a point. GetAnchor turns the Alignment into a text
 * anchor and a unit offset direction. CreateLabel moves the label out by that direction, clamps it
 * into Bounds when Bounds is set, and reads its rectangle at the final spot. DrawText attaches the
 * optional border line and backdrop before adding the label to the renderer. GetLabelBounds runs
 * the same placement for one data point without drawing: it formats the point's text through the
 * series owner and returns the canvas text bounds at the transformed position.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using Alignment = GrapeCity.QuaveRen.Chart.Core.Objects.Alignment;

    internal class AlignedTextElement : RenderElement
    {
    	// The names the renderers use for these members.
    	internal Line Border => Line;
    	internal BackdropElement Background => Placement;
    	internal TextStyle2 TextStyle => Style;
    	internal string Content => Text;
    	internal string Format => Text;

        public Line Line
        {
            get { return line; }
            set { line = value;  }
        }
        private Line line = null;

        public BackdropElement Placement
        {
            get { return placement; }
            set { placement = value;  }
        }
        private BackdropElement placement = null;

        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
        private Alignment alignment;

        public TextStyle2 Style
        {
            get { return style; }
            set { style = value; }
        }
        /// <summary>
        /// Starts non-null; if set to null, DrawText adds no label and GetLabelBounds returns an
        /// empty rectangle.
        /// </summary>
        private TextStyle2 style = new TextStyle2();

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
		private string text = string.Empty;

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }
        /// <summary>
        /// Empty means no clamping; any other rectangle makes CreateLabel pull the label inside it.
        /// </summary>
        private RectangleF bounds = RectangleF.Empty;

        /// <summary>
        /// b is the anchor point, c the text and d a size that widens the offset (see CreateLabel).
        /// The anti-aliasing mode is applied at the start and reset at the end, whether or not a
        /// label was added.
        /// </summary>
        public void DrawText (ChartRendererBase a, PointF b, string c, float d)
        {
            ChartRendererBase renderer = a;
            AntiAliasMode mode = antiAlias;
            renderer.ApplyAntiAlias (mode);
            // Empty text or a null style adds no label.
            if (!String.IsNullOrEmpty (c) && style != null)
            {
                // g receives the label rectangle read at the final position, which sizes the
                // backdrop.
                var f = CreateLabel (a, this, b, c, d, Bounds, out RectangleF g);

                if (line != null) f.Line = line;
                if (placement != null)
                {
                    // The shared backdrop is refitted on each call, so it matches the label from
                    // the latest call.
                    placement.Backdrop.FitToRectangle (g);
                    f.Backdrop = placement.Backdrop;
                }

                a.AddItem (f);
            }

            a.ResetAntiAlias (antiAlias);
        }

        /// <summary>
        /// Builds an unpositioned TextLabel to get its size, computes the offset position, clamps
        /// it into f and then reads the rectangle again at the final position into g. DrawText and
        /// GetLabelBounds both go through here.
        /// </summary>
        private static TextLabel CreateLabel (ChartRendererBase a, AlignedTextElement b, PointF c, string d, float e, RectangleF f, out RectangleF g)
        {
            Shape2 p = b.style.ToTextFormat ();
            int i, j;
            GetAnchor (b.Alignment, out TextAnchor textAnchor, out i, out j);
            bool k = a.IsMirrored;
            // On a mirrored renderer the offset directions swap axes, and the measured width and
            // height are swapped below to match.
            if (k) { var t = i; i = j; j = t; }
            p.azet = textAnchor;
            var h = new TextLabel (p, c, d);
            // tmp, the azen rectangle returned for h, supplies the size used for the offset and
            // for clamping.
            RectangleF tmp = a.__neac246d156cce3167223053c (h).azen;
            SizeF m = k ? new SizeF (tmp.Height, tmp.Width) : tmp.Size;
            // Offset distance example: e=10 and a label 12 high give max(6, 3.6) = 6, so TopRight
            // (i=1, j=1) moves the label from (50,50) to (56,56). With e=0 the distance is 30% of
            // the label height.
            float n = (float)System.Math.Max (e * 0.6, tmp.Height * 0.3);
            PointF o = new PointF (c.X + n*i, c.Y + n*j);
            // Each axis is tested on the edge the label extends toward. With i=1, f.Right=100,
            // o.X=95 and width 20, 115 exceeds 100, so o.X becomes 80. When i or j is 0, o itself
            // is tested, and a point outside f is moved onto the edge.
            if (!f.IsEmpty)
            {
                // if the label is outside the bounds, move it into bounds
                if (f.Right < o.X + m.Width * i) o.X = f.Right  - m.Width * i;
                else if (f.Left  > o.X + m.Width * i) o.X = f.Left   - m.Width * i;
                if (f.Bottom < o.Y + m.Height * j) o.Y = f.Bottom - m.Height * j;
                else if (f.Top   > o.Y + m.Height * j) o.Y = f.Top    - m.Height * j;
            }
            h.Position = o;
            g = a.__neac246d156cce3167223053c (h).azen;
            return h;
        }

        /// <summary>
        /// Computes where the label for point b of series d would land, without drawing it. The
        /// point's own Descriptor is used if present, otherwise the series Marker. Its Decoration
        /// supplies the style and template, and its Size sets the offset.
        /// </summary>
        internal static RectangleF GetLabelBounds (ProjectedRenderer a, int b, PointF c, DataSeries d, RectangleF e)
        {
            var f = d.Presentation[b].Descriptor ?? d.Marker;
            AlignedTextElement g = f.Decoration;
            if (g.Style == null)
                return RectangleF.Empty;
            string h = d.Owner.FormatLabelText (d, b, g.Text);
            TextLabel j = CreateLabel (a, g, c, h, f.Size, e, out _);
            // The label position is transformed before the canvas measures the text there.
            PointF[] k = a.TransformPoints (new PointF[] { j.Position });
            return a.Canvas.GetTextBounds (h, k[0], j.Style).azen;
        }

        /// <summary>
        /// c and d give the unit direction of the offset. The anchor is on the side facing the
        /// point, so the text sits away from it. Center and Auto get no offset.
        /// </summary>
        private static void GetAnchor (Alignment a, out TextAnchor b, out int c, out int d)
        {
            c = d = 0;
            switch (a)
            {
                case Alignment.Top: b = TextAnchor.BottomMiddle; d = 1; return;
                case Alignment.Bottom: b = TextAnchor.TopMiddle; d = -1; return;
                case Alignment.BottomLeft: b = TextAnchor.TopRight; c = -1; d = -1; return;
                case Alignment.BottomRight: b = TextAnchor.TopLeft; c = 1; d = -1; return;
                case Alignment.Center: b = TextAnchor.Center; return;
                case Alignment.Right: b = TextAnchor.MiddleLeft; c = 1; return;
                case Alignment.Left: b = TextAnchor.MiddleRight; c = -1; return;
                // Auto shares Top's anchor but leaves d at 0, so it gets no offset.
                case Alignment.Auto: b = TextAnchor.BottomMiddle; return;
                case Alignment.TopRight: b = TextAnchor.BottomLeft; c = 1; d = 1; return;
                case Alignment.TopLeft: b = TextAnchor.BottomRight; c = -1; d = 1; return;
                // None, and any value not listed above, throws.
                default: throw new InvalidOperationException("Cannot use None");
            }
        }
    }
}
