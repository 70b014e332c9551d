/*
 * Turns workbook comments, document properties, slicer caches and slicers into part models from
 * GrapeCity.Documents.Excel.AutoIo, then passes each model to that library's serializer together
 * with the output stream through a Read call. Each of the six writers derives from PartWriterBase,
 * gets its source data in the constructor, reports IsRequired as true and does all of its work in
 * WriteTo. CommentsPart writes an authors entry and then a commentList entry. Each threaded
 * comment produces both a tagged author and an ordinary comment that carries the flattened thread
 * text. The slicer writers copy cache state and slicer settings field by field, and return null
 * wherever their input is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Comments;
using GrapeCity.Documents.Excel.AutoIo.DocumentProperties;
using GrapeCity.Documents.Excel.AutoIo.Slicer;
using GrapeCity.Documents.Excel.AutoIo.SlicerCache;
using CommentOptions = GrapeCity.Documents.Excel.AutoIo.Comments.CommentOptions; // two imported namespaces hold this name: the one this file means
using SlicerSerializer = GrapeCity.Documents.Excel.AutoIo.SlicerSerializer; // two imported namespaces hold this name: the one this file means
using SlicerItemList = GrapeCity.Documents.Excel.AutoIo.Slicer.SlicerItemList; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.SolvoVio
{
    //写入comments
    internal class CommentsPart : PartWriterBase
    {
        /// <summary>
        /// Holds the plain comments and plain authors. GetAuthors and GetCommentList both read it
        /// before they read the threads, so plain entries always come first in each list.
        /// </summary>
        private ICommentCollection fCommentsWorkbook;
        /// <summary>
        /// GetAuthors and GetCommentList each walk Threads.Threads in the same order. The nth
        /// tagged author added after the plain authors therefore belongs to the same thread as the
        /// nth extra comment added after the plain comments.
        /// </summary>
        private INoteCollection _threadedComments;

        public CommentsPart(ICommentCollection comments, INoteCollection threadedComments) : base("comments")
        {
            this.fCommentsWorkbook = comments;
            _threadedComments = threadedComments;
        }

        public override bool IsRequired => true;

        public override void WriteTo(Stream stream)
        {
            // Builds the whole CommentSheet first, then hands it and the stream to the AutoIo
            // CommentsPart through Read. This method writes nothing else.
            new GrapeCity.Documents.Excel.AutoIo.CommentsPart() { Comments = CreateFile() }.Read(stream);
        }

        private CommentSheet CreateFile()
        {
            // Author holds the fixed word "comments", not a person; the real author names go into
            // the "authors" entry.
            return new CommentSheet
            {
                Author = "comments",
                Comments = GetPersonList(),
            };
        }

        private IReadOnlyList<CommentEntry> GetPersonList()
        {
            // The authors entry always comes before the commentList entry.
            return new List<CommentEntry>() { GetAuthors(), GetCommentList() };
        }

        private CommentEntry GetAuthors()
        {
            List<CommentAnchor> valuesList = new List<CommentAnchor>();
            // Plain authors are added in collection order, followed by one tagged entry per
            // thread.
            foreach (String author in fCommentsWorkbook.Comments.Authors)
            {
                valuesList.Add(AuthorValues(author));
            }

            foreach (DrawingObject thread in _threadedComments.Threads.Threads)
            {
                // The thread Id is wrapped in a tag, so an Id of "X1" becomes the author text
                // "tc={X1}".
                valuesList.Add(ThreadAuthorValues(thread.Id));
            }
            return new CommentEntry() { Text = "authors", Runs = valuesList };
        }

        private CommentAnchor AuthorValues(string author)
        {
            List<CommentNote> dataValues = new List<CommentNote>();
            dataValues.Add(new CommentNote() { Text = author });
            return new CommentAnchor() { AnchorId = "author", Notes = dataValues };
        }

        private CommentAnchor ThreadAuthorValues(string id)
        {
            List<CommentNote> dataValues = new List<CommentNote>();
            dataValues.Add(new CommentNote() { Text = "tc={" + id + "}" });
            return new CommentAnchor() { AnchorId = "author", Notes = dataValues };
        }

        private CommentEntry GetCommentList()
        {
            List<CommentAnchor> valuesList = new List<CommentAnchor>();
            // Plain comments keep their own AuthorIndex, Range, ShapeId, text runs and properties.
            foreach (Comment2 comment in fCommentsWorkbook.Comments.Comments)
            {
                valuesList.Add(CommentValues(comment));
            }

            // Each thread is also written as an ordinary Comment2, so its text appears as a plain
            // comment on the same cell.
            foreach (DrawingObject thread in _threadedComments.Threads.Threads)
            {
                Comment2 legacyComment = new Comment2();
                // Index 0 is the first entry GetAuthors writes. That is the first plain author, or
                // the first thread's tag when the workbook has no plain authors.
                legacyComment.AuthorIndex = 0;
                // The whole thread, replies included, becomes one text run.
                legacyComment.TextRuns.Add(new DefaultRichTextFormat() { Text = BuildLegacyCommentText(thread) });
                // Anchors the comment to the thread's cell address.
                legacyComment.Range = thread.Address;

                valuesList.Add(CommentValues(legacyComment));
            }

            return new CommentEntry() { Text = "commentList", Runs = valuesList };
        }

        /// <summary>
        /// 默认情况下批注文本是和在一起的；如果批注中有reply，那么reply需要折叠在批注中；
        /// reply中有reply，那么只要折叠一层。
        /// </summary>
        internal static string BuildLegacyCommentText(DrawingObject threadedComment)
        {
            // Example: a thread whose text is "Hi" with one reply "Ok" gives the fixed notice,
            // then "Comment:\r\n     Hi\r\nReply:\r\n    Ok". Comment text is indented five
            // spaces, reply text four, and lines break with CRLF.
            StringBuilder sb = new StringBuilder();
            sb.Append(
                "[Threaded comment]\r\n\r\nYour version of Excel allows you to read this threaded comment; however, any edits to it will get removed if the file is opened in a newer version of Excel. Learn more: ");

            sb.Append("Comment:\r\n");
            sb.Append("     ").Append(threadedComment.Text);
            // Only the direct replies in Format.Threads are visited; replies nested under a reply
            // are never walked, so the text has a single level of replies.
            foreach (DrawingObject reply in threadedComment.Format.Threads)
            {
                sb.Append("\r\nReply:\r\n");
                sb.Append("    ").Append(reply.Text);
            }

            return sb.ToString();
        }

        private CommentAnchor CommentValues(Comment2 comment)
        {
            CommentAnchor data = new CommentAnchor() { AnchorId = "comment" };
            CellRange4 celltwo = comment.Range;
            // FontName receives the cell reference: ToColumnName of the column followed by Row +
            // 1. A zero-based row of 4 therefore appears as 5 after the column letters.
            data.FontName = CellAddressing.ToColumnName(celltwo.Column) + (celltwo.Row + 1);
            // FontColor receives the author index, and BackColor receives the shape id, which is
            // nullable and passes through FromNullableInt.
            data.FontColor = IntegerValue.FromInt(comment.AuthorIndex);
            data.BackColor = IntegerValue.FromNullableInt(comment.ShapeId);
            data.Notes = GetTextList(comment);
            // Size stays null when the comment has no shape properties (see Options).
            data.Size = Options(comment.Properties);
            return data;
        }

        private List<CommentNote> GetTextList(Comment2 comment)
        {
            List<CommentNote> data = new List<CommentNote>();
            CommentNote alist = new CommentNote();
            // Every comment gets exactly one note, and all of its text runs go into that note's
            // Author field as a single CommentReply.
            alist.Author = DataList(comment.TextRuns);
            data.Add(alist);
            return data;
        }

        private CommentReply DataList(IList<DefaultRichTextFormat> runs)
        {
            List<ReplyPart> parts = new List<ReplyPart>();
            for (int i = 0; i < runs.Count; i++)
            {
                // Null runs are skipped. Three runs with a null in the middle give two parts, and
                // the remaining runs keep their order.
                if (runs[i] != null)
                {
                    parts.Add(Run(runs[i]));
                }
            }
            return new CommentReply() { Author = "text", Parts = parts };
        }

        private CommentThread TextValues(String text)
        {
            List<CommentEntry2> intermediate = new List<CommentEntry2>();
            intermediate.Add(new CommentEntry2() { Text = text });
            // Wraps the run text in an entry tagged "t".
            return new CommentThread { ThreadId = "t", Entries = intermediate };
        }

        private ReplyPart Run(DefaultRichTextFormat box)
        {
            List<CommentSet> ExcelDataList = new List<CommentSet>();
            // Within each run the "rPr" font entry always comes before the "t" text entry.
            ExcelDataList.Add(new CommentSet() { Thread = Properties(box.Font) });
            ExcelDataList.Add(new CommentSet() { Thread = TextValues(box.Text) });
            return new ReplyPart() { Kind = "r", Runs = ExcelDataList };
        }

        private CommentThread Properties(FontStyle2 font)
        {
            return new CommentThread() { ThreadId = "rPr", Entries = Sub(font) };
        }

        private List<CommentEntry2> Sub(FontStyle2 font)
        {
            // A null font gives null Entries, so that run's "rPr" entry has no children.
            if (font == null) { return null; }

            List<CommentEntry2> valuesList = new List<CommentEntry2>();

            // Font entries are appended in a fixed order: b, i, u, vertAlign, sz, color, rFont,
            // family, charset, shadow, outline, condense, extend, strike.
            if (font.Bold) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "b", Visual = new CommentTiming() } }); }
            if (font.Italic) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "i", Visual = new CommentTiming() } }); }
            if (font.Underline != UnderlineType.None)
            {
                // A single underline is written as a bare "u". Any other underline kind also
                // writes "u", but with the camel-cased enum name as Origin.
                if (font.Underline == UnderlineType.Single)
                {
                    valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "u", Visual = new CommentTiming() } });
                }
                else
                {
                    valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "u", Visual = new CommentTiming() { Origin = StringHelper.ToCamelCase(font.Underline.ToString()) } } });
                }
            }
            // Baseline is left out; any other position is written under its camel-cased enum name.
            if (font.VertAlign != ScriptPosition.Baseline) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "vertAlign", Visual = new CommentTiming() { Origin = StringHelper.ToCamelCase(font.VertAlign.ToString()) } } }); }
            // Size, Family and CharSet are written only when they are greater than zero; zero or
            // negative values produce no entry.
            if (font.Size > 0) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "sz", Visual = new CommentTiming() { Origin = font.Size.ToString(InvariantFormats.Invariant) } } }); }
            valuesList.Add(Color(font.Color));
            if (!string.IsNullOrEmpty(font.Name)) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "rFont", Visual = new CommentTiming() { Origin = font.Name } } }); }
            if (font.Family > 0) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "family", Visual = new CommentTiming() { Origin = font.Family.ToString(InvariantFormats.Invariant) } } }); }
            if (font.CharSet > 0) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "charset", Visual = new CommentTiming() { Origin = font.CharSet.ToString(InvariantFormats.Invariant) } } }); }
            if (font.Shadow) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "shadow", Visual = new CommentTiming() } }); }
            if (font.Outline) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "outline", Visual = new CommentTiming() } }); }
            if (font.Condense) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "condense", Visual = new CommentTiming() } }); }
            if (font.Extend) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "extend", Visual = new CommentTiming() } }); }
            if (font.Strike) { valuesList.Add(new CommentEntry2() { Body = new CommentBody2() { Note = "strike", Visual = new CommentTiming() } }); }

            return valuesList;
        }

        /// <summary>
        /// Returns null for the None and Auto kinds. Any other kind gives one "color" entry whose
        /// field depends on the kind: Index goes to TitleColor, RGB to Caption as hex, and Theme to
        /// CaptionColor.
        /// </summary>
        private CommentEntry2 Color(ExcelColor inColors)
        {
            if (inColors.Kind == ColorKind.None) { return null; }
            if (inColors.Kind == ColorKind.Auto) { return null; }

            CommentBody2 ed = new CommentBody2();
            ed.Note = "color";
            switch (inColors.Kind)
            {
                case ColorKind.Index:
                    ed.TitleColor = IntegerValue.FromInt(inColors.Value);
                    break;

                case ColorKind.RGB:
                    // RGB values are packed as ARGB, with alpha in the top byte.
                    int alpha = (inColors.Value >> 24) & 0xFF;
                    // A color that is not fully opaque is blended over white. Each channel becomes
                    // 255 − a + a/255 × c, rounded. For 0x80FF0000, a = 128 gives r = 255 and g =
                    // b = 127, written as "FFFF7F7F". An alpha of 0 always gives "FFFFFFFF".
                    if (alpha != 0xFF)
                    {
                        var r = (inColors.Value >> 16) & 0xFF;
                        var g = (inColors.Value >> 8) & 0xFF;
                        var b = inColors.Value & 0xFF;
                        r = (int)Math.Round(255.0 - alpha + (alpha / 255.0) * r);
                        g = (int)Math.Round(255.0 - alpha + (alpha / 255.0) * g);
                        b = (int)Math.Round(255.0 - alpha + (alpha / 255.0) * b);
                        // Built as a uint with alpha forced to FF, so the hex string always has
                        // eight digits.
                        uint newColor = (uint)((r << 16) | (g << 8) | (b) | 0xFF000000);
                        ed.Caption = newColor.ToString("X");
                        break;
                    }
                    // Opaque colors are written unchanged. An int such as 0xFF00FF00 is negative,
                    // and the "X" format prints its two's-complement form, "FF00FF00".
                    ed.Caption = inColors.Value.ToString("X");
                    break;

                case ColorKind.Theme:
                    ed.CaptionColor = IntegerValue.FromInt(inColors.Value);
                    break;
            }

            // Tint applies to every kind that reaches this point. A tint of exactly 0.0 is left
            // out.
            if (inColors.Tint != 0.0)
            {
                ed.Emphasis = new DoubleOrTextValue { DoubleValue = inColors.Tint };
            }
            return new CommentEntry2() { Body = ed };
        }

        private CommentOptions Options(Excel.Drawing.IShapeProperties properties)
        {
            // Null properties leave the comment's Size null.
            if (properties == null) { return null; }
            // The five lossless comment settings are copied over as they are.
            return new CommentOptions() { Visible = properties.ShadowOn, Opacity = properties.ShapeIndicatorSize, Placement = properties.ShapeIndicatorColor, Locked = properties.IgnoreDefaultLocation, ZOrder = properties.CommentState };
        }
    }

    //写入docProps/app.xml
    internal class DocPropsAppPart : PartWriterBase
    {
        /// <summary>
        /// The workbook is read when WriteTo runs, not when the part is constructed, so changes
        /// made in between are included.
        /// </summary>
        private readonly WorkbookDocument fWorkbook;

        public DocPropsAppPart(WorkbookDocument workbook) : base("DocPropsApp")
        {
            fWorkbook = workbook;
        }

        public override bool IsRequired => true;

        public override void WriteTo(Stream stream)
        {
            // Reads the extended properties from the workbook, places them in a serializer set to
            // the DocPropsApp type, and passes the stream to its Read.
            new DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType.DocPropsApp) { Result = DocumentPropertiesConverter.ReadExtendedProperties(fWorkbook) }.Read(stream);
        }
    }

    //写入docProps/core.xml
    internal class DocPropsCorePart : PartWriterBase
    {
        private readonly WorkbookDocument fWorkbook;

        public DocPropsCorePart(WorkbookDocument workbook) : base("DocPropsApp")
        {
            fWorkbook = workbook;
        }

        public override bool IsRequired => true;

        public override void WriteTo(Stream stream)
        {
            // Same steps as the app part, but with the DocPropsCore type and the core properties
            // read from the workbook.
            new DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType.DocPropsCore) { CoreProperties = DocumentPropertiesConverter.ReadCoreProperties(fWorkbook), }.Read(stream);
        }
    }

    //写入docProps/custom.xml
    internal class DocPropsCustomPart : PartWriterBase
    {
        private readonly WorkbookDocument fWorkbook;

        public DocPropsCustomPart(WorkbookDocument workbook) : base(@"docProps/custom")
        {
            fWorkbook = workbook;
        }

        public override bool IsRequired => true;

        public override void WriteTo(Stream stream)
        {
            // The custom properties are built from the workbook's CustomDocumentProperties
            // collection, not from the workbook as a whole.
            new DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType.DocPropsCustom) { CustomProperties = DocumentPropertiesConverter.CreateCustomProperties(fWorkbook.CustomDocumentProperties) }.Read(stream);
        }
    }

    //写入xl/slicerCaches/slicerCache1.xml
    internal class SlicerCachePart : PartWriterBase
    {
        /// <summary>
        /// The slicer cache whose definition WriteTo serializes. SelectionEntries also reads its
        /// isCustomized flag directly.
        /// </summary>
        private SlicerCache3 fSlicerCache;

        public SlicerCachePart(string inFileName, SlicerCache3 slicerCaches) : base(inFileName)
        {
            this.fSlicerCache = slicerCaches;
        }

        public override bool IsRequired => true;

        public override void WriteTo(Stream stream)
        {
            // Builds the whole definition tree first, then hands it and the stream to the AutoIo
            // SlicerCachePart through Read.
            new GrapeCity.Documents.Excel.AutoIo.SlicerCachePart() { Definition = new SlicerCacheRoot() { Cache = Caches(fSlicerCache) } }.Read(stream);
        }

        private SlicerCacheDefinition Caches(SlicerCache3 slicerCaches)
        {
            if (slicerCaches == null) { return null; }
            // Levels stays null when Sources is null or empty, Data stays null when sortState is
            // null, and Selection is always built for a non-null cache.
            return new SlicerCacheDefinition()
            {
                Name = slicerCaches.Name,
                Caption = slicerCaches.SourceName,
                Levels = slicerCaches.Sources == null || slicerCaches.Sources.Count == 0 ? null : Levels(slicerCaches.Sources),
                Data = Data(slicerCaches.sortState),
                Selection = Selection(slicerCaches)
            };
        }

        private SlicerCacheLevels Levels(List<SlicerSourceRef> inSources)
        {
            if (inSources == null) { return null; }
            // Each source reference maps through Level in list order; a null reference becomes a
            // null entry.
            return new SlicerCacheLevels() { Levels = inSources.Select(Level).ToList() };
        }

        private SlicerCacheLevel Level(SlicerSourceRef item)
        {
            if (item == null) { return null; }
            // The sheet index goes to Source and the table name to Text.
            return new SlicerCacheLevel() { Source = IntegerValue.FromInt(item.SheetIndex), Text = item.TableName };
        }

        private SlicerCacheDataHost Data(SlicerSortState inState)
        {
            if (inState == null) { return null; }
            return new SlicerCacheDataHost() { Data = Details(inState) };
        }

        private SlicerCacheDetails Details(SlicerSortState inState)
        {
            if (inState == null) { return null; }
            // SortOrder and NoDataMode are written as camel-cased enum names. ShowAllItems and
            // ShowSelectedOnly go through ToFlagString with "1" as the second argument.
            return new SlicerCacheDetails()
            {
                Reference = IntegerValue.FromInt(inState.CacheId),
                Caption = StringHelper.ToCamelCase(inState.SortOrder.ToString()),
                SourceName = ValueConversions.ToFlagString(inState.ShowAllItems, "1"),
                Key = ValueConversions.ToFlagString(inState.ShowSelectedOnly, "1"),
                FilterText = StringHelper.ToCamelCase(inState.NoDataMode.ToString()),
                Criteria = Criteria(inState.ItemStates)
            };
        }

        private SlicerCacheCriteria Criteria(List<SlicerItemState> inItems)
        {
            if (inItems == null) { return null; }
            // Owner records the number of item states, and this count includes any null states,
            // which Entry turns into null entries.
            return new SlicerCacheCriteria() { Owner = IntegerValue.FromInt(inItems.Count), Entries = inItems.Select(Entry).ToList() };
        }

        private SlicerCacheEntry Entry(SlicerItemState item)
        {
            if (item == null) { return null; }
            // ItemIndex goes to Source, while Selected and HasNoData go through ToFlagString with
            // "0" as the second argument.
            return new SlicerCacheEntry()
            {
                Source = IntegerValue.FromInt(item.ItemIndex),
                Name = ValueConversions.ToFlagString(item.Selected, "0"),
                Value = ValueConversions.ToFlagString(item.HasNoData, "0")
            };
        }

        private SlicerCacheSelection Selection(SlicerCache3 slicerCache)
        {
            if (slicerCache == null) { return null; }
            // The Selections list is built only when tableState is set or isCustomized is true;
            // otherwise it is null and the selection has no entries.
            return new SlicerCacheSelection() { Selections = slicerCache.tableState != null || slicerCache.isCustomized ? SelectionEntries(slicerCache) : null };
        }

        private List<SlicerCacheSelectionEntry> SelectionEntries(SlicerCache3 slicerCache)
        {
            if (slicerCache == null) { return null; }
            List<SlicerCacheSelectionEntry> entries = new List<SlicerCacheSelectionEntry>();
            // When both are present, the table range entry comes before the marker entry.
            if (slicerCache.tableState != null)
            {
                entries.Add(new SlicerCacheSelectionEntry() { Range = Range(slicerCache.tableState) });
            }
            if (this.fSlicerCache.isCustomized)
            {
                entries.Add(new SlicerCacheSelectionEntry() { Marker = Marker(slicerCache) });
            }
            return entries;
        }

        private SlicerCacheRange Range(SlicerTableState item)
        {
            if (item == null) { return null; }
            // TableId and ColumnIndex are stored as text through ToString, SortOrder is
            // camel-cased, and a null Filter stays null.
            return new SlicerCacheRange()
            {
                Start = new IntegerValue() { TextValue = item.TableId.ToString() },
                End = new IntegerValue() { TextValue = item.ColumnIndex.ToString() },
                StartText = StringHelper.ToCamelCase(item.SortOrder.ToString()),
                EndText = item.Filter?.ToString()
            };
        }

        private SlicerCacheMarker Marker(object item)
        {
            if (item == null) { return null; }
            // The marker carries no data; only its presence is written, and only for a non-null
            // item.
            return new SlicerCacheMarker();
        }
    }

    //写入xl/slicers/slicer1.xml
    internal class SlicerPart : PartWriterBase
    {
        /// <summary>
        /// The slicer settings that WriteTo serializes, in list order.
        /// </summary>
        private List<SlicerCache4> fSlicerDefinitions;

        public SlicerPart(string inFileName, List<SlicerCache4> slicerDefinitions) : base(inFileName)
        {
            this.fSlicerDefinitions = slicerDefinitions;
        }

        public override bool IsRequired => true;

        public override void WriteTo(Stream stream)
        {
            // Builds the item list, wraps it in SlicerData, and passes it with the stream to the
            // SlicerSerializer's Read.
            new SlicerSerializer() { Document = new SlicerData { Data = Slicers(fSlicerDefinitions) } }.Read(stream);
        }

        private SlicerItemList Slicers(List<SlicerCache4> fSlicerDefinitions)
        {
            if (fSlicerDefinitions == null) { return null; }
            // Definitions are mapped in order; a null definition becomes a null item, so the item
            // count always matches the input count.
            return new SlicerItemList() { Items = fSlicerDefinitions.Select(Definition).ToList() };
        }

        private SlicerDefinition Definition(SlicerCache4 item)
        {
            if (item == null) { return null; }
            // Fields are copied across one by one. Scale passes through FromInt, the long Id
            // through FromLong, IsEnabled and IsHidden through ToFlagString with "1" and "0", and
            // IsFiltered is wrapped in a SlicerFilterFlag.
            return new SlicerDefinition
            {
                Name = item.Name,
                Caption = item.CacheName,
                Key = item.Caption,
                SortOrder = IntegerValue.FromInt(item.Scale),
                Formula = ValueConversions.ToFlagString(item.IsEnabled, "1"),
                Source = item.StyleName,
                Comment = ValueConversions.ToFlagString(item.IsHidden, "0"),
                Extension = IntegerValue.FromLong(item.Id),
                Filter = new SlicerFilterFlag() { Enabled = item.IsFiltered }
            };
        }
    }
}
