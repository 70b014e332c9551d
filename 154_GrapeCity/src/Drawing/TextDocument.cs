/*
 * Keeps one flat text string and a list of paragraphs, each covering the span paragraphStart to
 * paragraphStart + paragraphLength of that string and holding formatted runs whose offsets also
 * index into the same string. Content comes in from an Open XML text body (bodyPr, lstStyle and p
 * elements) through ReadBody, or from spreadsheet RichText through SetRichText, and goes back out
 * through WriteBody and ToRichText. Position-based edits (ReplaceText, ReplaceRange, InsertField,
 * ApplyRangeFormat) work with FindPosition and GetTrimmedIndices, which turn character offsets
 * into paragraph/run/offset triples and back. Each edit must keep the string, the paragraph spans
 * and the run offsets in step. MergeDefaultFormat, ApplyFormat and ApplyStroke change this
 * instance or a clone depending on EditInPlace.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.Drawing
{
    using SS = GrapeCity.Spreadsheet;

    /// <summary>
    /// Represents a text document.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class TextDocument
    {
        /// <summary>
        /// Builds one paragraph with an empty TextFormat as its default, fresh body properties,
        /// font size 11 and kerning 1200, with EditInPlace turned on.
        /// </summary>
        internal TextDocument()
            : this(string.Empty, false, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TextDocument"/> class.
        /// </summary>
        /// <param name="import">Whether the object is imported.</param>
        public TextDocument(bool import)
            : this("", import, false)
        {
        }

        /// <summary>
        /// Passes items as true, so the chained constructor creates no paragraph and no body
        /// properties; the caller is expected to add paragraphs itself.
        /// </summary>
        internal TextDocument(string text, bool initN = false)
            : this(text, true, initN)
        {
            EditInPlace = initN;
        }

        /// <summary>
        /// Always asks the main constructor to seed the font size and kerning defaults.
        /// </summary>
        private TextDocument(string text, bool items, bool outline)
            : this(text, items, outline, true)
        {
        }

        /// <summary>
        /// When items is true, the document starts with zero paragraphs and a null BodyProperties,
        /// which is the state ReadBody and CloneDocument fill in. Otherwise it starts with a single
        /// empty paragraph that has a default format, plus new body properties. None of the
        /// constructors here assigns listStyles or documentFormat.
        /// </summary>
        internal TextDocument(string text, bool items, bool outline, bool createDefaults)
        {
            _text = text;
            EditInPlace = outline;
            if (items)
            {
                // The early return skips the body properties as well, so BodyProperties stays null
                // until something assigns it or ResolvedBodyProperties creates it.
                paragraphs = new DynamicArray<TextParagraph>(0);
                return;
            }

            paragraphs = new DynamicArray<TextParagraph>(1);
            var paragraph = CreateParagraph(false);
            paragraphs.Add(paragraph);
            paragraph.DefaultFormat = new TextFormat();
            _bodyProperties = new TextBodyProperties();
            if (createDefaults)
            {
                // this[0] is the paragraph added just above, so the defaults land on its
                // DefaultFormat.
                var defRunFormat = this[0].DefaultFormat;
                defRunFormat.FontSize = 11;
                defRunFormat.Kerning = 1200;
            }
        }

        /// <summary>
        /// When true, MergeDefaultFormat, ApplyFormat and ApplyStroke change this document and
        /// return it. When false, they change and return a clone made by CloneDocument(true).
        /// </summary>
        internal bool EditInPlace
        {
            get { return _outline; }
            set { _outline = value; }
        }

        /// <summary>
        /// Paragraph and run offsets all index into this string. ReadBody separates paragraphs with
        /// a '\0' character, while SetRichText separates them with '\n'. It may be null, and Length
        /// then reports 0.
        /// </summary>
        internal string _text;
        /// <summary>
        /// Accessed directly through _innerArray and _size in several places, so only the first
        /// _size entries hold live paragraphs.
        /// </summary>
        internal DynamicArray<TextParagraph> paragraphs;
        private TextBodyProperties _bodyProperties;
        /// <summary>
        /// Per-level paragraph properties read from lstStyle by ReadListStyles. CloneDocument
        /// duplicates them, while CopyFrom shares the source's array.
        /// </summary>
        internal DynamicArray<global::ParagraphProperties> listStyles;
        internal TextFormat documentFormat;
        private bool _outline;

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                // Setting the same string again changes nothing, so runs survive. A new string
                // collapses the document to one paragraph spanning all of it. For example, with
                // three paragraphs and the value "abc", paragraphs 1 and 2 are removed and
                // paragraph 0 gets start 0 and length 3, formatted with the old first run's
                // format.
                if (_text != value)
                {
                    _text = value;

                    var pc = ParagraphCount;
                    // With no paragraphs at all, only _text changes.
                    if (pc > 0)
                    {
                        if (pc > 1)
                            paragraphs.RemoveRange(1, pc - 1);

                        var p = paragraphs._innerArray[0]; // one paragraph left

                        // Captured before ResetRuns so the first run's format can be applied again
                        // across the whole new text.
                        var fmt = p.Runs != null && p.Runs.BlockCount > 0 ? p.Runs[0] : null;
                        p.paragraphStart = 0;
                        p.paragraphLength = value == null ? 0 : value.Length;
                        // Also read before the runs are reset.
                        var paraFormat = p.EndParagraphFormat;
                        p.ResetRuns();
                        if (fmt != null)
                            p.Format(p.paragraphStart, p.paragraphLength, fmt);
                        // If the paragraph had no default format, the end-paragraph format object
                        // itself becomes the default, so both properties then refer to the same
                        // instance. Otherwise the default is updated from it.
                        if (paraFormat != null)
                        {
                            if (p.DefaultFormat == null)
                                p.DefaultFormat = paraFormat;
                            else
                                p.DefaultFormat.Update(paraFormat);

                            p.EndParagraphFormat = paraFormat;
                        }
                    }
                }
            }
        }

        internal int Length
        {
            get
            {
                if (_text != null)
                    return _text.Length;
                return 0;
            }
        }

        /// <summary>
        /// The paragraph is created with offsets 0 and 0 and is not added to the list; the caller
        /// sets its span and calls AddParagraph.
        /// </summary>
        internal TextParagraph CreateParagraph(bool fakePara = false)
        {
            return new TextParagraph(this, 0, 0, fakePara);
        }

        /// <summary>
        /// Uses the first paragraph's alignment as the document's alignment, or Left when there are
        /// no paragraphs.
        /// </summary>
        internal TextAlign GetTextAlign()
        {
            if (paragraphs._size != 0)
                return paragraphs._innerArray[0].paragraphProperties.Alignment;
            return TextAlign.Left;
        }

        /// <summary>
        /// Gets <see cref="TextParagraph"/> by paragraph index. 
        /// </summary>
        /// <param name="index">The zero-based index.</param>
        public TextParagraph this[int index]
        {
            // Reads the backing array directly.
            get { return paragraphs._innerArray[index]; }
        }

        internal void ApplyToRichText(SS.Workbook workbook, SS.RichText richText)
        {
        }

        /// <summary>
        /// Replaces the text with the rich text (the reverse of ToRichText): a paragraph for each
        /// line, the '\n' kept in the text as the separator ToRichText turns back into a line break;
        /// each run's font becomes a run format (TextFormat.ApplyFont). The paragraphs keep the first
        /// paragraph's properties and default format.
        /// </summary>
        internal void SetRichText(SS.Workbook workbook, SS.RichText richText)
        {
            string text = richText?.Text ?? string.Empty;
            // The first paragraph is taken before Clear, so its properties and a clone of its
            // default format can be copied onto every new paragraph.
            TextParagraph first = ParagraphCount > 0 ? this[0] : null;
            paragraphs.Clear();
            _text = text;
            int start = 0;
            // One paragraph is made per '\n'-delimited line. For "ab\ncd", the first pass gives
            // start 0 and length 2; start then becomes 3, IndexOf returns -1, end becomes 5, and
            // the second paragraph gets length 2. Empty text gives one paragraph of length 0, and
            // a trailing '\n' gives an empty last paragraph. The separators themselves lie outside
            // every paragraph span.
            while (true)
            {
                int end = text.IndexOf('\n', start);
                if (end < 0)
                    end = text.Length;
                TextParagraph para = CreateParagraph();
                if (first != null)
                {
                    para.CopyParagraphProperties(first);
                    para.DefaultFormat = first.DefaultFormat?.Clone(true);
                }
                para.paragraphStart = start;
                para.paragraphLength = end - start;
                AddParagraph(para);
                if (end >= text.Length)
                    break;
                start = end + 1;
            }
            // Each rich text run is clipped to every paragraph it overlaps. For a run covering
            // offsets 1 to 4 of "ab\ncd", paragraph 0 (offsets 0 to 1) gets 1 character from
            // offset 1, and paragraph 1 (offsets 3 to 4) gets 2 characters from offset 3. The
            // newline at offset 2 stays unformatted.
            for (int i = 0, n = richText == null ? 0 : richText.RunCount; i < n; i++)
            {
                richText.GetRun(i, out int runStart, out int runLength, out SS.Font font);
                for (int j = 0, m = ParagraphCount; j < m; j++)
                {
                    TextParagraph para = this[j];
                    int from = Math.Max(runStart, para.paragraphStart), to = Math.Min(runStart + runLength, para.paragraphStart + para.paragraphLength);
                    if (to > from)
                    {
                        // A fresh TextFormat is created for each clipped piece, so no two pieces
                        // share a format object.
                        var format = new TextFormat();
                        format.ApplyFont(workbook, font);
                        para.Format(from, to - from, format);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the font to each paragraph's default format, creating the default if it is
        /// missing, and to every run format, so the whole document takes the font.
        /// </summary>
        internal void ApplyFont(SS.Workbook workbook, SS.Font font)
        {
            var n = paragraphs.Length;
            for (int i = 0; i < n; i++)
            {
                var para = this[i];
                if (para.DefaultFormat != null)
                    para.DefaultFormat.ApplyFont(workbook, font);
                else
                {
                    para.DefaultFormat = new TextFormat();
                    para.DefaultFormat.ApplyFont(workbook, font);
                }
                var runCount = para.TextRunCount;
                if (runCount > 0)
                {
                    for (int j = 0; j < runCount; j++)
                    {
                        int start, length;
                        var run = para.GetRun(j, out start, out length);
                        if (run != null)
                            run.ApplyFont(workbook, font);
                    }
                }
            }
        }

        /// <summary>
        /// Converts this object to <see cref="RichText"/> object.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        public RichText ToRichText(Workbook workbook)
        {
            // Null or empty text gives null rather than an empty RichText.
            if (string.IsNullOrEmpty(_text))
                return null;
            var rt = new RichText(_text, false);

            var paraCnt = paragraphs.Length;
            int end = 0;
            for (int i = 0; i < paraCnt; i++)
            {
                var para = this[i];
                if (para.paragraphLength > 0)
                {
                    // A paragraph that does not start where the previous one ended has its
                    // separator character overwritten with "\n". For "ab\0cd", end is 2 after
                    // paragraph 0, paragraph 1 starts at 3, and the '\0' at offset 2 becomes "\n".
                    if (para.Start != end)
                        rt.Overwrite(end, 1, "\n");
                    // The paragraph default supplies the font for the whole span first, and run
                    // fonts are then laid over it.
                    var paraFmt = para.DefaultFormat;
                    if (paraFmt != null)
                    {
                        var font = paraFmt.ToFont(workbook, true);
                        rt.Format(para.paragraphStart, para.paragraphLength, font);
                    }
                    var runCount = para.TextRunCount;
                    if (runCount > 0)
                    {
                        for (int j = 0; j < runCount; j++)
                        {
                            int start, length;
                            // The second value GetRun returns is used as an inclusive end offset,
                            // so length - start + 1 is the run's character count; a run from 3 to
                            // 5 formats 3 characters.
                            var runFormat = para.GetRun(j, out start, out length);

                            // The run is cloned before Merge so the stored run format is left
                            // unchanged by the paragraph default.
                            runFormat = runFormat.Clone(false);
                            runFormat.Merge(paraFmt);
                            var font = runFormat.ToFont(workbook, true);
                            rt.Format(start, length - start + 1, font);
                        }
                    }
                }
                else
                {
                    // An empty paragraph turns the character just before its start into a line
                    // break.
                    rt.Overwrite(para.Start - 1, 1, "\n");
                }
                // Remembers where this paragraph ends, so the next paragraph's separator can be
                // detected.
                end = para.Start + para.Length;
            }

            rt.Normalize();
            return rt;
        }

        /// <summary>
        /// Paragraphs without a default format receive f itself, so they share that one instance.
        /// Paragraphs that have a default merge f into it. Unlike ApplyFormat, run and
        /// end-paragraph formats are left alone.
        /// </summary>
        internal TextDocument MergeDefaultFormat(TextFormat f)
        {
            var doc = EditInPlace ? this : CloneDocument(true);

            for (int n = doc.ParagraphCount, i = 0; i < n; i++)
            {
                var para = doc[i];
                if (para.DefaultFormat == null)
                    para.DefaultFormat = f;
                else
                    para.DefaultFormat.Merge(f);
            }

            return doc;
        }

        /// <summary>
        /// Applies f through Update to every level of formatting: the paragraph default (or f
        /// itself when there is none), the end-paragraph format and each run.
        /// </summary>
        internal TextDocument ApplyFormat(TextFormat f)
        {
            var doc = EditInPlace ? this : CloneDocument(true);

            for (int n = doc.ParagraphCount, i = 0; i < n; i++)
            {
                var para = doc[i];
                if (para.DefaultFormat == null)
                    para.DefaultFormat = f;
                else
                    para.DefaultFormat.Update(f);

                if (para.EndParagraphFormat != null)
                    para.EndParagraphFormat.Update(f);
                for (int j = 0, k = para.TextRunCount; j < k; j++)
                {
                    int start, length;
                    var rf = para.GetRun(j, out start, out length);
                    if (rf != null)
                        rf.Update(f);
                }
            }

            return doc;
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        public TextDocument Clone()
        {
            return CloneDocument(true);
        }

        /// <summary>
        /// TextDocument(true) starts with no paragraphs, and each paragraph is cloned against the
        /// new document so it belongs to the copy. copyFormats is passed through to CloneParagraph.
        /// The text string is shared, which is harmless because strings are immutable.
        /// </summary>
        internal TextDocument CloneDocument(bool outline, bool copyFormats = true)
        {
            var doc = new TextDocument(true);
            doc.EditInPlace = outline;
            doc._text = _text;
            {
                var n = paragraphs.Length;
                for (int i = 0; i < n; i++)
                    doc.AddParagraph(this[i].CloneParagraph(doc, copyFormats));
            }
            var listStyleCount = listStyles.Length;
            if (listStyleCount > 0)
            {
                // List styles are duplicated one by one, so editing the clone's styles leaves the
                // source's untouched.
                doc.listStyles = new DynamicArray<global::ParagraphProperties>(listStyleCount);
                for (int i = 0; i < listStyleCount; i++)
                {
                    var tls = listStyles._innerArray[i].Duplicate();
                    doc.listStyles.Add(tls);
                }
            }

            // BodyProperties stays null in the clone when it is null here.
            if (BodyProperties != null)
                doc.BodyProperties = BodyProperties.Clone();

            return doc;
        }

        /// <summary>
        /// Unlike BodyProperties, this never returns null: it creates and keeps an empty
        /// TextBodyProperties on first use.
        /// </summary>
        internal TextBodyProperties ResolvedBodyProperties
        {
            get { return _bodyProperties ?? (_bodyProperties = new TextBodyProperties()); }
        }

        /// <summary>
        /// Gets or sets the <see cref="TextBodyProperties"/>
        /// </summary>
        public TextBodyProperties BodyProperties
        {
            get { return _bodyProperties; }
            set { _bodyProperties = value; }
        }

        internal void AddParagraph(TextParagraph para)
        {
            paragraphs.Add(para);
        }

        /// <summary>
        /// Creates the paragraph with a zero span and adds it; the caller must set paragraphStart
        /// and paragraphLength.
        /// </summary>
        internal TextParagraph AppendParagraph(bool fakePara = false)
        {
            TextParagraph tp = new TextParagraph(this, 0, 0, fakePara);
            paragraphs.Add(tp);
            return tp;
        }

        /// <summary>
        /// Gets the number of paragraphs.
        /// </summary>
        public int ParagraphCount
        {
            get { return paragraphs._size; }
        }

        /// <summary>
        /// Reads the children of an lstStyle element. Each non-empty child becomes one
        /// ParagraphProperties whose level comes from the fourth character of its name, so lvl1pPr
        /// through lvl9pPr map to Level1 through Level9 and defPPr ('P') maps to Default. Empty
        /// children are skipped. An empty lstStyle gives an empty array.
        /// </summary>
        internal static DynamicArray<global::ParagraphProperties> ReadListStyles(
            XmlReader r, PackagePart dp, ImportContext context)
        {
            var lstStyles = new DynamicArray<global::ParagraphProperties>(0);
            var b = !r.IsEmptyElement;
            if (b)
            {
                // The first EndElement ends the loop, so each child's ReadXml has to consume its
                // own content through its end tag.
                while (r.Read() && r.NodeType != XmlNodeType.EndElement)
                {
                    if (r.NodeType == XmlNodeType.Element && !r.IsEmptyElement)
                    {
                        var tls = new global::ParagraphProperties(false);
                        switch (r.LocalName[3])
                        {
                            case '1':
                                tls.LevelKind = global::ParagraphLevel.Level1;
                                break;
                            case '2':
                                tls.LevelKind = global::ParagraphLevel.Level2;
                                break;
                            case '3':
                                tls.LevelKind = global::ParagraphLevel.Level3;
                                break;
                            case '4':
                                tls.LevelKind = global::ParagraphLevel.Level4;
                                break;
                            case '5':
                                tls.LevelKind = global::ParagraphLevel.Level5;
                                break;
                            case '6':
                                tls.LevelKind = global::ParagraphLevel.Level6;
                                break;
                            case '7':
                                tls.LevelKind = global::ParagraphLevel.Level7;
                                break;
                            case '8':
                                tls.LevelKind = global::ParagraphLevel.Level8;
                                break;
                            case '9':
                                tls.LevelKind = global::ParagraphLevel.Level9;
                                break;
                            // Any other name keeps the level that the ParagraphProperties
                            // constructor set.
                            default:
                                if (r.LocalName[3] == 'P')
                                {
                                    tls.LevelKind = global::ParagraphLevel.Default;
                                }

                                break;

                        }

                        tls.ReadXml(r, dp, context);
                        lstStyles.Add(tls);
                    }
                }
            }

            return lstStyles;
        }

        /// <summary>
        /// Reads a text body element from its start tag. An empty element leaves the document
        /// unchanged. Otherwise, bodyPr replaces the body properties, lstStyle replaces the list
        /// styles, and each p appends a paragraph whose text is written into one shared
        /// StringBuilder. The loop stops at the first EndElement it reaches.
        /// </summary>
        internal void ReadBody(XmlReader r, PackagePart dp, ImportContext context,
           Spreadsheet.Worksheet worksheet, bool fromChart = false)
        {
            var outline = !r.IsEmptyElement;
            if (outline)
            {
                var fPara = true;
                var sb = StringBuilderCache.Acquire(16);
                var hasText = false;
                var done = false;
                while (!done && r.Read())
                {
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (r.LocalName)
                            {
                                case "bodyPr":
                                    _bodyProperties = new TextBodyProperties();
                                    _bodyProperties.ReadFromXml(r, dp, context.UnitConverter);
                                    continue;

                                case "lstStyle":
                                    listStyles = ReadListStyles(r, dp, context);
                                    continue;

                                case "p":
                                    // Every paragraph after the first is preceded by a '\0'
                                    // separator, and paragraphStart is taken after it. Paragraphs
                                    // "ab" and "cd" give "ab\0cd", with the second paragraph at
                                    // start 3 and length 2.
                                    if (fPara)
                                        fPara = false;
                                    else
                                        sb.Append('\0');
                                    var paragraph = CreateParagraph();
                                    paragraph.paragraphStart = sb.Length;
                                    paragraph.ReadFromXml(r, dp, context, sb, worksheet, out var addedText, fromChart);
                                    hasText |= addedText;
                                    // The span covers whatever the paragraph reader appended, so
                                    // an empty p gives length 0.
                                    paragraph.paragraphLength = sb.Length - paragraph.paragraphStart;                                    
                                    paragraphs.Add(paragraph);

                                    break;
                            }

                            break;

                        case XmlNodeType.EndElement:
                            done = true;
                            break;
                    }
                }
                // If no paragraph reported text, _text becomes null even though paragraphs were
                // added.
                _text = hasText ? StringBuilderCache.GetStringAndRelease(sb) : null;
            }
        }

        /// <summary>
        /// Body properties must already exist, because the vertical anchor is written to them
        /// without a null check. Every paragraph then receives the same horizontal alignment.
        /// </summary>
        internal void SetAlignment(TextAlign align, SS.VerticalAlignment vAlign)
        {
            _bodyProperties.AnchorAlignment = vAlign;
            var cnt = paragraphs._size;
            if (cnt != 0)
            {
                var a = paragraphs._innerArray;
                for (int i = 0; i < cnt; i++)
                    a[i].TextAlign = align;
            }
        }

        /// <summary>
        /// Maps a horizontal alignment to a vertical one for rotated text. Left and Right swap
        /// their results only at exactly 90 degrees: Left gives Top at 0 degrees and Bottom at 90.
        /// Centred, justified and distributed give Center, and anything else gives Top.
        /// </summary>
        private SS.VerticalAlignment ConvertFromHorzAlign(TextAlign align, int rotation)
        {
            switch (align)
            {
                case TextAlign.Left:
                    return rotation != 90 ? SS.VerticalAlignment.Top : SS.VerticalAlignment.Bottom;
                case TextAlign.Center:
                case TextAlign.Justified:
                case TextAlign.Distributed:
                    return SS.VerticalAlignment.Center;
                case TextAlign.Right:
                    return rotation != 90 ? SS.VerticalAlignment.Bottom : SS.VerticalAlignment.Top;
            }

            return SS.VerticalAlignment.Top;
        }

        /// <summary>
        /// Top gives Right, and Bottom gives Left, except at 90 degrees where they swap.
        /// Centred-like values give Center, and anything else gives Left.
        /// </summary>
        private TextAlign ConvertToHorzAlign(SS.VerticalAlignment align, int rotation)
        {
            switch (align)
            {
                case SS.VerticalAlignment.Top:
                    return rotation != 90 ? TextAlign.Right : TextAlign.Left;

                case SS.VerticalAlignment.Bottom:
                    return rotation != 90 ? TextAlign.Left : TextAlign.Right;

                case SS.VerticalAlignment.Center:
                case SS.VerticalAlignment.Justify:
                case SS.VerticalAlignment.Distributed:
                    return TextAlign.Center;
            }

            return TextAlign.Left;
        }

        /// <summary>
        /// Vertical and Downward give 90, Upward gives 270, and all other orientations give 0,
        /// which is the rotation the alignment converters compare against.
        /// </summary>
        private int ConvertFromOrientation(SS.Drawing.TextOrientation ori)
        {
            switch (ori)
            {
                case SS.Drawing.TextOrientation.Vertical:
                case SS.Drawing.TextOrientation.Downward:
                    return 90;
                case SS.Drawing.TextOrientation.Upward:
                    return 270;
            }

            return 0;
        }

        /// <summary>
        /// Writes the wrapper element (by default txBody with prefix c), then body properties if
        /// present. An a:lstStyle element is always written, empty when there are no list styles,
        /// followed by one a:p per paragraph. id is passed by reference so each writer it reaches
        /// can advance the shared counter.
        /// </summary>
        internal void WriteBody(XmlWriter w, PackagePart part, ExportContext context,
            bool strict, ref int id, string name = "txBody", string tag = "c", bool paraOnly = false)
        {
            w.WriteStartElement(tag, name, null);
            if (_bodyProperties != null)
                _bodyProperties.WriteToXml(w, part, context, "a");
            w.WriteStartElement("a", "lstStyle", null);
            var listStyleCount = listStyles._size;
            if (listStyleCount != 0)
            {
                var paraStyles = listStyles._innerArray;
                for (int i = 0; i < listStyleCount; i++)
                    paraStyles[i].WriteXml(w, part, context, strict, ref id, null);
            }
            w.WriteEndElement();
            var paraCnt = paragraphs._size;
            if (paraCnt != 0)
            {
                var paras = paragraphs._innerArray;
                for (int i = 0; i < paraCnt; i++)
                {
                    w.WriteStartElement("a", "p", null);
                    paras[i].WriteToXml(w, part, context, strict, ref id);
                    w.WriteEndElement();
                }
            }
            
            w.WriteEndElement(); // </txBody>
        }

        /// <summary>
        /// Paragraphs without a default format get a new one that holds outline itself. Existing
        /// strokes, on default, end-paragraph and run formats alike, are replaced by one lazily
        /// made clone of outline merged with them. Formats that have no stroke are left without
        /// one. The loop bound comes from this document, which matches the clone's paragraph count.
        /// </summary>
        internal TextDocument ApplyStroke(Pen outline)
        {
            Pen pen = null;
            var doc = EditInPlace ? this : CloneDocument(true);
            for (int i = 0, n = ParagraphCount; i < n; i++)
            {
                var para = doc[i];
                var fmt = para.DefaultFormat;
                if (fmt == null)
                {
                    para.DefaultFormat = fmt = new TextFormat();
                    fmt.Stroke = outline;
                }
                else if (fmt.Stroke != null)
                {
                    if (pen == null)
                        pen = outline.Clone(false, false, true);
                    fmt.Stroke = pen.Merge(fmt.Stroke);
                }

                fmt = para.EndParagraphFormat;
                if (fmt != null && fmt.Stroke != null)
                {
                    if (pen == null)
                        pen = outline.Clone(false, false, true);
                    fmt.Stroke = pen.Merge(fmt.Stroke);
                }

                for (int j = 0, k = para.TextRunCount; j < k; j++)
                {
                    int start, length;
                    fmt = para.GetRun(j, out start, out length);
                    if (fmt.Stroke != null)
                    {
                        if (pen == null)
                            pen = outline.Clone(false, false, true);
                        fmt.Stroke = pen.Merge(fmt.Stroke);
                    }
                }
            }

            return doc;
        }

        internal void CopyFrom(TextDocument doc)
        {
            // The source must have body properties. Those are cloned, but list styles and
            // documentFormat are shared by reference with the source.
            BodyProperties = doc.BodyProperties.Clone();
            listStyles = doc.listStyles;
            documentFormat = doc.documentFormat;
            // n is read before a paragraph may be added, so when this document had no paragraphs
            // the reset loop runs zero times.
            var n = ParagraphCount;
            if (doc.ParagraphCount > 0)
            {
                if (n > 0)
                    this[0].CopyParagraphProperties(doc[0]);
                else
                    AddParagraph(doc[0].CloneParagraph(this, true));
                // Only paragraph 0 carries the copied look; the other paragraphs lose their
                // default formats, so they fall back to inherited formatting.
                for (int i = 1; i < n; i++)
                    this[i].DefaultFormat = null;
            }
            else if (n > 0)
            {
                paragraphs.Clear();
            }
        }

        internal TextDocument MergeWith(Spreadsheet.Charts.ChartObject chartObject, 
            TextDocument cf, bool update)
        {
            // Same as MergeWithScheme with a default SchemeColor.
            return MergeWithScheme(chartObject, cf, default, update);
        }

        /// <summary>
        /// Works on this instance whatever EditInPlace says. The first paragraph's default format
        /// is replaced by cf's first default, passed through UpdateInside when update is set. cf's
        /// default is then applied to each of the first paragraph's runs. Body properties have the
        /// values inherited from cf stripped out.
        /// </summary>
        internal TextDocument MergeWithScheme(Spreadsheet.Charts.ChartObject chartObject,
            TextDocument cf, GrapeCity.Core.SchemeColor textFill, bool update)
        {
            bool def = false;
            var n = ParagraphCount;
            if (n > 0)
            {
                var p0 = this[0];
                var f0 = p0.DefaultFormat;
                if (f0 != null && cf.ParagraphCount > 0)
                {
                    var fmt = cf[0].DefaultFormat;
                    if (fmt != null)
                    {
                        if (update)
                            fmt = f0.UpdateInside(chartObject, fmt, textFill);
                        p0.DefaultFormat = fmt;
                        // def is true only when the update path produced a null format, meaning
                        // nothing of this paragraph's own format remains.
                        def = fmt == null;
                    }
                }

                var blocks = p0.Runs;
                if (blocks != null)
                {
                    var c = cf[0].DefaultFormat;
                    if (c != null)
                    {
                        for (int i = 0, k = blocks.BlockCount; i < k; i++)
                        {
                            var text = blocks.GetBlockValue(i);
                            text.Update(chartObject, c);
                        }
                    }
                }
            }

            var bp = _bodyProperties;
            if (bp != null)
            {
                if (cf._bodyProperties != null)
                {
                    // For example, with null text, body properties that reduce to null and def
                    // true, the method returns null, meaning nothing remains to keep.
                    _bodyProperties = bp.RemoveInheritedValues(cf._bodyProperties);
                    if ((_text == null && _bodyProperties == null) && def)
                        return null;
                }
            }
            else if (cf._bodyProperties == null && _text == null && def)
                return null;
            return this;
        }

        /// <summary>
        /// Replaces the text of one run in paragraph p with s. For a run from 4 to 6 and s = "ab",
        /// rL is 3 and d is -1: the run becomes 4 to 5, the paragraph shrinks by 1 and later runs
        /// move left by 1. With s empty, d is -3 and end + d &lt; start, so the run is removed.
        /// </summary>
        internal void ReplaceText(int p, int run, string s)
        {
            var para = this[p];
            int start;
            int end;
            var format = para.GetRun(run, out start, out end);
            var rL = end - start + 1;
            var d = (string.IsNullOrEmpty(s) ? 0 : s.Length) - rL;
            if (d != 0)
            {
                if (end + d < start)
                {
                    para.Runs.Clear(start, end - start + 1);
                    para.paragraphLength -= rL;
                    // After removing the run, the index steps back so that shifting starts at the
                    // run that moved into its slot.
                    run--;
                }
                else
                {
                    para.UpdateRun(run, start, end + d);
                    para.paragraphLength += d;
                }
                // Moves later runs in this paragraph and every run in later paragraphs;
                // paragraphStart values are not changed by ShiftRuns.
                ShiftRuns(p, run + 1, d); // shift the rest of runs
            }

            // With no text yet, s becomes the whole text, regardless of the run's offsets.
            if (_text == null)
                _text = s;
            else
            {
                var p0 = start == 0 ? null : _text.Substring(0, start);
                var n = _text.Length;
                // end becomes exclusive here, so the kept tail starts just after the replaced run.
                end++;
                var p1 = end >= n ? null : _text.Substring(end);
                _text = p0 + s + p1;
            }
        }

        /// <summary>
        /// Adds d to both the start and the end of runs from index run onward in the paragraph at
        /// index, and to every run in all later paragraphs. With d = 2, a run from 5 to 7 becomes 7
        /// to 9.
        /// </summary>
        internal void ShiftRuns(int index, int run, int d)
        {
            var para = this[index];

            int start, length;
            for (var n = para.TextRunCount; run < n; run++)
            {
                para.GetRun(run, out start, out length);
                para.UpdateRun(run, start + d, length + d);
            }

            for (var i = index + 1; i < ParagraphCount; i++)
            {
                para = this[i];
                for (int j = 0, k = para.TextRunCount; j < k; j++)
                {
                    para.GetRun(j, out start, out length);
                    para.UpdateRun(j, start + d, length + d);
                }
            }
        }

        /// <summary>
        /// Collapses the document to one paragraph spanning s; s must not be null. If the first run
        /// starts at 0, its format is spread over the whole new text; otherwise the runs are reset.
        /// With no paragraphs, only _text changes.
        /// </summary>
        internal void SetPlainText(string s)
        {
            var n = ParagraphCount;
            if (n != 0)
            {
                if (n > 1)
                    paragraphs.RemoveRange(1, n - 1);
                var len = s.Length;
                var p = this[0];
                p.paragraphStart = 0;
                p.paragraphLength = len;
                int start, length;
                var fmt = p.GetRun(0, out start, out length);
                if (fmt != null)
                {
                    if (start == 0)
                    {
                        p.Runs.Clear();
                        p.Runs.Fill(0, len, fmt);
                    }
                    else
                        p.ResetRuns();
                }
            }
            _text = s;
        }

        /// <summary>
        /// Looks only at the first paragraph of each document. Any default or run fill in this
        /// document that Fill.Equals finds equal to doc's first default fill, compared under the
        /// chart's ColorStyle and the scheme color it returns for id1 and id2, is replaced by a
        /// clone of doc's fill, so no two formats share the same fill object.
        /// </summary>
        internal void ApplyFillColors(Spreadsheet.Charts.ChartObject chartObject, TextDocument doc, int id1, int id2)
        {
            if (ParagraphCount > 0 && doc != null && doc.ParagraphCount > 0)
            {
                var fmt0 = doc[0].DefaultFormat;
                if (fmt0 != null)
                {
                    var p = this[0];
                    var fmt = p.DefaultFormat;
                    if (fmt != null && fmt.Fill != null &&
                        fmt.Fill.Equals(fmt0.Fill, chartObject.ColorStyle,
                        chartObject.ColorStyle.GetSchemeColor(id1, id2)))
                    {
                        fmt.Fill = fmt0.Fill.Clone();
                    }

                    for (int k = 0, ni = p.TextRunCount; k < ni; k++)
                    {
                        int start, length;
                        fmt = p.GetRun(k, out start, out length);
                        if (fmt != null && fmt.Fill != null &&
                            fmt.Fill.Equals(fmt0.Fill, chartObject.ColorStyle,
                            chartObject.ColorStyle.GetSchemeColor(id1, id2)))
                        {
                            fmt.Fill = fmt0.Fill.Clone();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns paragraph/run/character positions, as FindPosition reports them, into absolute
        /// offsets s and e. A negative run index is the bitwise complement of the run the position
        /// falls before, meaning it lies between runs. Runs with Text set are taken whole at the
        /// end. For example, a start run from 10 to 14 with sc = 2 gives s = 12.
        /// </summary>
        private void GetTrimmedIndices(int sp, int sr, int sc,
            int ep, int er, int ec, out int s, out int e)
        {
            var ps = this[sp];
            var pe = this[ep];
            var rs = ps.TextRunCount;
            int r1, len;
            if (rs == 0)
                s = sc;
            else if (sr < 0)
                s = ps.paragraphStart + sc;
            else
            {
                ps.GetRun(sr, out r1, out len);
                s = r1 + sc;
            }

            if (pe.TextRunCount == 0)
                e = ec < 0 ? pe.paragraphStart : ec;
            else
            {
                int r2;
                if (er < 0)
                {
                    // ~er is the run after the position, so r2 is the run before it, and the end
                    // is counted from that run's end.
                    r2 = ~er - 1;
                    pe.GetRun(r2, out r1, out len);
                    e = len + ec - 1;
                }
                else
                {
                    var r = this[ep].GetRun(er, out r1, out len);
                    e = r.Text != null ? len : r1 + ec;
                }
            }
        }

        /// <summary>
        /// Replaces the characters from s to e1 inclusive with s0 and fixes up runs and paragraph
        /// lengths. ls starts as s0.Length and drops by each removed character, ending as the net
        /// shift. s1 tracks the last offset already accounted for. For "hello world" with s = 6, e1
        /// = 10 and s0 = "there", the text becomes "hello there".
        /// </summary>
        internal void ReplaceRange(string s0, int p0, int r0, int idx0, int p1, int r1, int idx1)
        {
            GetTrimmedIndices(p0, r0, idx0, p1, r1, idx1, out var s, out var e1);

            var ls = s0.Length;
            var s1 = s - 1;
            string left, rem;
            for (int n = p0, pc = ParagraphCount; n < pc; n++)
            {
                var p = this[n];
                for (int i = p.TextRunCount, j = 0; j < i; j++)
                {
                    int l, r;
                    var fmt = p.GetRun(j, out l, out r);
                    if (s1 < r)
                    {
                        // Characters between the previous run and this one that lie inside the
                        // range are not in any run, but they are still removed, so they reduce ls.
                        if (s1 < l - 1 && s1 < e1)
                            ls -= Math.Min(e1, l - 1) - s1;
                        s1 = r;
                        if (r >= s)
                        {
                            if (l > e1)
                                p.UpdateRun(j, l + ls, r + ls);
                            else if (r <= e1 && l >= s || fmt.Text != null)
                            {
                                int len = r - l + 1;
                                ls -= len;
                                if (s == l && s0.Length > 0)
                                    p.UpdateRun(j, l, l + s0.Length - 1);
                                else
                                {
                                    p.Runs.Clear(l, len);
                                    j--;
                                    i--;
                                }
                            }
                            else
                            {
                                // Partial overlap has three cases: the range lies inside the run,
                                // the range cuts the run's head (the run's start moves to just
                                // after the new text), or the range cuts its tail.
                                if (s >= l && e1 <= r)
                                    ls -= e1 - s + 1;
                                else if (s < l)
                                {
                                    ls -= e1 - l + 1;
                                    l = e1 + ls + 1;
                                }
                                else
                                    ls -= r - s + 1;
                                p.UpdateRun(j, l, r + ls);
                            }
                        }
                    }
                }

                // i2 is the paragraph's last offset; any range left between the last run and the
                // paragraph end is counted as removed too.
                int i1 = p.paragraphStart, i2 = i1 + p.paragraphLength - 1;
                if (s1 < i2 && s1 < e1)
                {
                    ls -= Math.Min(i2, e1) - Math.Max(s1 + 1, i1) + 1;
                    s1 = i2;
                }
                p.paragraphLength += ls;
            }

            // e1 is inclusive, so the kept tail starts at e1 + 1.
            left = _text.Substring(0, s);
            rem = e1 < _text.Length - 1 ? _text.Substring(e1 + 1, _text.Length - e1 - 1) : "";
            _text = left + s0 + rem;
        }

        /// <summary>
        /// Narrows a single format, using Intersect, over runs sr of paragraph sp through er of
        /// paragraph ep. A paragraph without runs contributes its default format. The result is
        /// null only when sp &gt; ep.
        /// </summary>
        internal TextFormat GetRangeFormat(int sp, int sr, int ep, int er)
        {
            TextFormat result = null;
            for (int i = sp; i <= ep; i++)
            {
                var para = this[i];
                var first = i == sp ? sr : 0;
                var last = i == ep ? er : para.TextRunCount - 1;
                var runCount = para.TextRunCount;
                if (runCount == 0)
                {
                    if (result == null)
                        result = para.DefaultFormat.Clone(true);
                    else
                        result.Intersect(para.DefaultFormat);
                }
                else if (sr == runCount)
                {
                    result = para.DefaultFormat.Clone(true);
                }
                else
                {
                    for (int j = first; j <= last; j++)
                    {
                        int start, end;
                        var run = para.GetRun(j, out start, out end);
                        if (result == null)
                            result = run.Clone(true);
                        else
                            result.Intersect(run);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Applies format to offsets s through e inclusive, as resolved by GetTrimmedIndices. last
        /// holds the last offset already formatted, and the method returns once last reaches e.
        /// </summary>
        internal void ApplyRangeFormat(TextFormat format, int sp, int sr, int sc, int ep, int er, int ec)
        {
            GetTrimmedIndices(sp, sr, sc, ep, er, ec, out var s, out var e);
            var last = s - 1;
            for (int k = sp, n = ParagraphCount; k < n; k++)
            {
                var para = this[k];
                var runCount = para.TextRunCount;
                var paraStart = para.paragraphStart;
                var paraEnd = paraStart + para.paragraphLength - 1;
                if (paraEnd >= s)
                {
                    // A paragraph covered completely has its default format and all its runs
                    // updated, and no runs are split.
                    if (s <= paraStart && e >= paraEnd)
                    {
                        if (para.DefaultFormat == null)
                            para.DefaultFormat = format.Clone(true);
                        else
                            para.DefaultFormat.Update(format);
                        for (int j = 0; j < runCount; j++)
                        {
                            int start, end;
                            var run = para.GetRun(j, out start, out end);
                            run.Update(format);
                        }
                        last = paraEnd;
                    }
                    else
                    {
                        for (int j = 0; j < runCount; j++)
                        {
                            int start, end;
                            var run = para.GetRun(j, out start, out end);
                            if (end >= s)
                            {
                                if (start > e)
                                    break;
                                // Unformatted text between the last formatted offset and this run
                                // gets its own run, holding a clone of format.
                                if (last < start - 1)
                                    para.Format(last + 1, start - last - 1, format.Clone(true));
                                if (end <= e && start >= s)
                                {
                                    last = end;
                                    run.Update(format);
                                }
                                else
                                {
                                    if (s < start && last < start)
                                    {
                                        last = Math.Max(s, last);
                                        para.Format(last, start - last, format.Clone(true));
                                    }
                                    // A run the range only partly covers gets a clone of itself
                                    // updated with format, placed over the overlap. The counters
                                    // then advance past the run this adds.
                                    var split = run.Clone(true);
                                    split.Update(format);
                                    int from, count;
                                    if (end <= e)
                                    {
                                        from = s;
                                        count = end - s + 1;
                                    }
                                    else
                                    {
                                        from = Math.Max(start, s);
                                        count = e - from + 1;
                                    }
                                    para.Format(from, count, split);
                                    last = from + count - 1;
                                    runCount++;
                                    j++;
                                }
                            }
                        }
                    }

                    // Text after the last run, up to the paragraph end or e, whichever comes
                    // first, gets a new run with a clone of format.
                    if (last < paraEnd && last < e)
                        para.Format(Math.Max(s, last + 1), Math.Min(paraEnd, e) - last, format.Clone(true));
                    if (last == e)
                        return;
                }
            }
        }

        /// <summary>
        /// Inserts the bracketed field text for ft at a position given the way FindPosition reports
        /// it. A negative pId appends at the end of the last paragraph. A non-negative rId means
        /// offset cIndex inside that run. A negative rId means between runs, counted from the end
        /// of the run before it, or from the paragraph start. Returns false if the target is
        /// already a field of the same type.
        /// </summary>
        internal bool InsertField(SS.Charts.ChartObject chartObject,
           SS.Charts.ChartFieldType ft, TextFieldDataSource valueProvider,
           int pId, int rId, int cIndex)
        {
            var dc = global::TextField2.FieldTypeToText(ft);
            var s0 = "[" + dc + "]";
            var n = ParagraphCount;

            int sibIdx, rs = 0, re = 0;
            int end;
            TextParagraph p;
            TextFormat r = null;
            if (pId < 0)
            {
                pId = n - 1;
                p = this[pId];
                rId = ~p.TextRunCount;
                r = p.GetRun(p.TextRunCount - 1, out rs, out re);
                end = _text == null ? 0 : _text.Length;
            }
            else
            {
                p = this[pId];
                if (rId >= 0)
                {
                    r = p.GetRun(rId, out rs, out re);
                    end = rs + cIndex;
                }
                else
                {
                    sibIdx = ~rId;
                    if (sibIdx > 0)
                    {
                        p.GetRun(sibIdx - 1, out _, out re);
                        end = re + cIndex;
                    }
                    else
                        end = p.paragraphStart + cIndex;
                }
            }

            var len = s0.Length;
            var paraFmtChanged = false;
            if (rId < 0)
            {
                // Between runs, every run from ~rId onward moves right by the placeholder length
                // before the field run is added.
                ShiftRuns(pId, ~rId, len);
                p.Format(end, len, new global::TextField2(dc, valueProvider));
            }
            else
            {
                var tag = r.Text;
                // Pointing past the start of an existing field changes that field's type in place.
                // The run's length changes by the difference between the two texts, and later runs
                // move by the same amount.
                if (tag != null && end > rs)
                {
                    if (tag == dc)
                        return false;

                    paraFmtChanged = true;
                    len -= re - rs + 1;
                    r.Text = dc;
                    p.UpdateRun(rId, rs, re + len);
                    ShiftRuns(pId, rId + 1, len);
                    _text = _text.Replace(tag, dc);
                }
                else
                {
                    var st = p.paragraphStart;
                    // Inserting at a run's start moves that run too; inserting inside it leaves it
                    // for the split below.
                    ShiftRuns(pId, end == rs ? rId : rId + 1, len); // shift the rest of runs
                    p.paragraphStart = st;
                    var tag1 = new global::TextField2(dc, valueProvider);
                    tag1.Merge(r);
                    p.Format(end, len, tag1);
                    // Inserting inside a run splits it. For a run from 0 to 9, cIndex 4 and a
                    // placeholder of length 3, the run becomes 0 to 3, the field takes 4 to 6, and
                    // a clone covers 6 characters from 7, which is the old 4 to 9 moved by 3.
                    if (end != rs)
                    {
                        p.UpdateRun(rId, rs, end - 1);
                        p.Format(end + len, re - end + 1, r.Clone(true));
                    }
                }
            }

            p.paragraphLength += len;
            // When a field's type was changed, _text was already rewritten above, so the splice is
            // skipped.
            if (!paraFmtChanged)
            {
                var left = end > 0 && _text != null ? _text.Substring(0, end) : string.Empty;
                var rem = _text != null && end < _text.Length - 1 ? _text.Substring(end, _text.Length - end) : string.Empty;
                _text = left + s0 + rem;
            }

            return true;
        }

        /// <summary>
        /// Maps a start offset sIdx and a count sIdx1 (negative means through the end of the text)
        /// to start and end positions, each as paragraph, run and offset. A run index stored as ~i
        /// means the position lies before run i, and ~runs means after the last run. Offsets inside
        /// field runs are reported as 0. sp and ep stay -1 when nothing matches.
        /// </summary>
        internal void FindPosition(int sIdx, int sIdx1,
            out int sp, out int sr, out int ir, out int ep, out int er, out int eir)
        {
            sp = ep = -1;

            sr = ir = er = eir = 0;
            sIdx = Math.Min(Math.Max(0, sIdx), _text.Length - 1);
            // end is inclusive: sIdx = 2 and sIdx1 = 3 give end = 4.
            var end = sIdx1 < 0 ? Text.Length : sIdx + sIdx1 - 1;
            for (int j = 0, n = ParagraphCount; j < n; j++)
            {
                var p = this[j];
                // A paragraph's span is widened by one character to the left, so a position on the
                // separator in front of it counts as part of it.
                if (p.paragraphStart - 1 <= end && p.paragraphStart + p.paragraphLength - 1 >= sIdx)
                {
                    var runs = p.TextRunCount;
                    var left = p.paragraphStart - 1;
                    for (int i = 0; i < runs; i++)
                    {
                        int right;
                        int end1;
                        var fmt = p.GetRun(i, out right, out end1);
                        var bs = fmt.Text != null;
                        if (fmt != null)
                        {
                            if (right > end)
                            {
                                if (sp < 0)
                                {
                                    sp = j;
                                    sr = ~i;
                                    ir = sIdx - p.paragraphStart;
                                }
                            }
                            else if (end1 >= sIdx)
                            {
                                if (sp < 0)
                                {
                                    if (sIdx < right)
                                    {
                                        sp = j;
                                        sr = ~i;
                                        ir = sIdx - p.paragraphStart;
                                    }
                                    else
                                    {
                                        sp = j;
                                        sr = i;
                                        ir = bs ? 0 : sIdx - right;
                                    }
                                }

                                if (ep < 0 && end >= right && end <= end1)
                                {
                                    ep = j;
                                    er = i;
                                    eir = bs ? 0 : end - right;
                                }
                            }
                        }

                        left = end1;
                    }

                    // A start that no run matched, but which lies in this paragraph, is placed
                    // after its last run, with the offset measured from paragraphStart.
                    if (sp < 0 && sIdx >= p.paragraphStart - 1 && sIdx <= p.paragraphStart + p.paragraphLength - 1)
                    {
                        sp = j;
                        sr = ~runs;
                        ir = sIdx - p.paragraphStart;
                    }

                    if (ep < 0 && end >= p.paragraphStart - 1 && end <= p.paragraphStart + p.paragraphLength - 1)
                    {
                        ep = j;
                        er = ~runs;
                        // left is the end of this paragraph's last run, so the end offset is
                        // measured from it.
                        eir = left < 0 ? end : end - left + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Every run whose Text is "CELLREF" is handled as a TextField2, and its data source, when
        /// present, loads its formula bindings against the workbook and chart.
        /// </summary>
        internal void LoadCellReferences(SS.Workbook workbook, SS.Charts.ChartObject chartObject, bool outside)
        {
            var n = ParagraphCount;
            for (int i = 0; i < n; i++)
            {
                var para = this[i];
                var all = para.TextRunCount;
                for (int j = 0; j < all; j++)
                {
                    int start, length;
                    var run = para.GetRun(j, out start, out length);
                    if (run.Text == "CELLREF")
                    {
                        var tf = run as global::TextField2;
                        tf.DataSource?.LoadFormulaBindings(workbook, chartObject, outside, null);
                    }
                }
            }
        }


    }
}
