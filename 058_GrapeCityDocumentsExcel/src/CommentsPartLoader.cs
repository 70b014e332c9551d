/*
 * Turns a worksheet's comments part into the sheet's CommentCollection2: WriteTo hands the stream
 * to a CommentsPart, then Xl2GC walks the resulting tree and assigns the converted collection to
 * the comment manager behind the sheet's Pictures. The tree has a top-level "authors" node, whose
 * "author" anchors give names in order, and a "commentList" node, whose anchors each become one
 * Comment2 carrying a cell range, an author index, rich-text runs and shape properties. Runs come
 * from reply nodes marked "text", each part yielding one run with its font from an "rPr" thread
 * and its text from a "t" thread.
 */
using GrapeCity.Documents.Excel.AutoIo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Comments;

namespace GrapeCity.Documents.Excel
{
    internal class CommentsPartLoader : JsonPartReader
    {
        /// <summary>
        /// Sheet whose comment manager receives the converted collection.
        /// </summary>
        private readonly Worksheet3 _worksheet;

        public CommentsPartLoader(Worksheet3 sheet, WorkbookContext context)
        {
            _worksheet = sheet;
            Workbook = context;
        }

        public override void WriteTo(Stream stream)
        {
            var part = new CommentsPart();
            // The part must process the stream before its Comments tree is read below.
            part.Write(stream);

            (_worksheet.Pictures as SheetCommentManager).Comments = Xl2GC(part.Comments);
        }

        /// <summary>
        /// Returns an empty collection, never null, when the part holds no tree; with no "authors"
        /// or "commentList" node the matching list stays empty before ApplyCommentAuthors is
        /// called.
        /// </summary>
        private CommentCollection2 Xl2GC(CommentSheet xl)
        {
            var result = new CommentCollection2();

            if (xl == null)
            {
                return result;
            }

            var authors = new List<string>();
            var commentList = new List<Comment2>();
            if (xl.Comments != null && xl.Comments.Count > 0)
            {
                foreach (var item in xl.Comments)
                {
                    if (item == null)
                        continue;

                    // Each top-level item's Text names its role; items with any other Text are
                    // ignored, and a repeated role replaces the list built from the earlier item.
                    var use = item.Text;
                    switch (use)
                    {
                        case "authors":
                            authors = Xl2GC_Authors(item.Runs);
                            break;
                        case "commentList":
                            commentList = Xl2GC_Comments(item.Runs);
                            break;
                    }
                }
            }

            // Comments hold only an author index, so both lists are finished before they are
            // paired here.
            CommentsPartReader.ApplyCommentAuthors(result, authors, commentList);
            return result;
        }

        /// <summary>
        /// Keeps only anchors whose AnchorId is "author" and that yield a name, so list positions
        /// follow those anchors in order; an author anchor without notes is dropped and every later
        /// name moves down one position.
        /// </summary>
        private List<string> Xl2GC_Authors(IReadOnlyList<CommentAnchor> xl)
        {
            var result = new List<string>();

            if (xl == null || xl.Count <= 0)
                return result;

            foreach (var dt in xl)
            {
                if (dt == null || !"author".Equals(dt.AnchorId))
                    continue;

                var value = Xl2GC_Author(dt);
                if (value != null)
                    result.Add(value);
            }
            return result;
        }

        private string Xl2GC_Author(CommentAnchor xl)
        {
            if (xl == null || xl.Notes == null || xl.Notes.Count <= 0)
                return null;

            // Only the first note's text becomes the name; further notes are ignored.
            return xl.Notes[0].Text;
        }

        private List<Comment2> Xl2GC_Comments(IReadOnlyList<CommentAnchor> xl)
        {
            var result = new List<Comment2>();

            if (xl == null)
                return result;

            foreach (var dt in xl)
            {
                if (dt == null)
                    continue;

                var value = Xl2GC_Comment(dt);
                if (value != null)
                    result.Add(value);
            }
            return result;
        }

