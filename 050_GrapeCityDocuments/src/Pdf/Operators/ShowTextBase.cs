/*
 * Operators that show text in a content stream. ShowTextBase keeps the glyph run sequence and
 * graphics state given at construction, and uses them to measure glyph spans, compare operators,
 * read the text and build per-glyph rectangles. ShowTextPdfString and its subclasses (Tj, ', ")
 * carry one PdfString operand, and ShowTextGlyphPositioning (TJ) carries a PdfArray. Each writes
 * its own operands through WriteOperands and exposes them through ToPdfArray as an array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Font;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Operators
{
    /// <summary>
    /// Represents the operators for text display.
    /// </summary>
    public abstract class ShowTextBase : OperatorBase, IVisualOperator
    {
        /// <summary>
        /// Null or empty means no glyph data. MeasureSpan, GetBounds, GetText, GetGlyphRectangles
        /// and the Desc properties then return zero, null or empty text instead of failing.
        /// </summary>
        internal GlyphRunSequence Font;
        /// <summary>
        /// Used by MeasureSpan for the width formula and by GetGlyphRectangles, which returns null
        /// when this is null or its render mode is Clip.
        /// </summary>
        internal ContentInterpreterBase.GraphicsState GraphicsState;

        /// <summary>
        /// Gives the operand as an array in either case: Tj-style operators wrap their string, and
        /// TJ returns its own array.
        /// </summary>
        internal abstract PdfArray ToPdfArray();

		internal ShowTextBase(GlyphRunSequence gm, ContentInterpreterBase.GraphicsState gs)
		{
			Font = gm;
			GraphicsState = gs;
		}


		/// <summary>
		/// Sums the a values of glyphs i through i+cc-1, counts them, and counts those whose c.e is
		/// set. It passes the three totals to GraphicsState.b when IsType3Font is true and puts the
		/// result in wy, or otherwise passes them to GraphicsState.a and puts the result in wx. The
		/// other output stays 0. The caller must keep i+cc within Font.Count.
		/// </summary>
		internal void MeasureSpan(int i, int cc, out float wx, out float wy)
		{
			wx = wy = 0;
			// With no glyphs both outputs stay 0 and the graphics state is not consulted.
			if (Font == null || Font.Count <= 0)
				return;
			int ccnt = 0, sp = 0, eic = i + cc;
			float w = 0;
			for (int n = i; n < eic; n++)
			{
				var gp = Font[n];
				w += gp.a;
				if (gp.c != null && gp.c.e)
					sp++;
				ccnt++;
			}
			// Only one axis is filled, chosen by the glyph run type.
			if (IsType3Font())
				wy = GraphicsState.b(w, ccnt, sp);
			else
				wx = GraphicsState.a(w, ccnt, sp);
		}

		/// <summary>
		/// True exactly when Font is a VerticalWritingFont. MeasureSpan uses this to pick the wy/b
		/// branch.
		/// </summary>
		internal bool IsType3Font()
		{
			return Font is VerticalWritingFont;
		}

        /// <summary>
        /// Gets bounding box of the text before applying any transformations.
        /// </summary>
        /// <returns></returns>
        public RectangleF? GetBounds()
        {
            if(this.Font == null)
                return null;
            return this.Font.cb().ToRect();
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (!base.IsSame(other))
                return false;
            var b = other as ShowTextBase;
            if (b != null)
            {
                // Two operators with no glyph data count as the same.
                if (this.Font == null && b.Font == null)
                    return true;
                if(this.Font != null && b.Font != null)
                {
                    // Glyph sequences must match one for one. A glyph with c is compared by c.ark.
                    // A glyph without c is compared by its a value through FloatComparer.e. If one
                    // glyph has c and the other does not, the operators differ.
                    if (this.Font.Count != b.Font.Count)
                        return false;
                    for(int i = 0; i < this.Font.Count; i++)
                    {
                        var gp = Font[i];
                        var gpb = b.Font[i];
                        if(gp.c != null && gpb.c != null)
                        {
                            if (gp.c.ark != gpb.c.ark)
                                return false;
                        }
                        else if(gp.c == null && gpb.c == null)
                        {
                            if (!FloatComparer.e(gp.a, gpb.a))
                                return false;
                        }
                        else return false;
                    }
                    return true;
                }
            }
            // Also reached when other is not a ShowTextBase, or when only one side has glyph data.
            return false;
        }


        /// <summary>
        /// Gets string content of the operator.
        /// </summary>
        /// <returns>Text if the operator displays text, and null otherwise.</returns>
        public string GetText()
        {
            // Null when there is no glyph data.
            return this.Font?.e();
        }


        /// <summary>
        /// Builds one rectangle per glyph in a frame rotated back by the text angle, so the glyphs
        /// lie along the X axis. Returns null when there are no glyphs, no graphics state, a Clip
        /// render mode, no matrix from aru, or a zero scale.
        /// </summary>
        internal GlyphBounds GetGlyphRectangles()
        {
            var gm = Font;
            if (gm == null || gm.Count == 0)
                return null;
            var gs = GraphicsState;
            if (gs == null || gs.bs == TextRenderingMode.Clip)
                return null;
            
            var bs = Font.aru;
            DMatrix m;
            if (!DMatrix.TryCreate(bs, out m))
                return null;
            if (m.ScaleX == 0 || m.ScaleY == 0)
                return null;

            //get x, y-scales after skew-free transformation:
            var scx = Math.Abs(m.ScaleX);
            var scy = Math.Abs(m.ScaleY);

            // In vertical runs the writing direction is the matrix Y axis. The angle is turned a
            // further quarter turn plus the X skew, so that direction also maps onto X after
            // un-rotation.
            var bv = gm is VerticalWritingFont;
            float a = m.Rotation;
            // Brings the angle into 0..2π. For example, -π/2 becomes 3π/2.
            if (a < 0)
                a = (float)(Math.PI * 2) + a;

            if(bv)
            {
                a += (float)(Math.PI / 2) + m.SkewX;
                if (a > Math.PI * 2)
                    a -= (float)(Math.PI * 2);
            }

            //skew-free matrix:
            Matrix3x2 im = Matrix3x2.CreateRotation(-a);

            //line bounds:
            float lminy = float.MaxValue, lmaxy = float.MinValue;
            //transformation of origin:
            var org = bs.Transform(0, 0);
            // The rotated origin is where the first rectangle starts and what the first width is
            // measured from.
            org = im.Transform(org);
            float px = org.X;
            float passed = 0;
            var r = new GlyphBounds();
            r.Rotation = a;
            r.Bounds.X = org.X;
            float[] rentries = new float[gm.Count];
            for (int i = 0; i < gm.Count; i++)
            {
                var gp = this.Font[i];
                RectangleF gb;
                if(gp.c == null)
                    gb = RectangleF.Empty;
                else gb = gp.c.m;
                //glyph origin:
                PointF go;
                //glyph bottom/left coordinate:
                float gcf;
                //glyph height/width after applying transformations
                float gsp;
                // Vertical runs step along the matrix Y axis and use the glyph box width for the
                // extent across the line. Horizontal runs step along X and use the box height. A
                // glyph without c gets an empty box, which adds only a zero-height point at the
                // line position to the extent.
                if (bv)
                {
                    go = bs.Transform(0, passed + gp.a);
                    go = im.Transform(go);
                    gcf = gp.c == null ? org.Y : (org.Y + (gp.c.g - gb.Right) * scx);
                    gsp = gb.Width * scx;
                }
                else
                {
                    go = bs.Transform(passed + gp.a, 0);
                    go = im.Transform(go);
                    gcf = org.Y - gb.Top * scy;
                    gsp = gb.Height * scy;
                }
                // passed moves by a plus b, while go is sampled at passed plus this glyph's a.
                // Each entry is therefore the X distance between consecutive sample points, and
                // the first one is measured from the origin.
                passed += gp.a + gp.b;
                rentries[i] = go.X - px;
                px = go.X;

                lminy = Math.Min(lminy, gcf);
                lmaxy = Math.Max(lmaxy, gcf + gsp);
            }
            // The line width is the total of all entries, because px ends at the last sample
            // point.
            r.Bounds.Width = px - r.Bounds.X;
            float lh = (lmaxy - lminy);
            // Pads the line by 10% of its height on each side. For example, lminy 100 and lmaxy
            // 112 give lh 12 and yadd 1.2, so Y is 98.8 and Height is 14.4.
            var yadd = lh * 0.1f;
            r.Bounds.Y =  lminy - yadd;
            r.Bounds.Height = lh + yadd * 2;
            passed = r.Bounds.X;
            // Lays the rectangles side by side from Bounds.X. Each has its entry's width and
            // shares the padded line Y and Height. A negative entry gives a negative width.
            for (int i = 0; i < rentries.Length; i++)
            {
                r.Add(new RectangleF(passed, r.Bounds.Y, rentries[i], r.Bounds.Height));
                passed += rentries[i];
            }
            return r;
        }

        /// <summary>
        /// Per-glyph rectangles in the un-rotated frame, with the angle needed to map them back and
        /// the padded bounds of the whole line.
        /// </summary>
        internal class GlyphBounds : List<RectangleF>
        {
            public float Rotation;
            public RectangleF Bounds;
        }
    }
    
    /// <summary>
    /// Represents an operator to display text.
    /// </summary>
    public abstract class ShowTextPdfString : ShowTextBase
    {
        /// <summary>
        /// Text to display.
        /// </summary>
        public PdfString Text;

        internal ShowTextPdfString(GlyphRunSequence a, ContentInterpreterBase.GraphicsState b, PdfString c)
            : base(a, b)
        {
            Text = c;
        }

        /// <summary>
        /// Creates a new one-element array on each call, holding the same PdfString reference.
        /// </summary>
        internal override PdfArray ToPdfArray()
        {
            var pa = new PdfArray();
            pa.Add(Text);
            return pa;
        }

        internal override void WriteOperands(ContentWriter a)
        {
            Text.b(a);
        }
    }


    /// <summary>
    /// Represents the Tj operator.
    /// </summary>
    public class ShowText : ShowTextPdfString
    {
        internal ShowText(GlyphRunSequence a, ContentInterpreterBase.GraphicsState b, PdfString c)
            : base(a, b, c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "Tj"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return "Show text [" + (this.Font == null ? string.Empty : this.Font.e()) + "]"; }
        }

    }

    /// <summary>
    /// Represents the \' operator.
    /// </summary>
    public class ShowText1 : ShowTextPdfString
    {
        internal ShowText1(GlyphRunSequence gm, ContentInterpreterBase.GraphicsState gs, PdfString str)
            : base(gm, gs, str)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "'"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            // Like ShowText, this shows empty text when there is no glyph data.
            get { return "Move to the next line and show text [" + (Font == null ? string.Empty : Font.e()) + "]"; }
        }

    }

    /// <summary>
    /// Represents the " operator.
    /// </summary>
    public class ShowText2 : ShowTextPdfString
    {
        /// <summary>
        /// Word spacing.
        /// </summary>
        internal float WordSpacing;

        /// <summary>
        /// Character spacing.
        /// </summary>
        internal float CharSpacing;

        /// <summary>
        /// The spacing values are kept separately from the graphics state, so they can be written
        /// back as operands and compared in IsSame.
        /// </summary>
        internal ShowText2(float wordSpace, float charSpace, GlyphRunSequence a, ContentInterpreterBase.GraphicsState b, PdfString c)
            : base(a, b, c)
        {
            WordSpacing = wordSpace;
            CharSpacing = charSpace;
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "\""; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            // The word and character spacing operands are not part of the description.
            get { return "Move to the next line and show text [" + (Font == null ? string.Empty : Font.e()) + "]"; }
        }

        /// <summary>
        /// Operand order is word spacing, then character spacing, then the string, as the "
        /// operator expects.
        /// </summary>
        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteFloat(WordSpacing, -1);
            a.WriteFloat(CharSpacing, -1);
            Text.b(a);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as ShowText2;
                if (b != null)
                {
                    // Spacing must also match exactly, using plain float equality rather than
                    // FloatComparer. The glyph comparison in the base runs first.
                    if (WordSpacing != b.WordSpacing)
                        return false;
                    return CharSpacing == b.CharSpacing;
                }
            }
            return false;
        }
    }


    /// <summary>
    /// Represents the TJ operator.
    /// </summary>
    public class ShowTextGlyphPositioning : ShowTextBase
    {
        /// <summary>
        /// String fragments.
        /// </summary>
        public PdfArray Text;

        internal ShowTextGlyphPositioning(GlyphRunSequence a, ContentInterpreterBase.GraphicsState b, PdfArray c)
            : base(a, b)
        {
            Text = c;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so changes to the result also change Text.
        /// </summary>
        internal override PdfArray ToPdfArray()
        {
            return Text;
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "TJ"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return "Show text [" + (Font == null ? string.Empty : Font.e()) + "]"; }
        }

        internal override void WriteOperands(ContentWriter a)
        {
            // The whole array of string fragments and adjustments is written as one operand.
            a.Write(Text);
        }
    }
}
