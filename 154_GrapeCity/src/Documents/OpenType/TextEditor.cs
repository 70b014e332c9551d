using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.TextMap;
using GlyphPosition = GrapeCity.Documents.Pdf.Text.Font.GlyphPosition;
using PdfFont = GrapeCity.Documents.Pdf.Text.Font;
using TextRunBase = GrapeCity.Documents.Pdf.Text.Font.TextRunBase;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Edits the operators of a text map's page for a fragment of its text: every glyph whose
    /// centre lies in the area of one of the fragment's line pieces is deleted (Standard), turned
    /// into spacing of its width (PreserveSpace) or replaced by new text. The operators are those
    /// the map was recognised with; the caller writes them back to the page.
    /// </summary>
    internal class TextEditor
    {
        private readonly PageTextMap m_Map;
        private readonly List<Quadrilateral> m_Areas;
        private string m_NewText;
        private GrapeCity.Documents.Text.Font m_NewFont;
        private float? m_NewFontSize;
        private bool m_Inserted;

        private TextEditor(PageTextMap map, List<Quadrilateral> areas)
        {
            m_Map = map;
            m_Areas = areas;
        }

        /// <summary>An editor for the fragment, or null when the fragment covers no text.</summary>
        internal static TextEditor c(PageTextMap map, TextMapFragment fragment)
        {
            if (map == null || fragment == null || map.operators == null)
                return null;
            var areas = new List<Quadrilateral>();
            foreach (var piece in fragment.Normalize(map))
            {
                if (piece.Length != 0)
                    areas.Add(map.GetCoords(piece));
            }
            return areas.Count == 0 ? null : new TextEditor(map, areas);
        }

        /// <summary>Deletes the text and keeps the space it took.</summary>
        internal void ab() => Edit(m_Map.operators, m_Map.page?.Resources, true);

        /// <summary>
        /// Deletes the text; with newText, puts it where the first deleted glyph was, in the given
        /// font and size (by default those of the deleted text).
        /// </summary>
        internal void ac(string newText, GrapeCity.Documents.Text.Font font, float? fontSize)
        {
            m_NewText = string.IsNullOrEmpty(newText) ? null : newText;
            m_NewFont = font;
            m_NewFontSize = fontSize;
            m_Inserted = false;
            Edit(m_Map.operators, m_Map.page?.Resources, false);
        }

        private bool IsInside(TextRunBase run, int index)
        {
            var q = run.GetGlyphQuad(index);
            var center = new PointF((q.A.X + q.B.X + q.C.X + q.D.X) / 4, (q.A.Y + q.B.Y + q.C.Y + q.D.Y) / 4);
            foreach (var a in m_Areas)
            {
                if (GeometryUtils.PointInQuad(a.A, a.B, a.C, a.D, center))
                    return true;
            }
            return false;
        }

        private void Edit(List<OperatorBase> ops, PageResources resources, bool preserveSpace)
        {
            for (int i = 0; i < ops.Count; i++)
            {
                if (ops[i] is DoFormXObject form)
                {
                    Edit(form.Operators, form.FormXObject?.Resources ?? resources, preserveSpace);
                    continue;
                }
                if (!(ops[i] is ShowTextBase op) || op.Font == null || op.Font.Count == 0)
                    continue;
                var run = op.Font;
                var marked = new bool[run.Count];
                int first = -1;
                for (int j = 0; j < run.Count; j++)
                {
                    if (run[j].Glyph != null && IsInside(run, j))
                    {
                        marked[j] = true;
                        if (first < 0)
                            first = j;
                    }
                }
                if (first < 0)
                    continue;

                var before = run.Clone();
                var after = run.Clone();
                TextRunBase newGlyphs = null;
                bool otherFont = false;
                if (m_NewText != null && !m_Inserted)
                {
                    m_Inserted = true;
                    otherFont = m_NewFont != null || (m_NewFontSize.HasValue && m_NewFontSize.Value != op.TextState.FontSize);
                    newGlyphs = CreateRun(run, otherFont ? GetPdfFont(op) : run.Renderer.OwnerFont);
                }
                bool split = false;
                for (int j = 0; j < run.Count; j++)
                {
                    if (j == first && newGlyphs != null)
                    {
                        if (otherFont)
                            split = true;
                        else
                            before.AddRange(newGlyphs);
                    }
                    var dest = split ? after : before;
                    if (!marked[j])
                        dest.Add(run[j]);
                    else if (preserveSpace)
                        dest.Add(new GlyphPosition { Advance = run[j].Advance + run[j].Offset, Glyph = null });
                }

                var replaced = WithRun(op, before);
                if (split)
                {
                    // The new text is in another font or size: the operator is split around it.
                    var newFont = newGlyphs.Renderer?.OwnerFont;
                    var oldFont = op.TextState.Font;
                    if (newFont != null && oldFont != null && resources != null)
                    {
                        replaced.Add(new SetTextFontAndSize(newFont, resources.GetFontName(newFont, "F"), m_NewFontSize ?? op.TextState.FontSize));
                        replaced.Add(Show(newGlyphs, op));
                        replaced.Add(new SetTextFontAndSize(oldFont, resources.GetFontName(oldFont, "F"), op.TextState.FontSize));
                    }
                    if (after.Count > 0)
                        replaced.Add(Show(after, op));
                }
                ops.RemoveAt(i);
                ops.InsertRange(i, replaced);
                i += replaced.Count - 1;
            }
        }

        /// <summary>The PDF font of the replacement font (the font handler's), or the run's own.</summary>
        private PdfFont GetPdfFont(ShowTextBase op)
        {
            if (m_NewFont == null || m_Map.page == null)
                return op.Font.Renderer.OwnerFont;
            return m_Map.page.Doc.FontHandlers.GetFontHandler(m_NewFont).Writer.GetFontObject();
        }

        /// <summary>The glyphs of the new text in the font (characters the font can't encode are left out).</summary>
        private TextRunBase CreateRun(TextRunBase model, PdfFont font)
        {
            var run = model.Clone();
            if (font != null && !ReferenceEquals(font, model.Renderer?.OwnerFont))
                run.Renderer = font.GetRenderer(m_Map.page.Doc);
            run.SetText(m_NewText);
            return run;
        }

        /// <summary>
        /// The operators that show the run instead of op: op itself with new operands, or, for '
        /// and " whose text now needs spacing, the line move (T*, with " its spacings) and a TJ.
        /// </summary>
        private static List<OperatorBase> WithRun(ShowTextBase op, TextRunBase run)
        {
            var encoded = run.Encode(0, run.Count);
            op.Font = run;
            if (op is ShowTextPdfString s && encoded is PdfString str)
            {
                s.Text = str;
                return new List<OperatorBase> { s };
            }
            if (op is ShowTextGlyphPositioning tj)
            {
                tj.Text = encoded as PdfArray ?? new PdfArray { encoded as PdfString };
                return new List<OperatorBase> { tj };
            }
            var result = new List<OperatorBase>();
            if (op is ShowText2 s2)
            {
                result.Add(new SetWordSpacing(s2.WordSpacing));
                result.Add(new SetCharacterSpacing(s2.CharacterSpacing));
            }
            if (!(op is ShowText))
                result.Add(MoveToStartNextLine.Instance);
            result.Add(new ShowTextGlyphPositioning(run, op.TextState, (PdfArray)encoded));
            return result;
        }

        private static OperatorBase Show(TextRunBase run, ShowTextBase model)
        {
            var encoded = run.Encode(0, run.Count);
            if (encoded is PdfString str)
                return new ShowText(run, model.TextState, str);
            return new ShowTextGlyphPositioning(run, model.TextState, (PdfArray)encoded);
        }
    }
}