        private Comment2 Xl2GC_Comment(CommentAnchor xl)
        {
            var result = new Comment2();

            if (xl == null)
                return null;

            // The anchor's FontName carries the reference text that CellRange4.Parse turns into
            // Range; when it is empty, Range is left unset.
            if (!string.IsNullOrEmpty(xl.FontName))
            {
                result.Range = CellRange4.Parse(xl.FontName);
            }

            // FontColor carries the position in the authors list; when ToNullableInt gives null,
            // AuthorIndex keeps its default.
            var authorId = xl.FontColor.ToNullableInt();
            if (authorId != null)
            {
                result.AuthorIndex = authorId.Value;
            }
            
            Xl2GC(result, xl.Notes);
            // Size supplies the shape options; a missing one leaves Properties null.
            result.Properties = Xl2Gc_Anchoer(xl.Size);
            return result;
        }

        /// <summary>
        /// Concatenates the runs of all notes in order, so notes giving three and two runs yield
        /// five TextRuns; with no notes TextRuns is not assigned at all.
        /// </summary>
        private void Xl2GC(Comment2 result, IReadOnlyList<CommentNote> xl)
        {
            if (xl == null || xl.Count<=0)
                return;

            var items = new List<DefaultRichTextFormat>();
            foreach (var t in xl)
            {
                // Each note's Author holds a reply node, which contributes runs only when it is
                // marked "text".
                var temp = Xl2GC(t.Author);
                if (temp != null)
                {
                    items.AddRange(temp);
                }
            }
            result.TextRuns = items;

        }

        /// <summary>
        /// Returns null rather than an empty list for unmarked or part-less replies, which the
        /// caller skips; each non-null part becomes exactly one run.
        /// </summary>
        private IList<DefaultRichTextFormat> Xl2GC(CommentReply xl)
        {
            if(xl == null || !"text".Equals(xl.Author))
                return null;

            if(xl.Parts ==null || xl.Parts.Count <= 0)
                return null;

            IList<DefaultRichTextFormat> result = new List<DefaultRichTextFormat>();
            foreach (var dt in xl.Parts)
            {
                if (dt == null)
                    continue;

                result.Add(Xl2Gc_Text(dt));
            }

            return result;
        }

        /// <summary>
        /// Reads a text thread's value from its first entry; null when the thread has no entries.
        /// </summary>
        private string Xl2GC_Text(CommentThread xl)
        {
            if (xl == null)
                return null;

            var t = xl.Entries?.FirstOrDefault();
            return t?.Text;
        }

