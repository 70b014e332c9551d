/*
 * Builds a model of a PDF page's text from its content: each text show becomes one or more
 * TextToken objects, and image placements and optional path draws are recorded beside them.
 * FromOperators walks an already parsed operator list, and FromPage interprets the page stream
 * through TokenRecorder. Both routes feed AddTextToken, AddImage and AddPathDraw, then call
 * Process. Tokens and images are filed into the TextLine2 in Lines whose angle matches their
 * rotation within AngleTolerance, and are stored in deskewed coordinates. Process then sorts each
 * line, removes duplicate tokens, merges close tokens of the same style, and numbers overlay
 * groups. A shared index counter stamps every item with its position in drawing order.
 */
using System.Collections.ObjectModel;
using GrapeCity.Documents.Pdf.Graphics.Images;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Font;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Recognition.Core;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Implements IContentMapSettings so that an instance can act as its own default settings
    /// whenever a caller passes null. Lines and PathDraws are its only instance state.
    /// </summary>
    internal class TextTokenSet : IContentMapSettings
    {
        #region object model

        //tokenize
        public readonly List<TextLine2> Lines;

        //selections
        public readonly List<PathDrawRecord> PathDraws;

        /// <summary>
        /// Three labels, in the same order as the progress values 0, 1 and 2 that Process reports
        /// after each stage.
        /// </summary>
        public static readonly Tuple<string, string>[] StageLabels = new[]
        {
            new Tuple<string, string>("Initialized", "Text tokens are created from PDF operators"),
            new Tuple<string, string>("Tokens merged", "Nearest text tokens with same formatting are merged"),
            new Tuple<string, string>("Overlays detected", "Overlay text tokens are separated"),
        };

        /// <summary>
        /// Relative tolerance scaled by a character scale. In CompareLineOrder, two tokens with
        /// vertical scale 12 count as one line when their baselines differ by less than 0.25 × 12 =
        /// 3 units.
        /// </summary>
        public const float DefaultPrecision = 0.25f;
        /// <summary>
        /// Maximum merge gap as a fraction of the smaller horizontal scale. With scale 10,
        /// MergeTokens joins tokens whose gap is under 0.08 × 10 = 0.8 units.
        /// </summary>
        public const float DefaultTokenization = 0.08f;
        public const bool EnableTokenMerge = true;
        public const bool DisableImageOverlay = false;
        public const float DefaultDuplicateCoef = 0.85f;
        public const float DefaultHorzOverlay = 0.1f;
        public const float DefaultVertOverlay = 0.12f;
        public const bool KeepInvisibleText = true;
        public const float DefaultTokenGap = 0.1f;
        /// <summary>
        /// Half a degree in radians (π/360). Items whose rotation differs from a line's angle by
        /// less than this join that line.
        /// </summary>
        public const float AngleTolerance = 0.008726646f;
        public const string Placeholder = "?";

        //general interface
        #region IContentMapSettings coefficients

        float IContentMapSettings.CoefDuplicateTokens => 0.85F;
        /// <summary>
        /// Overlay coefficients used by SeparateOverlays. The vertical one is the minimum vertical
        /// relation two tokens need to become overlay candidates. The horizontal one scales the
        /// horizontal distance limits.
        /// </summary>
        float IContentMapSettings.CoefVertOverlay => 0.12F;
        float IContentMapSettings.CoefHorzOverlay => 0.1F;
        /// <summary>
        /// Precision and tokenization return the public constants, so the defaults can also be read
        /// without an instance.
        /// </summary>
        float IContentMapSettings.CoefPrecision => DefaultPrecision;
        float IContentMapSettings.CoefTokenization => DefaultTokenization;

        #endregion

        /// <summary>
        /// By default images are recorded as image regions, while path draws are not collected.
        /// </summary>
        bool IContentMapSettings.ExtractImages => true;

        bool IContentMapSettings.ExtractPaths => false;

        /// <summary>
        /// Invisible-mode text is kept by default. Clip-mode text is always dropped in
        /// AddTextToken, whatever these settings say.
        /// </summary>
        bool IContentMapSettings.IncludeInvisibleText => true;

        bool IContentMapSettings.DetectOverlays => true;

        bool IContentMapSettings.RemoveDuplicates => true;

        #endregion

        /// <summary>
        /// Both lists start empty, and every factory method fills a freshly constructed instance.
        /// </summary>
        public TextTokenSet()
        {
            Lines = new List<TextLine2>();
            PathDraws = new List<PathDrawRecord>();
        }

        /// <summary>New model limited to the given bounds.</summary>
        public TextTokenSet FilterByRegion(RectangleF bbox)
        {
            // The result holds only Lines, so its PathDraws list stays empty. Lines for which
            // block.d returns null are left out.
            var result = new TextTokenSet();
            foreach (var block in Lines)
            {
                var b_new = block.d(bbox);
                if (b_new != null)
                    result.Lines.Add(b_new);
            }

            return result;
        }

        /// <summary>Creates copy of the object.</summary>
        public TextTokenSet Clone()
        {
            // Only Lines are copied through each line's e(), and PathDraws of the copy stays
            // empty.
            var result = new TextTokenSet();
            foreach (var block in Lines)
                result.Lines.Add(block.e());
            return result;
        }

        /// <summary>
        /// Works on operators that are already parsed and carry their graphics state. When
        /// parameters is null, the new instance itself supplies the settings.
        /// </summary>
        public static TextTokenSet FromOperators(IList<OperatorBase> operators, RectangleF crop, IContentMapSettings parameters = null,
            ProgressCallback progress = null)
        {
            var result = new TextTokenSet();
            // Passed by ref through the recursion into form XObjects, so numbering continues
            // across nested forms instead of restarting at zero.
            var index = 0;
            // One optional-content tracker serves the whole walk, nested forms included, so layer
            // visibility set outside a form still applies inside it.
            var oc_parser = new OptionalContentState();
            var settings = parameters ?? result;

            result.CollectTokens(operators, crop, ref index, settings, oc_parser);
            // Must follow collection, because every stage of Process rearranges tokens that
            // already exist.
            result.Process(settings, progress);

            return result;
        }

        /// <summary>
        /// Interprets the page's content stream with TokenRecorder in device space given by the
        /// user-to-device matrix for width × height. Items are kept only inside a crop box the size
        /// of the render size. Any exception is logged as a warning. It is rethrown only when
        /// errorMode is ContentDefaults.c; otherwise the tokens recorded before the failure are
        /// kept and processed.
        /// </summary>
        public static TextTokenSet FromPage(Page page, ViewState vs, float width, float height, ContentDefaults errorMode, bool renderAnnotations,
            IContentMapSettings parameters = null, ProgressCallback progress = null)
        {
            var result = new TextTokenSet();

            Stream stream = null;
            try
            {
                stream = page.GetStream();
                if (stream != null)
                {
                    var resourceCache = page.ResourceDictionary;
                    var ps = new ContentParser(page.Doc, stream, false, resourceCache);
                    // Maps page user space into the device space of the requested size, so all
                    // token coordinates come out in render pixels.
                    var m_tr = page.GetUserToDeviceMatrix(width, height, false);

                    var render_size = page.GetRenderSize(width, height);
                    var crop = new RectangleF(0, 0, render_size.Width, render_size.Height);

                    // The recorder's overrides below add text, images and paths to result during
                    // interpretation.
                    var cs = parameters ?? result;
                    var recorder = new TokenRecorder(ps, m_tr, resourceCache, result, crop, errorMode, cs,
                        vs, renderAnnotations);
                    recorder.ev();
                }
            }
            catch (Exception ex)
            {
                EldeRaDocument.ParserLog?.AddItem(
                    new LogEntryException(LogEntrySeverity.Warning,
                    "Exception occurs when getting a page content stream.", ex));
                if (errorMode == ContentDefaults.c)
                    throw;
            }
            finally
            {
                // Disposed even when interpretation throws, including on the rethrow path.
                stream?.Dispose();
            }

            // Runs even when the stream was null or an exception was swallowed, so callers always
            // get a processed, possibly empty, model.
            result.Process(parameters ?? result, progress);

            return result;
        }

        /// <summary>Checks whether the glyph is a space.</summary>
        private static bool IsWhitespace(GlyphInfo2 glyph)
        {
            // AddTextToken treats any glyph that passes this test, or a glyph with null c, as a
            // break between tokens.
            return glyph.e || glyph.c == " ";
        }

        /// <summary>Returns the first token with the given style.</summary>
        private TextToken FindMatchingToken(TextStyle style, IEnumerable<TextToken> tokens, float tolerance)
        {
            // Returns null when no token matches or the sequence is empty.
            return tokens.FirstOrDefault(x => style.a(x.bdi, tolerance));
        }

        /// <summary>Checks whether all tokens have the given style.</summary>
        private bool AllMatchStyle(TextStyle style, IEnumerable<TextToken> tokens, float tolerance)
        {
            // An empty sequence yields true. SeparateOverlays checks for at least one match first,
            // so together the two calls mean "some but not all".
            foreach (var tk in tokens)
            {
                if (!style.a(tk.bdi, tolerance))
                    return false;
            }

            return true;
        }

        /// <summary>Adds the tokens with the given style to the result list.</summary>
        private void CollectMatchingTokens(TextStyle style, IEnumerable<TextToken> tokens, IList<TextToken> result, float tolerance)
        {
            foreach (var tk in tokens)
            {
                if (style.a(tk.bdi, tolerance))
                    result.Add(tk);
            }
        }

        /// <summary>Counts characters of the tokens.</summary>
        private static int CountChars(IEnumerable<TextToken> tokens)
        {
            // Null glyph text is skipped. The sum becomes a group's Order, which sets the
            // numbering order of overlay groups.
            var count = 0;
            foreach (var tk in tokens)
            {
                foreach (var glyph in tk)
                {
                    if (glyph.c != null && glyph.c.c != null)
                        count += glyph.c.c.Length;
                }
            }

            return count;
        }

        /// <summary>Generates list of tokens from flat list of PDF operators - emulates text output.</summary>
        private void CollectTokens(
            IList<OperatorBase> operators, RectangleF crop, ref int index, IContentMapSettings param, OptionalContentState oc_parser)
        {
            var img = param.ExtractImages;
            var path = param.ExtractPaths;
            // Visibility under optional content starts on. It is recomputed only after BeginLayer
            // and EndMarkedContent, from the current state of oc_parser.
            var on = true;

            foreach (var op in operators)
            {
                switch (op)
                {
                    case BeginLayer bl:
                        oc_parser.a((OptionalContentIdentifier)bl.Layer, bl.Active);
                        on = oc_parser.bfa == null || oc_parser.bfa.b;
                        break;

                    case BeginMarkedContentWithParams mp:
                        // Marked content carrying parameters is passed to oc_parser without
                        // changing visibility here; visibility is re-read at the matching end.
                        oc_parser.b();
                        break;

                    case EndMarkedContent em:
                        oc_parser.c();
                        on = oc_parser.bfa == null || oc_parser.bfa.b;
                        break;

                    case ShowTextBase text_ob:
                        if (on)
                            AddTextToken(text_ob.Font, text_ob.GraphicsState, text_ob.GraphicsState.c(), crop, index, param);
                        // Advances for every text show, hidden ones included. Images and paths
                        // take the current index without advancing it, so in this path they share
                        // an index with the next text show.
                        index++;
                        break;

                    case DoFormXObject form_ob:
                        if (!on)
                            break;
                        // A hidden form is skipped whole. A visible one continues the same index
                        // and optional-content state.
                        CollectTokens(form_ob.Operators, crop, ref index, param, oc_parser);
                        break;

                    case DoImage img_ob:
                        if (!(img && on))
                            break;
                        AddImage(img_ob.Image2, img_ob.GraphicsState, crop, index);
                        break;

                    case DoImageWrapper img_ob_minimal:
                        if (!(img && on))
                            break;
                        AddImage(img_ob_minimal.ImageHandler, img_ob_minimal.GraphicsState, crop, index);
                        break;

                    case PathOperator pt_ob:
                        if (!(path && on))
                            break;
                        AddPathDraw(pt_ob.BoundsCalculator, pt_ob.Name, pt_ob.PaintState, index);
                        break;
                }
            }
        }

        /// <summary>Adds path drawing to token model.</summary>
        private void AddPathDraw(ContentInterpreterBase.PathData path, string opname, ContentInterpreterBase.GraphicsState gstate, int index)
        {
            // Paths are not split by rotation; they are stored as recorded together with the
            // graphics state's an matrix and the operator's name.
            PathDraws.Add(
                new PathDrawRecord
                {
                    a = path,
                    b = gstate.an,
                    c = opname,
                    d = index,
                });
        }

        /// <summary>Add art rectangle to token model for detected image.</summary>
        private void AddImage(PdfImageBase img, ContentInterpreterBase.GraphicsState gstate, RectangleF crop, int index)
        {
            // Rejects a missing image and a singular or zero-scale matrix, for which no rotation
            // or deskewed box can be derived.
            if (img == null)
                return;

            DMatrix m; //cm of the image
            if (!DMatrix.TryCreate(gstate.an, out m))
                return;
            if (m.ScaleX == 0 || m.ScaleY == 0)
                return;

            //skip obviously invalid image positions
            var base_CTM = Matrix3x2.Multiply(ContentInterpreterBase.p, gstate.an);
            var block_bbox = base_CTM.Transform(new RectangleF(0, 0, 1, 1));
            // Images for which the crop check with FloatComparer.u fails are dropped.
            if (!FloatComparer.u((Quadrilateral)crop, block_bbox))
                return;

            var __rot = m.Rotation;
            // Normalises the angle into [0, 2π). For example, −π/2 becomes 3π/2 ≈ 4.712, so it
            // meets lines created from text at the same angle.
            if (__rot < 0)
                __rot = (float)(Math.PI * 2) + __rot;

            float rot = __rot;
            var m_deskew = Matrix3x2.CreateRotation(-rot); //creates antirotation mtx
            // Takes the first line within tolerance, so the angle of whichever item arrived first
            // is the one later items are compared with.
            var params_tag = Lines.FirstOrDefault(x => Math.Abs(x.bcz - rot) < AngleTolerance);
            if (params_tag == null)
            {
                params_tag = new TextLine2(rot);
                Lines.Add(params_tag);
            }

            var bb = new ImageRegion();
            bb.f = index;
            // c keeps the device box, which MergeTokens tests against text. d keeps the box
            // rotated back to horizontal.
            bb.c = block_bbox;
            bb.d = m_deskew.Transform(block_bbox).ToRect();
            bb.b = img;
            bb.bcy = params_tag;

            params_tag.bdd.Add(bb);
        }

        /// <summary>Adds text tokens to token model.</summary>
        private void AddTextToken(
            GlyphRunSequence font, ContentInterpreterBase.GraphicsState gstate, Matrix3x2 ctm, RectangleF crop, int index, IContentMapSettings param
        )
        {
            // Clip-mode text never becomes a token. Invisible text is kept only when the settings
            // ask for it.
            var render_mode = gstate.bs;

            if (render_mode == TextRenderingMode.Clip)
                return; //do not render clip text
            if (render_mode == TextRenderingMode.Invisible && !param.IncludeInvisibleText)
                return; //skip invisible

            //skip text out of the crop area
            if (!FloatComparer.u((Quadrilateral)crop, font.cb()))
                return;

            //skip (rare) cases when matrix is singular (one of dimensions is 0)
            //when matrix is singular, a and d equals 0, hence rotation is NaN
            DMatrix m; //cm of the text
            // A singular matrix would give a NaN rotation, and a zero scale would give zero-size
            // tokens, so both are skipped.
            if (!DMatrix.TryCreate(ctm, out m))
                return;
            if (m.ScaleX == 0 || m.ScaleY == 0)
                return;

            var is_v = font is VerticalWritingFont; //for vertical fonts, width is vertical

            // Style fields b and c are the absolute horizontal and vertical scales. Later stages
            // compare these against each other and use them to scale tolerances. gstate.av and
            // gstate.aw are scaled by 255 and rounded: 0.5 gives (byte)128.0 = 128.
            var iss = new TextStyle
            {
                bde = gstate.bl,

                b = Math.Abs(m.ScaleX),
                c = Math.Abs(m.ScaleY), //char scale

                d = render_mode,
                e = gstate.ax, //text color
                f = (byte)(gstate.av * 255 + 0.5f),
                g = gstate.ay,
                h = (byte)(gstate.aw * 255 + 0.5f),
            };

            // Same normalisation into [0, 2π) as in AddImage, so text and images at one angle land
            // in the same line.
            var rotation = m.Rotation;
            if (rotation < 0)
                rotation = (float)(Math.PI * 2) + m.Rotation;

            if (is_v)
            {
                // For vertical writing the token runs along the glyph column, so its angle is
                // turned by π/2 plus SkewX. Upright text with SkewX 0 goes from 0 to π/2, and
                // results above 2π are wrapped back.
                var tt = (float)(Math.PI / 2) + m.SkewX;
                rotation = rotation + tt;
                if (rotation > 2 * Math.PI)
                    rotation = rotation - (float)Math.PI * 2;
            }

            var rot = rotation;

            var m_deskew = Matrix3x2.CreateRotation(-rot); //creates antirotation mtx
            var params_tag = Lines.FirstOrDefault(x => Math.Abs(x.bcz - rot) < AngleTolerance);
            if (params_tag == null)
            {
                params_tag = new TextLine2(rot);
                Lines.Add(params_tag);
            }

            // start is the running offset along the run in the text's own space. Each glyph adds
            // its a and b, so it tracks where the next token begins.
            var start = 0f;
            var ind = 0;

            while (ind < font.Count)
            {
                // Skips separator glyphs while still advancing start, so the next token begins
                // past them. If only separators remain, the method ends.
                while (ind < font.Count && (font[ind].c == null || IsWhitespace(font[ind].c)))
                {
                    start += font[ind].a + font[ind].b;
                    ind++;
                }

                if (ind >= font.Count)
                    return;

                // Each pass of the outer loop builds one token from a stretch of non-separator
                // glyphs.
                var tk = new TextToken();
                Matrix3x2 m_el;
                if (is_v)
                {
                    // Vertical runs advance along y, and bdn is rotated by −π/2 about the token
                    // origin so that it follows the column. Horizontal runs advance along x, and
                    // bdn is the shifted CTM.
                    m_el =
                        Matrix3x2.Multiply(new Matrix3x2(1, 0, 0, 1, 0, start), ctm);
                    tk.bdn = Matrix3x2.CreateRotation((float)(-Math.PI / 2), new Vector2(start, 0));
                    tk.bdn = Matrix3x2.Multiply(tk.bdn, ctm);
                }
                else
                {
                    m_el =
                        Matrix3x2.Multiply(new Matrix3x2(1, 0, 0, 1, start, 0), ctm);
                    tk.bdn = m_el;
                }

                tk.bdh = index;
                tk.bdi = iss;

                var tk_lower_left = m_el.Transform(0, 0);
                // Turns the device origin back by the line angle, so dbg.Y is the baseline
                // compared between tokens and dbg.X is the token's left edge.
                var dbg = m_deskew.Transform(tk_lower_left);

                tk.bdj = dbg.Y;
                tk.bdk.X = dbg.X;

                var pos_x = dbg.X; //current x-advance
                var ymin = float.MaxValue;
                var ymax = float.MinValue;
                var font_bbox = tk.bdi.bde.aa_;

                // Consumes glyphs up to the next separator. The loop runs at least once, because
                // the skip above left ind on a non-separator, so tk[0] exists below.
                while (ind < font.Count && font[ind].c != null && !IsWhitespace(font[ind].c))
                {
                    var cc = font[ind];

                    var gch = new TextGlyph
                    {
                        c = cc.c
                    };

                    PointF p; //baseline point for next character;
                    RectangleF char_bbox;

                    if (is_v)
                    {
                        char_bbox = cc.c.m;
                        // p is the deskewed origin of the next glyph. Subtracting pos_x gives the
                        // spacing stored on this glyph.
                        p = m_deskew.Transform(ctm.Transform(0, start + cc.a));
                        start += cc.a + cc.b; //adds character width

                        gch.b.X = pos_x + (cc.c.h - char_bbox.Top) * iss.c;
                        gch.b.Y = dbg.Y + (cc.c.g - char_bbox.Right) * iss.b;
                        gch.b.Width = char_bbox.Height * iss.c;
                        gch.b.Height = char_bbox.Width * iss.b;
                    }
                    else
                    {
                        char_bbox = cc.c.m;
                        p = m_deskew.Transform(ctm.Transform(start + cc.a, 0));
                        start += cc.a + cc.b;

                        // Horizontal glyph box, scaled from glyph units. With pos_x 100, Left 0.05
                        // and scale 10, the box starts at 100.5; with Top 0.7 and vertical scale
                        // 10, its top sits 7 units above the baseline value dbg.Y.
                        gch.b.X = pos_x + char_bbox.Left * iss.b;
                        gch.b.Y = dbg.Y - char_bbox.Top * iss.c;
                        gch.b.Width = char_bbox.Width * iss.b;
                        gch.b.Height = char_bbox.Height * iss.c;
                    }

                    //That way that Tc is applied but Tw is not applied.
                    gch.bdf = p.X - pos_x; // spacing;
                    // Moving the pen to the measured origin rather than adding box widths keeps
                    // the boxes aligned with the real positions.
                    pos_x = p.X; //garantees correct x-advance

                    ymin = Math.Min(ymin, gch.b.Top);
                    ymax = Math.Max(ymax, gch.b.Bottom);

                    tk.Add(gch);
                    ind++;

                    // A glyph with nonzero b ends the token, so the following glyph starts a new
                    // token even without a separator.
                    if (cc.b != 0)
                        break;
                }

                // Vertical tokens take their height from the glyph boxes. Horizontal tokens take
                // it from the font's bounding box, so every horizontal token of one style gets the
                // same height whatever its glyphs.
                if (is_v)
                {
                    tk.bdk.Y = ymin;
                    tk.bdk.Height = ymax - ymin;
                }
                else
                {
                    tk.bdk.Y = dbg.Y - font_bbox.Top * iss.c;
                    tk.bdk.Height = font_bbox.Height * iss.c;
                }

                // bdk spans from the first origin to the final pen position. bdl is the tight
                // union of the glyph boxes, from the first glyph's left to the last glyph's right.
                tk.bdk.Width = pos_x - tk.bdk.X;

                tk.bdl.X = tk[0].b.X;
                tk.bdl.Y = ymin;
                tk.bdl.Width = tk[tk.Count - 1].b.Right - tk.bdl.X;
                tk.bdl.Height = ymax - ymin;

                tk.bdg = params_tag;

                params_tag.bdc.Add(tk);
            }
        }

        /// <summary>
        /// Deletes duplicated tokens.
        /// That oten happens with text that is overdrawn at own place (e.g. bold in slower renderers).
        /// </summary>
        private void DeleteDuplicateTokens(TokenComparer comparer)
        {
            // A pair counts as duplicates when both scales differ by less than CoefPrecision × the
            // smaller scale, and the overlap covers more than CoefDuplicateTokens of either
            // token's bdk area.
            var dt_char = comparer.Options.CoefDuplicateTokens;
            var coef = comparer.Options.CoefPrecision;

            foreach (var params_tag in Lines)
            {
                var k = 0;
                while (k < params_tag.bdc.Count)
                {
                    var _tk = params_tag.bdc[k];
                    var r_tk = _tk.bdk;

                    var k2 = k + 1;
                    while (k2 < params_tag.bdc.Count)
                    {
                        var tk2 = params_tag.bdc[k2];

                        #region [FI] duplicates desice

                        // Example: with both scales 10 and precision 0.25, the scales must differ
                        // by less than 2.5 before the boxes are compared at all.
                        if (Math.Abs(_tk.bdi.c - tk2.bdi.c) < Math.Min(_tk.bdi.c, tk2.bdi.c) * coef &&
                            Math.Abs(_tk.bdi.b - tk2.bdi.b) < Math.Min(_tk.bdi.b, tk2.bdi.b) * coef)
                        {
                            var r2_tk = params_tag.bdc[k2].bdk;

                            var r_intersection = RectangleF.Intersect(r_tk, r2_tk);
                            var r_intersection_square = r_intersection.Width * r_intersection.Height;

                            var rel1 = r_intersection_square / (r_tk.Width * r_tk.Height);
                            var rel2 = r_intersection_square / (r2_tk.Width * r2_tk.Height);

                            // Boxes of 10×10 and 10×12 that overlap in 100 units give rel1 1.0 and
                            // rel2 ≈ 0.83. Since rel1 > rel2, the loop breaks and the k token, the
                            // more covered one, is removed. With equal ratios, as for identical
                            // boxes, the later token goes instead.
                            if (rel1 > dt_char || rel2 > dt_char)
                            {
                                if (rel1 > rel2)
                                {
                                    break;
                                }

                                params_tag.bdc.RemoveAt(k2);
                                // No increment after RemoveAt, because the next token has shifted
                                // into position k2.
                                continue; //removes intersecting tk (from the right one)
                            }
                        }

                        #endregion

                        k2++;
                    } //by second index

                    // k2 is below Count only after the break, because the inner loop otherwise
                    // runs until k2 equals Count. Removing k without advancing lets the shifted-in
                    // token be checked next.
                    if (k2 < params_tag.bdc.Count)
                        params_tag.bdc.RemoveAt(k); //removes intersecting tk_[i] (from the left one)
                    else
                        k++;
                }
            }
        }

        /// <summary>Merges close tokens.</summary>
        private void MergeTokens(TokenComparer comparer)
        {
            // Relies on the line-order sort from Process. Since baselines are ordered, the inner
            // scan can stop at the first token whose baseline is too far away.
            var precision = comparer.Options.CoefPrecision;
            var maxspace = comparer.Options.CoefTokenization;

            //1.)
            foreach (var block in Lines)
            {
                for (var i1 = 0; i1 < block.bdc.Count - 1; i1++)
                {
                    var tk = block.bdc[i1];
                    var tkr = tk.bdk;

                    var i2 = i1 + 1;
                    while (i2 < block.bdc.Count)
                    {
                        var ntk = block.bdc[i2];

                        var gg_h = Math.Min(tk.bdi.b, ntk.bdi.b);
                        var gg_v = Math.Min(tk.bdi.c, ntk.bdi.c);

                        // The scan stops once the baseline gap exceeds precision × the smaller
                        // vertical scale, because later tokens in the sorted list lie on other
                        // lines.
                        if (Math.Abs(tk.bdj - ntk.bdj) > precision * gg_v)
                            break;

                        if (!tk.bdi.a(ntk.bdi, precision))
                        {
                            i2++;
                            continue; //next token
                        }

                        var left = tkr.Left;
                        var right = tkr.Right;
                        var new_left = ntk.bdk.X;

                        // The next token must start right of tk's left edge, with a gap below
                        // CoefTokenization × the smaller horizontal scale. With scale 10 and 0.08,
                        // a gap of 0.5 merges but 0.9 does not. Overlaps, where the gap is
                        // negative, also merge.
                        if (!(new_left > left && new_left - right < maxspace * gg_h))
                        {
                            i2++;
                            continue;
                        }

                        // The gap goes into a spacing value so that character positions survive
                        // the merge. A positive gap goes onto tk's last glyph, and an overlap onto
                        // ntk's first glyph.
                        var s = new_left - right;
                        if (s > 0)
                            tk[tk.Count - 1].bdf += s;
                        else
                            ntk[0].bdf += s;

                        tk.AddRange(ntk);
                        var __top = Math.Min(tkr.Top, ntk.bdk.Top);
                        var __bottom = Math.Max(tkr.Bottom, ntk.bdk.Bottom);
                        tk.bdk.Y = __top;
                        tk.bdk.Height = __bottom - __top;
                        tk.bdk.Width = ntk.bdk.Right - tk.bdk.Left;

                        __top = Math.Min(tk.bdl.Top, ntk.bdl.Top);
                        __bottom = Math.Max(tk.bdl.Bottom, ntk.bdl.Bottom);
                        tk.bdl.Y = __top;
                        tk.bdl.Height = __bottom - __top;
                        tk.bdl.Width = ntk.bdl.Right - tk.bdl.Left;

                        // The merged token keeps the earliest drawing index of its parts.
                        tk.bdh = Math.Min(tk.bdh, ntk.bdh);
                        block.bdc.RemoveAt(i2);

                        // RectangleF is a value type, so tkr must be refreshed from the grown
                        // token before the next gap is measured. i2 is not advanced, because the
                        // removal shifted the next token into its place.
                        tkr = tk.bdk;
                    }
                }
            }

            //2.)
            foreach (var block in Lines)
            foreach (var art in block.bdd)
            {
                var rect = art.c;

                var intersect = false;

                foreach (var block_2 in Lines)
                foreach (var tk in block_2.bdc)
                    if (FloatComparer.w(rect, tk.g()))
                    {
                        intersect = true;
                        break;
                    }

                if (intersect)
                    art.e |= ImageFlags.IntersectsWithText;
            }
        }

        /// <summary>Marks overlay tokens with group numbers. Requires deduplicated/merged tokens.</summary>
        private void SeparateOverlays(TokenComparer comparer)
        {
            // Works on the bdl boxes of tokens that have already been deduplicated and merged. A
            // token pair is linked when the two overlap sideways by more than a tenth of the
            // smaller horizontal scale and overlap enough vertically. Styles involved in links
            // then get group numbers in bdm, starting at 1 in each line.
            var precision = comparer.Options.CoefPrecision;

            var char_factor = comparer.Options.CoefHorzOverlay;
            float vert_factor = comparer.Options.CoefVertOverlay;

            var links = new TokenLinkCollection();
            var groups = new List<TokenGroup>();

            // Removes a link, takes its token out of each neighbour's set, and drops any neighbour
            // left with no neighbours, so every remaining link keeps a partner.
            void RemoveLink(TokenLink removed)
            {
                links.Remove(removed);
                foreach (var neighbor in removed.Neighbors)
                {
                    var other = links.FirstOrDefault(x => x.Token == neighbor);
                    other.Neighbors.Remove(removed.Token);
                    if (other.Neighbors.Count <= 0)
                        links.Remove(other);
                }
            }

            foreach (var block in Lines)
            {
                links.Clear();

                // Re-sorts this line by tight left edge, which the scan below depends on,
                // replacing the line-order sort from Process.
                block.bdc.Sort(comparer.CompareLeft);
                for (int count = block.bdc.Count, k = 0,
                    nn = count - 1; k < nn; k++) //Trying to create new group for each k-th token.
                {
                    var tk = block.bdc[k];

                    var bbox = tk.bdl;
                    var km = tk.bdi.b * char_factor;

                    for (var j = k + 1; j < count; j++) //unavoidable O(n^2) algorithm
                    {
                        var ntk = block.bdc[j];

                        var bbox_h = ntk.bdl;
                        var dist = bbox_h.Left - bbox.Right;

                        // The scan stops at the first token starting more than CoefHorzOverlay ×
                        // tk's horizontal scale past tk's right edge.
                        if (dist > km)
                            break;

                        //now we trying to find 'overlayed' version of token -
                        //... char in the same position as current but has no space tokenization

                        var min_char_r = Math.Min(tk.bdi.b, ntk.bdi.b);
                        // Example with both scales 10: the limit is −1. A next token starting 0.5
                        // before tk's right edge is ordinary adjacency and is skipped; one
                        // starting 5 before it is an overlay candidate.
                        if (dist >= -min_char_r * char_factor)
                            continue; //probably it is just tokenization, not overlay

                        //find out vertical relation

                        var relation_overl_r =
                            BitFlags.ag(bbox.Top, bbox.Bottom, bbox_h.Top, bbox_h.Bottom);
                        // The value BitFlags.ag returns for the two vertical extents must exceed
                        // CoefVertOverlay, or the pair is not linked.
                        if (relation_overl_r <= vert_factor)
                            continue;

                        //so, candidat for overlay
                        links.Link(tk, ntk);
                    }
                } //by k

                if (links.Count <= 0)
                    continue;

                //here complete set of overlays lists created.

                var count_2 = 1;

                for (var l = 0; l < links.Count;)
                {
                    var lst = links[l];
                    var ff1 = lst.Token.bdi;

                    // When a link's neighbours include some tokens of its own style and some of
                    // others, every token of that style in the line gets the next group number. l
                    // is not advanced, because removal shifts the list.
                    if (FindMatchingToken(ff1, lst.Neighbors, precision) != null &&
                        !AllMatchStyle(ff1, lst.Neighbors, precision))
                    {
                        foreach (var tk in block.bdc)
                            if (ff1.a(tk.bdi, precision)) //check font-size, name and color
                                tk.bdm = count_2;

                        RemoveLink(lst);

                        count_2++;
                    }
                    else
                    {
                        l++;
                    }
                }

                if (links.Count > 0)
                {
                    groups.Clear();

                    for (var sdh = 0; sdh < links.Count; sdh++)
                    {
                        var link = links[sdh];
                        // Remaining links are grouped by the style of their token. Each group
                        // collects every token of that style in the line, and its Order is their
                        // total character count.
                        var group = groups.FirstOrDefault(x => x.Style.a(link.Token.bdi, precision));
                        if (group == null)
                        {
                            group = new TokenGroup(link.Token.bdi);
                            groups.Add(group);

                            //here we trying to find best set of tokens that suits for overlayed literal
                            CollectMatchingTokens(group.Style, block.bdc, group.Tokens, precision);
                            group.Order = CountChars(group.Tokens);
                        }

                        group.Links.Add(link);
                    } //for i

                    //sort groups by char count
                    groups.Sort((g1, g2) => Math.Sign(g1.Order - g2.Order));

                    // Groups are numbered in turn until no links remain, so later groups can be
                    // left without a number.
                    for (var i = 0; links.Count > 0 && i < groups.Count; i++)
                    {
                        var group = groups[i];

                        foreach (var tk in group.Tokens)
                            tk.bdm = count_2;
                        foreach (var ts in group.Links)
                            RemoveLink(ts);

                        count_2++;
                    }
                }
            }
        }

        /// <summary>Run different sets of changes to token model.</summary>
        private void Process(IContentMapSettings settings, ProgressCallback progress)
        {
            // All three stages assume this ordering of each line: duplicate removal compares
            // forward pairs, and merging stops at the first baseline change.
            var st = new TokenComparer(settings);
            foreach (var block in Lines)
                block.bdc.Sort(st.CompareLineOrder);

            if (settings.RemoveDuplicates)
            {
                DeleteDuplicateTokens(st);
                // Progress values 0, 1 and 2 are reported only for the stages that actually ran.
                progress?.Invoke(this, 0);
            }

            MergeTokens(st);
            progress?.Invoke(this, 1);

            if (settings.DetectOverlays)
            {
                SeparateOverlays(st);
                progress?.Invoke(this, 2);
            }
        }

        /// <summary>
        /// Content interpreter that passes interpreted drawing events into Owner using its own
        /// index counter, with crop, settings and renderAnnotations fixed at construction.
        /// </summary>
        internal class TokenRecorder : ContentInterpreterBase
        {
            public readonly TextTokenSet Owner;
            /// <summary>
            /// Advanced by every text show and image, even skipped ones, and by every recorded
            /// path. OnEndPath leaves it unchanged.
            /// </summary>
            private int index;
            private RectangleF crop;
            private IContentMapSettings settings;
            private bool renderAnnotations;

            public TokenRecorder(ContentReaderBase reader, Matrix3x2 matrix, PageResources resources, TextTokenSet owner,
                RectangleF crop, ContentDefaults errorMode, IContentMapSettings settings, ViewState viewState, bool renderAnnotations) :
                base(reader, matrix, resources, errorMode, viewState)
            {
                Owner = owner;
                this.crop = crop;
                this.settings = settings;
                this.renderAnnotations = renderAnnotations;
            }

            protected override void OnImage(PdfName name, PdfImageBase image)
            {
                if (settings.ExtractImages)
                    if (((ContentStateBase)this).b())
                        Owner.AddImage(image, d, crop, index);
                index++;
            }

            protected override void OnTextShow(PdfArray text)
            {
                if (s.bl != null)
                {
                    var m_ctm = s.c();
                    // With renderAnnotations on, the glyph run gets a clone of ae; otherwise it
                    // gets PdfOperatorPosition.Empty.
                    var font = s.bl.k(this, text, true, renderAnnotations ? ae.Clone() : PdfOperatorPosition.Empty);
                    if (font != null && font.Count > 0)
                        if (((ContentStateBase)this).b())
                            Owner.AddTextToken(font, s, m_ctm, crop, index, settings);
                }

                index++;
            }

            protected override void OnStrokePath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                // Operator names follow the PDF path painting operators: S stroke, s close and
                // stroke, f and f* fill, B and B* fill and stroke, b and b* close, fill and
                // stroke.
                Owner.AddPathDraw(e.c(), "S", d, index++);
            }

            protected override void OnCloseStrokePath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                var path = e.c();
                // Only the closing forms s, b and b* call j() on the copied path before recording
                // it.
                path.j();
                Owner.AddPathDraw(path, "s", d, index++);
            }

            protected override void OnFillPath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                Owner.AddPathDraw(e.c(), "f", d, index++);
            }

            protected override void OnFillEvenOddPath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                Owner.AddPathDraw(e.c(), "f*", d, index++);
            }

            protected override void OnFillStrokePath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                Owner.AddPathDraw(e.c(), "B", d, index++);
            }

            protected override void OnFillStrokeEvenOddPath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                Owner.AddPathDraw(e.c(), "B*", d, index++);
            }

            protected override void OnCloseFillStrokePath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                var path = e.c();
                path.j();
                Owner.AddPathDraw(path, "b", d, index++);
            }

            protected override void OnCloseFillStrokeEvenOddPath()
            {
                if (!settings.ExtractPaths)
                    return;
                if (!((ContentStateBase)this).b())
                    return;
                var path = e.c();
                path.j();
                Owner.AddPathDraw(path, "b*", d, index++);
            }

            protected override void OnEndPath()
            {
            }

            protected override void OnClipNonZero()
            {
                if (!settings.ExtractPaths)
                    return;
                // Clip records W and W* are added without the b() check that painted paths use.
                Owner.AddPathDraw(e.c(), "W", d, index++);
            }

            protected override void OnClipEvenOdd()
            {
                if (!settings.ExtractPaths)
                    return;
                Owner.AddPathDraw(e.c(), "W*", d, index++);
            }
        }

        #region tikenization helpers

        /// <summary>
        /// Holds one token and the set of tokens it was linked with as overlay candidates. The
        /// links are symmetric, so each neighbour's own link lists this token back.
        /// </summary>
        private class TokenLink //group of tokens assigned to one char
        {
            public readonly TextToken Token;
            public readonly HashSet<TextToken> Neighbors;

            public TokenLink(TextToken token)
            {
                Token = token;
                Neighbors = new HashSet<TextToken>();
            }
        }


        /// <summary>
        /// Keyed by token, so each token has at most one link and repeated Link calls extend its
        /// neighbour set.
        /// </summary>
        private class TokenLinkCollection : KeyedCollection<TextToken, TokenLink> //list of groups
        {
            protected override TextToken GetKeyForItem(TokenLink item)
            {
                return item.Token;
            }

            public void Link(TextToken first, TextToken second)
            {
                TokenLink n;
                // KeyedCollection has no lookup dictionary until its first item is added, hence
                // the null check. The second lookup runs after an Add, so the dictionary exists by
                // then.
                if (Dictionary == null || !Dictionary.TryGetValue(first, out n))
                {
                    n = new TokenLink(first);
                    Add(n);
                }

                n.Neighbors.Add(second);

                if (!Dictionary.TryGetValue(second, out n))
                {
                    n = new TokenLink(second);
                    Add(n);
                }

                n.Neighbors.Add(first);
            }

            public void SortLinks(Comparison<TokenLink> comparison)
            {
                ((List<TokenLink>)Items).Sort(comparison);
            }
        }


        /// <summary>
        /// Collects every token of one style in a line along with the links assigned to that style.
        /// Order holds their character count for sorting.
        /// </summary>
        private class TokenGroup //group of tk correspond to one char
        {
            public readonly TextStyle Style;
            public readonly List<TextToken> Tokens;
            public readonly List<TokenLink> Links;
            public int Order;

            public TokenGroup(TextStyle style)
            {
                Style = style;
                Tokens = new List<TextToken>();
                Links = new List<TokenLink>();
            }
        }


        private class TokenComparer
        {
            public readonly IContentMapSettings Options;

            public TokenComparer(IContentMapSettings options)
            {
                Options = options;
            }

            /// <summary>
            /// Orders by the tight glyph box, which is what SeparateOverlays scans.
            /// </summary>
            public int CompareLeft(TextToken a, TextToken b)
            {
                return Math.Sign(a.bdl.X - b.bdl.X);
            }

            public int CompareRectLeft(TextToken a, TextToken b)
            {
                return Math.Sign(a.bdk.X - b.bdk.X);
            }

            /// <summary>
            /// Tokens whose baselines differ by less than CoefPrecision × the smaller vertical
            /// scale are ordered left to right; otherwise the lower baseline value comes first.
            /// With scale 12 and 0.25, baselines 100 and 102 fall on one line.
            /// </summary>
            public int CompareLineOrder(TextToken a, TextToken b)
            {
                var ydiff = a.bdj - b.bdj;
                var vmin = Math.Min(a.bdi.c, b.bdi.c);
                if (Math.Abs(ydiff) < Options.CoefPrecision * vmin)
                    return Math.Sign(a.bdk.X - b.bdk.X);
                return Math.Sign(ydiff);
            }

            public int CompareTop(TextToken a, TextToken b)
            {
                return Math.Sign(a.bdk.Top - b.bdk.Top);
            }
        }

        #endregion
    }
}
