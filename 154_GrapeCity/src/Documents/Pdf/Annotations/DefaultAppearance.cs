/*
 * Holds the font, font size and text colour of an annotation's default appearance string. These
 * values are parsed from the string only when first asked for, and the string is rebuilt only
 * after one of them changes. A flags field records which values have been parsed and whether the
 * owner's stored string is still current. Getters call Process to parse on demand, setters mark
 * the string stale, and BuildAppearanceText writes a new string back to the owner. The raw string
 * comes from the annotation, or, for a widget with an empty string, from its separate form field.
 */
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.Annotations
{
    public class DefaultAppearance
    {
        private AnnotationBase m_owner;
        /// <summary>
        /// The low three bits say which values are parsed or set; TextCached says the owner's
        /// string already matches them.
        /// </summary>
        private AppearanceFlags m_flags;
        private Font m_font;
        /// <summary>
        /// Copied from the resolver's isFromIAPs output; when true, ResolveDefaults rebuilds the
        /// string even if every value is present.
        /// </summary>
        private bool m_fontIsFromIAPs;
        private float? m_fontSize;
        private Color? m_foreColor;

        internal DefaultAppearance(AnnotationBase owner)
        {
            m_owner = owner;
            // Only TextCached is set: nothing is parsed yet, and the owner's stored string is
            // taken as current.
            m_flags = AppearanceFlags.TextCached;
        }

        private string RawDA()
        {
            string DAstr = m_owner.GetDefaultAppearanceString();
            if (string.IsNullOrEmpty(DAstr))
            {
                if (m_owner is WidgetAnnotation w)
                {
                    var field = w.Field;
                    // The field is consulted only when its dictionary differs from the widget's,
                    // since a shared dictionary would return the same empty string again.
                    if (field != null && field.PdfDict != w.PdfDict)
                    {
                        DAstr = field.GetDefaultAppearance();
                    }
                }
            }
            return DAstr;
        }

        private void Process(AppearanceFlags flags)
        {
            // Returns early only when every requested bit is already set; asking for FontSize2 and
            // ForeColor2 with just FontSize2 set still parses the string.
            if ((m_flags & flags) == flags)
                return;

            // Resources for the font lookup are gathered only when the font is requested, from the
            // form's default resources and every non-null resources object the owner visits; the
            // set keeps one entry per resources object.
            var loadFont = (flags & AppearanceFlags.Font2) != 0;

            var res = new HashSet<PageResources>();
            if (loadFont)
            {
                var dr = m_owner.Doc?.AcroForm?.DefaultResources;
                if (dr != null)
                    res.Add(dr);
                m_owner.VisitResources((p) =>
                {
                    if (p != null)
                        res.Add(p);
                    return true;
                });
            }

            FontSpecResolver.ResolveFontSpec(m_owner.Doc, RawDA(),
                res, loadFont, out var font, out var isFromIAPs, out var fontSize, out var foreColor);

            // Each value is stored only if it was requested and has not been parsed or set yet, so
            // a value set through a property is not overwritten by a later parse.
            if ((m_flags & AppearanceFlags.Font2) == 0 && loadFont)
            {
                m_font = font;
                m_fontIsFromIAPs = isFromIAPs;
                m_flags |= AppearanceFlags.Font2;
            }
            if ((m_flags & AppearanceFlags.FontSize2) == 0 && (flags & AppearanceFlags.FontSize2) != 0)
            {
                m_fontSize = fontSize;
                m_flags |= AppearanceFlags.FontSize2;
            }
            if ((m_flags & AppearanceFlags.ForeColor2) == 0 && (flags & AppearanceFlags.ForeColor2) != 0)
            {
                m_foreColor = foreColor;
                m_flags |= AppearanceFlags.ForeColor2;
            }
        }

        internal string BuildAppearanceText()
        {
            // While TextCached is set the owner's string is returned unchanged; otherwise a new
            // string is written from the cached values.
            if ((m_flags & AppearanceFlags.TextCached) != 0)
                return RawDA();

            string result;
            if (m_font != null || m_fontSize.HasValue || m_foreColor.HasValue)
            {
                using var ms = new MemoryStream();
                var wr = new ContentWriter(m_owner.Doc, ms, null, false);
                // Font and size share one font operator line, so a missing font writes only the
                // size and a missing size writes only the font name.
                if (m_font != null || m_fontSize.HasValue)
                {
                    wr.BeginText();
                    if (m_font != null)
                    {
                        var fontHandler = m_owner.Doc.FontHandlers.GetFontHandler(m_font);
                        var key = fontHandler.GetPdfName();
                        wr.WriteName(key);
                    }
                    if (m_fontSize.HasValue)
                        wr.WriteFloat(m_fontSize.Value, -1);
                    wr.BufferedLine(PdfTokens.TextFont);
                }
                if (m_foreColor.HasValue)
                {
                    wr.BeginText();
                    wr.WriteColor(m_foreColor.Value);
                    wr.BufferedLine(PdfTokens.FillColorRgb);
                }
                wr.Flush();
                result = Encoding.ASCII.GetString(ms.ToArray());
            }
            else
                result = null;

            // With no font, size or colour, null is stored as the string; TextCached is set either
            // way, so the next call skips the rebuild.
            m_owner.SetDefaultAppearanceString(result);
            m_flags |= AppearanceFlags.TextCached;
            return result;
        }

        internal void ResolveDefaults(out Font font, out float fontSize, out Color foreColor,
            Font defFont, float defFontSize, Color defForeColor)
        {
            // FontSizeAndColor is 0x07, which includes Font2, so the font is parsed here as well
            // as the size and colour.
            var new_flags = AppearanceFlags.FontSizeAndColor;

            Process(new_flags);

            bool needClear = false;

            if (m_font == null)
            {
                if (defFont != null)
                {
                    m_font = defFont;
                    needClear = true;
                }
            }
            else
                needClear = m_fontIsFromIAPs;

            // Each missing value is filled from its default argument and marks the string stale,
            // so the defaults are written into the rebuilt string.
            if (!m_fontSize.HasValue)
            {
                m_fontSize = defFontSize;
                needClear = true;
            }

            if (!m_foreColor.HasValue)
            {
                m_foreColor = defForeColor;
                needClear = true;
            }

            if (needClear)
                m_flags &= ~(AppearanceFlags.TextCached);

            BuildAppearanceText();

            font = m_font;
            fontSize = m_fontSize.Value;
            foreColor = m_foreColor.Value;
        }

        internal void ResolveWithFallback(out Font font, out float fontSize, out Color foreColor,
            Font defFont, float defFontSize, Color defForeColor, bool includeFont)
        {
            // Unlike ResolveDefaults, the defaults are only handed back and never stored, so the
            // owner's string stays as it is; the font is parsed only when includeFont is true.
            var new_flags = AppearanceFlags.FontSize2 | AppearanceFlags.ForeColor2;
            if (includeFont)
                new_flags |= AppearanceFlags.Font2;
            Process(new_flags);

            font = m_font ?? defFont;
            fontSize = m_fontSize ?? defFontSize;
            foreColor = m_foreColor ?? defForeColor;
        }

        internal void ResetWithText(string text)
        {
            m_owner.SetDefaultAppearanceString(text);
            m_font = null;
            m_fontSize = null;
            m_foreColor = null;
            // Resetting the flags to TextCached alone makes the next getter parse the new text
            // again.
            m_flags = AppearanceFlags.TextCached;
        }

        internal DefaultAppearance CloneFor(AnnotationBase owner)
        {
            // Parsed values and flags are copied, so the clone returns the same values without
            // parsing, while any raw string it reads comes from the new owner.
            var da = new DefaultAppearance(owner)
            {
                m_flags = m_flags,
                m_font = m_font,
                m_fontIsFromIAPs = m_fontIsFromIAPs,
                m_fontSize = m_fontSize,
                m_foreColor = m_foreColor
            };

            return da;
        }

        public string Text
        {
            get
            {
                return BuildAppearanceText();
            }
            set
            {
                // Building first writes any pending property changes, so the comparison is against
                // the string as it would be stored.
                string prev = BuildAppearanceText();

                if (prev == value)
                    return;

                m_owner.SetDefaultAppearanceString(value);
                m_font = null;
                m_fontSize = null;
                m_foreColor = null;
                // Only the parsed bits are cleared; TextCached stays set, because the new value is
                // now the owner's string and the next getter parses it again.
                m_flags &= ~(AppearanceFlags.FontSizeAndColor);
                m_owner.DisableAutoAppearance();
            }
        }

        [Flags]
        private enum AppearanceFlags
        {
            /// <summary>
            /// Bit values: Font2 1, FontSize2 2, ForeColor2 4 and TextCached 8; All is the sum
            /// 0x0F, and FontSizeAndColor is the three parsed bits, 0x07.
            /// </summary>
            All = 0x0F,
            Font2 = 0x01,
            FontSize2 = 0x02,
            ForeColor2 = 0x04,
            TextCached = 0x08,
            FontSizeAndColor = 0x07,
        }

        public Font Font
        {
            get
            {
                Process(AppearanceFlags.Font2);
                return m_font;
            }
            set
            {
                // Process runs before the comparison so that assigning the font the string already
                // holds counts as no change.
                Process(AppearanceFlags.Font2);
                if (m_font == value)
                    return;
                m_font = value;
                m_flags |= AppearanceFlags.Font2;
                // Clearing TextCached makes the next read rebuild the string, and
                // InvalidateAppearance tells the owner that its drawn appearance is out of date.
                m_flags &= ~(AppearanceFlags.TextCached);
                m_owner.InvalidateAppearance();
            }
        }

        public float? FontSize
        {
            get
            {
                Process(AppearanceFlags.FontSize2);
                return m_fontSize;
            }
            set
            {
                // As with Font, the current size is parsed first so that the comparison is against
                // the value in the string.
                Process(AppearanceFlags.FontSize2);
                if (m_fontSize == value)
                    return;
                m_fontSize = value;
                m_flags |= AppearanceFlags.FontSize2;
                m_flags &= ~(AppearanceFlags.TextCached);
                m_owner.InvalidateAppearance();
            }
        }

        public Color? ForeColor
        {
            get
            {
                Process(AppearanceFlags.ForeColor2);
                return m_foreColor;
            }
            set
            {
                // The colour is parsed first as well; a change marks the string stale and
                // invalidates the owner's appearance.
                Process(AppearanceFlags.ForeColor2);
                if (m_foreColor == value)
                    return;
                m_foreColor = value;
                m_flags |= AppearanceFlags.ForeColor2;
                m_flags &= ~(AppearanceFlags.TextCached);
                m_owner.InvalidateAppearance();
            }
        }

    }
}