        /// <summary>
        /// Builds one run by scanning its threads: "rPr" supplies the font and "t" the text, and
        /// when either appears more than once the last usable one wins; other thread ids are
        /// ignored.
        /// </summary>
        private DefaultRichTextFormat Xl2Gc_Text(ReplyPart xl)
        {
            if (xl == null)
                return null;

            var result = new DefaultRichTextFormat();

            foreach (var dt in xl.Runs)
            {
                if (dt == null || dt.Thread == null)
                    continue;

                var type = dt.Thread.ThreadId;
                switch (type)
                {
                    case  "rPr":
                        var xlFont= Xl2Gc_Font(dt.Thread);
                        // A null font leaves any font already set on the run unchanged.
                        if(xlFont == null)
                            continue;

                        result.Font = xlFont;
                        break;
                    case "t":
                        var text = Xl2GC_Text(dt.Thread);
                        // Empty text is skipped so it cannot replace text from an earlier "t"
                        // thread.
                        if (!string.IsNullOrEmpty(text))
                        {
                            result.Text = text;
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Each entry's Body.Note names a font property and Body.Visual.Origin holds its value;
        /// each recognized property except color also sets its bit in Flags, recording which
        /// properties the run specifies. Unknown names are ignored.
        /// </summary>
        private FontStyle2 Xl2Gc_Font(CommentThread xl)
        {
            if (xl == null)
                return null;

            var result = new FontStyle2();
            foreach (var dt in xl.Entries)
            {
                if (dt == null || dt.Body == null)
                    continue;

                var type = dt.Body.Note;
                var property = dt.Body.Visual;
                switch (type)
                {
                    // Toggle elements without a Visual count as on; otherwise
                    // ValueConversions.IsEnabled decides from Origin, with "1" passed alongside
                    // it.
                    case "b":
                        result.Bold = property == null || ValueConversions.IsEnabled(property.Origin, "1");
                        result.Flags |= FontParts.Bold;
                        break;
                    case "i":
                        result.Italic = property == null || ValueConversions.IsEnabled(property.Origin, "1");
                        result.Flags |= FontParts.Italic;
                        break;
                    case "u":
                        // Origin values of two or more characters get their first letter
                        // upper-cased before enum parsing, so "double" becomes "Double", with
                        // Single passed as the fallback; shorter or missing values give Single
                        // directly.
                        if (property != null && !string.IsNullOrEmpty(property.Origin) && property.Origin.Length>1)
                            result.Underline = ValueConversions.ParseEnum<UnderlineType>(char.ToUpperInvariant(property.Origin[0]) +
                                                                                          property.Origin.Substring(1), UnderlineType.Single);
                        else 
                            result.Underline = UnderlineType.Single;

                        result.Flags |= FontParts.Underline;
                        break;
                    case "vertAlign":
                        // Same capitalization as underline, with Baseline as fallback; a short or
                        // empty Origin leaves VertAlign unset though its flag is still raised.
                        if (!string.IsNullOrEmpty(property.Origin) && property.Origin.Length > 1)
                        {
                            result.VertAlign = ValueConversions.ParseEnum<ScriptPosition>(
                                char.ToUpperInvariant(property.Origin[0]) +
                                property.Origin.Substring(1), ScriptPosition.Baseline);
                        }

                        result.Flags |= FontParts.VertAlign;
                        break;
                    case "sz":
                        var ivalue = 0;
                        // Only whole numbers parse, so "10.5" leaves Size unset while the Size
                        // flag is still raised.
                        if (int.TryParse(property.Origin, out ivalue))
                        {
                            result.Size = ivalue;
                        }

                        result.Flags |= FontParts.Size;
                        break;
                    case "color":
                        // Color is read from the hex text in Body.Caption rather than from Visual
                        // and stored as an RGB color; an empty Caption leaves Color unset.
                        if ( string.IsNullOrEmpty(dt.Body.Caption))
                           break;
                        result.Color = new ExcelColor { Value = ExcelColor.ParseHex(dt.Body.Caption), Kind = ColorKind.RGB };
                        break;
                    case "rFont":
                        result.Name = property.Origin;
                        result.Flags |= FontParts.Name;
                        break;
                    case "family":
                        // Family and charset parse like size: a non-integer Origin leaves the
                        // value unset but still raises the flag.
                        var fvalue = 0;
                        if (int.TryParse(property.Origin, out fvalue))
                        {
                            result.Family = fvalue;
                        }

                        result.Flags |= FontParts.Family;
                        break;
                    case "charset":
                        var cvalue = 0;
                        if (int.TryParse(property.Origin, out cvalue))
                        {
                            result.CharSet = cvalue;
                        }
                        result.Flags |= FontParts.CharSet;
                        break;
                    case "shadow":
                        result.Shadow = property == null ||  ValueConversions.IsEnabled(property.Origin, "1") ;
                        result.Flags |= FontParts.Shadow;
                        break;
                    case "outline":
                        result.Outline = property == null ||  ValueConversions.IsEnabled(property.Origin, "1") ;
                        result.Flags |= FontParts.Outline;
                        break;
                    case "condense":
                        result.Condense = property == null ||  ValueConversions.IsEnabled(property.Origin, "1") ;
                        result.Flags |= FontParts.Condense;
                        break;
                    case "strike":
                        result.Strike = property == null ||  ValueConversions.IsEnabled(property.Origin, "1") ;
                        result.Flags |= FontParts.Strike;
                        break;
                    case "extend":
                        result.Extend = property == null ||  ValueConversions.IsEnabled(property.Origin, "1") ;
                        result.Flags |= FontParts.Extend;
                        break;
                }
            }

            return result;
        }

        private ShapeProperties Xl2Gc_Anchoer(GrapeCity.Documents.Excel.AutoIo.Comments.CommentOptions xl)
        {
            if(xl == null)
                return null;

            // Copies the five option values one to one into ShapeProperties, paired as below.
            return new ShapeProperties
            {
                ShadowOn = xl.Visible,
                ShapeIndicatorSize = xl.Opacity,
                ShapeIndicatorColor = xl.Placement,
                IgnoreDefaultLocation = xl.Locked,
                CommentState = xl.ZOrder
            };
        }
    }
}
