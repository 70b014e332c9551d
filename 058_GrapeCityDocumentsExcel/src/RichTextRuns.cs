/*
 * Presents one worksheet cell's rich text as an editable list of runs, and wraps slicer caches,
 * their items and their pivot table sources behind public interfaces. RangeProvider turns indexer
 * arguments into CellRange objects. RichTextRuns loads its run list from the workbook's text store
 * when it is built. Its structural edits (add, slice, split, insert, remove) change that local
 * list and then write the whole list back to the cell with SetRichText. TextRun and
 * CompositeTextRun are views over one or several of those run objects, and RunFont applies each
 * font setter to every wrapped style while reading through a merged copy. The slicer classes keep
 * no data of their own beyond a few cached wrappers, and pass reads and writes to the SlicerCache3
 * model.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using System.Collections;

namespace GrapeCity.Documents.Excel
{
    internal class RangeProvider : IRangeProvider
    {
        private readonly Worksheet2 worksheet;

        public RangeProvider(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }

        public IRange this[string reference]
        {
            get
            {
                // The reference string goes to CellRange unchanged; parsing and validation happen
                // there.
                return new CellRange(this.worksheet, reference);
            }
        }

        public IRange this[int row, int column]
        {
            get
            {
                // A negative row or column turns the matching count into -1 instead of 1, and
                // CellRange decides what -1 means. For example, [-1, 3] builds
                // CellRange(worksheet, -1, 3, -1, 1, false).
                int rowCount = 1; // 默认行数或列数标志
                int columnCount = 1;
                if (row < 0)
                {
                    rowCount = -1;
                }
                if (column < 0)
                {
                    columnCount = -1;
                }
                return new CellRange(this.worksheet, row, column, rowCount, columnCount, false);
            }
        }

        public IRange this[int row, int column, int rowCount, int columnCount]
        {
            get
            {
                // The counts are passed on unchanged, with no check here for zero or negative
                // values.
                return new CellRange(this.worksheet, row, column, rowCount, columnCount, false);
            }
        }
    }

    // 富文本解析与处理中间引擎
    internal class RichTextRuns : IRichText, IEnumerable<ITextRun>, IEnumerable
    {
        private readonly Worksheet2 worksheet; // 外部 Excel 上下文
        private readonly int row; // 第几行
        private readonly int column;  // 第几列
        /// <summary>
        /// The workbook's CellFormats store, looked up by the cell's text id. It is the source for
        /// plain text and for the stored runs.
        /// </summary>
        private readonly RichTextStore store; // 富文本管理器实例
        /// <summary>
        /// The working list of runs. Every structural edit changes it and then writes it back
        /// through SetRichText. The constructor replaces it when the store already holds runs for
        /// the cell.
        /// </summary>
        private readonly List<RichTextRun> runs = new List<RichTextRun>(); // 话段列表集合

        public RichTextRuns(Worksheet2 worksheet, int row, int column)
        {
            this.worksheet = worksheet;
            this.row = row;
            this.column = column;
            store = ((WorkbookDocument)(object)this.worksheet.Book.WorkbookModel).CellFormats;
            // Runs are taken from the store only when it reports runs for the cell's current text
            // id. Otherwise the list starts empty.
            if (store.HasRuns(this.GetTextIndex()))
            {
                // The cloned list is written to the cell data straight away, before any edit is
                // made.
                runs = this.CloneRuns();
                ((Worksheet3)(object)this.worksheet.Core).CellData.SetRichText(this.row, this.column, runs);
            }
        }

        public string PlainText
        {
            get
            {
                return GetPlainText();
            }
        }

        public ITextRun Add(string text)
        {
            // The new run takes the cell's default font from DefaultFormat. For example, runs
            // ["ab"] followed by Add("cd") give ["ab","cd"].
            RichTextRun run = CreateRun(text);
            runs.Add(run);
            ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs); // 更新单元格
            return new TextRun(this, worksheet.Book, run);
        }

        public int Count
        {
            get
            {
                return runs.Count;
            }
        }

        public IEnumerator<ITextRun> GetEnumerator()
        {
            // Each step builds a new TextRun over the same run object, so edits made through an
            // enumerated wrapper act on this list's runs.
            foreach (RichTextRun run in runs)
            {
                yield return new TextRun(this, worksheet.Book, run);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private RichTextRun CreateRun(string text)
        {
            return new RichTextRun
            {
                Text = text,
                Font = DefaultFormat()
            };
        }

        internal ITextRun Slice(int start, int length)
        {
            // A negative start or a length of zero or less returns null, and nothing is written.
            if (start < 0 || length <= 0)
            {
                return null;
            }
            // The path is chosen by what the store reports for the cell, not by whether the local
            // list is empty. Stored runs are split in place; plain text is cut into new runs that
            // use the default font.
            if (store.HasRuns(this.GetTextIndex()))
            {
                return SliceRuns(start, length);
            }
            return SlicePlainText(start, length);
        }

        private int GetTextIndex()
        {
            // The text id of this cell. GetPlainText treats -1 as the cell having no text.
            return ((Worksheet3)(object)worksheet.Core).CellData.GetTextId(row, column);
        }

        private List<RichTextRun> CloneRuns()
        {
            int index = this.GetTextIndex();
            List<RichTextRun> source = store.GetRuns(index);
            List<RichTextRun> result = new List<RichTextRun>();
            // A null list from the store gives an empty result, not null.
            if (source != null)
            {
                foreach (RichTextRun run in source)
                {
                    result.Add(run.Clone());
                }
            }
            return result;
        }

        internal FontStyle2 DefaultFormat()
        {
            // The cell's own font is cloned, and a new FontStyle2 is built when the cell has none.
            // A run that gets this font can therefore be restyled without touching the cell's
            // format.
            FontStyle2 font = worksheet.GetCellBuffer(row, column).Font;
            if (font != null)
            {
                return font.Clone();
            }
            return new FontStyle2();
        }

        private string GetPlainText()
        {
            int index = ((Worksheet3)(object)worksheet.Core).CellData.GetTextId(row, column);
            // An id of -1 means the cell holds no text, so null is returned instead of looking up
            // the store.
            if (index == -1)
            {
                return null;
            }
            return store.GetText(index);
        }

        private ITextRun SlicePlainText(int start, int length)
        {
            string plainText = GetPlainText();
            // A start at or past the end of the text returns null without adding runs or writing
            // anything.
            if (plainText != null && start < plainText.Length)
            {
                RichTextRun result = null;
                // Appends up to three default-font runs: the text before start, the selected text,
                // and the text after it. For example, "Hello" with start 1 and length 3 gives "H",
                // "ell" and "o", and the returned wrapper covers "ell".
                string before = plainText.Substring(0, start);
                if (!string.IsNullOrEmpty(before))
                {
                    RichTextRun run = new RichTextRun();
                    run.Text = before;
                    run.Font = DefaultFormat();
                    runs.Add(run);
                }
                string text;
                // When start + length reaches or passes the end, the selection is clamped to the
                // rest of the text and no trailing run is made. For example, "Hello" with start 2
                // and length 9 gives "He" and "llo".
                if (start + length < plainText.Length)
                {
                    text = plainText.Substring(start, length);
                }
                else
                {
                    text = plainText.Substring(start);
                }
                if (!string.IsNullOrEmpty(text))
                {
                    RichTextRun run2 = new RichTextRun();
                    run2.Text = text;
                    run2.Font = DefaultFormat();
                    runs.Add(run2);
                    result = run2;
                }
                string text2 = null;
                if (start + length < plainText.Length)
                {
                    text2 = plainText.Substring(start + length);
                }
                if (!string.IsNullOrEmpty(text2))
                {
                    RichTextRun run3 = new RichTextRun();
                    run3.Text = text2;
                    run3.Font = DefaultFormat();
                    runs.Add(run3);
                }
                ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
                // The check above guarantees start < length, so the selected piece is never empty
                // here and result is set.
                return new TextRun(this, worksheet.Book, result);
            }
            return null;
        }

        private ITextRun SliceRuns(int start, int length)
        {
            string plainText = GetPlainText();
            // The position is checked against the stored plain text, while the lookups below walk
            // the local run list.
            if (start < 0 || start >= plainText.Length)
            {
                return null;
            }
            // Finds the run that holds the first selected character and that character's offset
            // inside the run.
            Tuple<int, int> tuple = FindRunPosition(runs, start);
            if (tuple.Item1 == -1)
            {
                return null;
            }
            // The last selected character is at start + length - 1. When it lies past the last run
            // the lookup gives null, and the end is clamped to the last character of the last run.
            Tuple<int, int> tuple2 = FindRunPosition(runs, start + length - 1);
            if (tuple2 == null)
            {
                RichTextRun lastRun = runs[runs.Count - 1];
                tuple2 = new Tuple<int, int>(runs.Count - 1, lastRun.Text.Length - 1);
            }
            RichTextRun first = runs[tuple.Item1];
            RichTextRun last = runs[tuple2.Item1];
            // Both ends fall in one run. For example, runs ["hello"] with start 1 and length 3
            // give positions (0,1) and (0,3). SplitRun then yields "h", "ell" and "o", and the
            // returned wrapper covers "ell".
            if (tuple.Item1 == tuple2.Item1)
            {
                List<RichTextRun> collection;
                RichTextRun run = SplitRun(first, tuple.Item2, length, out collection);
                // The old run is removed and its pieces are inserted at its former index, so the
                // order of the text is kept.
                runs.Remove(first);
                int num = tuple.Item1;
                if (num < 0)
                {
                    num = 0;
                }
                runs.InsertRange(num, collection);
                ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
                if (run != null)
                {
                    return new TextRun(this, worksheet.Book, run);
                }
                return null;
            }
            else
            {
                List<RichTextRun> collection2;
                // For example, runs ["abc","def"] with start 1 and length 4 give positions (0,1)
                // and (1,1). The pieces are "a", "bc", "de" and "f", and the selection is "bc" and
                // "de".
                List<RichTextRun> selected = SplitRuns(runs, tuple.Item1, first, tuple.Item2, tuple2.Item1, last, tuple2.Item2, out collection2);
                // Removes every run from the first to the last inclusive, then inserts the pieces
                // in their place. The pieces include the untouched middle runs as the same
                // objects.
                runs.RemoveRange(tuple.Item1, tuple2.Item1 - tuple.Item1 + 1);
                int num2 = tuple.Item1;
                if (num2 < 0)
                {
                    num2 = 0;
                }
                runs.InsertRange(num2, collection2);
                ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
                if (selected.Count > 0)
                {
                    // A selection that spans several runs comes back as one composite wrapper over
                    // the selected pieces.
                    return new CompositeTextRun(this, worksheet.Book, selected);
                }
                return null;
            }
        }

        /// <summary>
        /// Backs TextRun.Split, with start and length counted inside the given run's text.
        /// </summary>
        internal ITextRun SplitRunAt(RichTextRun run, int start, int length)
        {
            List<RichTextRun> list;
            RichTextRun result = SplitRun(run, start, length, out list);
            int num = runs.IndexOf(run);
            // The list is changed only when the run is still in it. The write-back and the
            // returned wrapper happen in either case.
            if (num >= 0)
            {
                runs.Remove(run);
                runs.InsertRange(num, list);
            }
            ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
            if (result != null)
            {
                return new TextRun(this, worksheet.Book, result);
            }
            return null;
        }

        /// <summary>
        /// Splits a run into up to three new runs, each with a clone of the original font: the text
        /// before start, the text from start for length characters (clamped to the end), and the
        /// rest. Empty pieces are left out. The middle piece is returned, or null when it is empty.
        /// </summary>
        private RichTextRun SplitRun(RichTextRun run, int start, int length, out List<RichTextRun> parts)
        {
            parts = new List<RichTextRun>();
            RichTextRun result = null;
            // A start greater than the text length makes Substring throw
            // ArgumentOutOfRangeException.
            string text = run.Text.Substring(0, start);
            if (!string.IsNullOrEmpty(text))
            {
                RichTextRun run2 = new RichTextRun();
                run2.Text = text;
                run2.Font = (FontStyle2)run.Font.Clone();
                parts.Add(run2);
            }
            string text2 = null;
            // A start equal to the text length produces no middle piece, so the method returns
            // null.
            if (start < run.Text.Length)
            {
                // A length that runs past the end takes the rest of the text. For example, "hello"
                // with start 3 and length 5 gives "hel" and "lo", and no trailing piece.
                if (start + length > run.Text.Length)
                {
                    text2 = run.Text.Substring(start);
                }
                else
                {
                    text2 = run.Text.Substring(start, length);
                }
            }
            if (!string.IsNullOrEmpty(text2))
            {
                RichTextRun run3 = new RichTextRun();
                run3.Text = text2;
                run3.Font = (FontStyle2)run.Font.Clone();
                parts.Add(run3);
                result = run3;
            }
            string text3 = null;
            if (start + length < run.Text.Length)
            {
                text3 = run.Text.Substring(start + length);
            }
            if (!string.IsNullOrEmpty(text3))
            {
                RichTextRun run4 = new RichTextRun();
                run4.Text = text3;
                run4.Font = (FontStyle2)run.Font.Clone();
                parts.Add(run4);
            }
            return result;
        }

        /// <summary>
        /// Builds two lists. parts replaces source[firstIndex..lastIndex]: the head of first, the
        /// tail of first, the middle runs, the head of last, and the tail of last. The returned
        /// list holds only the selected pieces, in order.
        /// </summary>
        private List<RichTextRun> SplitRuns(List<RichTextRun> source, int firstIndex, RichTextRun first, int firstOffset, int lastIndex, RichTextRun last, int lastOffset, out List<RichTextRun> parts)
        {
            parts = new List<RichTextRun>();
            List<RichTextRun> list = new List<RichTextRun>();
            string text = first.Text.Substring(0, firstOffset);
            if (!string.IsNullOrEmpty(text))
            {
                RichTextRun run = new RichTextRun();
                run.Text = text;
                run.Font = (FontStyle2)first.Font.Clone();
                parts.Add(run);
            }
            string text2 = null;
            if (firstOffset <= first.Text.Length)
            {
                // The selection continues into later runs, so first contributes its whole tail
                // from firstOffset.
                text2 = first.Text.Substring(firstOffset);
            }
            if (!string.IsNullOrEmpty(text2))
            {
                RichTextRun run2 = new RichTextRun();
                run2.Text = text2;
                run2.Font = (FontStyle2)first.Font.Clone();
                parts.Add(run2);
                list.Add(run2);
            }
            for (int i = firstIndex + 1; i < lastIndex; i++)
            {
                // Middle runs are reused as they are, not cloned, so they keep their identity in
                // the run list.
                parts.Add(source[i]);
                list.Add(source[i]);
            }
            string text3 = null;
            // lastOffset is the offset of the last selected character, so it is included. For
            // example, "def" with lastOffset 2 keeps the whole "def", and its empty tail is then
            // skipped.
            if (lastOffset + 1 >= last.Text.Length)
            {
                text3 = last.Text;
            }
            else
            {
                text3 = last.Text.Substring(0, lastOffset + 1);
            }
            if (!string.IsNullOrEmpty(text3))
            {
                RichTextRun run3 = new RichTextRun();
                run3.Text = text3;
                run3.Font = (FontStyle2)last.Font.Clone();
                parts.Add(run3);
                list.Add(run3);
            }
            string text4 = null;
            if (lastOffset + 1 <= last.Text.Length)
            {
                text4 = last.Text.Substring(lastOffset + 1);
            }
            if (!string.IsNullOrEmpty(text4))
            {
                RichTextRun run4 = new RichTextRun();
                run4.Text = text4;
                run4.Font = (FontStyle2)last.Font.Clone();
                parts.Add(run4);
            }
            return list;
        }

        /// <summary>
        /// Returns (run index, offset within that run) for a character position, or null when the
        /// position lies past the last run. The end of each run is exclusive, so a position on a
        /// boundary maps to the later run. For example, with runs "abc","def", position 3 gives
        /// (1,0), not (0,3). Null runs are skipped but still take up an index.
        /// </summary>
        private Tuple<int, int> FindRunPosition(List<RichTextRun> source, int position)
        {
            int runStart = 0;
            int offset = -1;
            for (int i = 0; i < source.Count; i++)
            {
                RichTextRun run = source[i];
                if (run != null)
                {
                    // Upper bound is < rather than <=, which gives the boundary behaviour
                    // described above.
                    if (position >= runStart && position < runStart + run.Text.Length)
                    {
                        int item = i;
                        offset = position - runStart;
                        return new Tuple<int, int>(item, offset);
                    }
                    runStart += run.Text.Length;
                }
            }
            return null;
        }

        internal ITextRun InsertTextBefore(RichTextRun run, string text)
        {
            int index = runs.IndexOf(run);
            // IndexOf gives -1 for a run that is not in the list, and InsertTextAt then returns
            // null.
            return InsertTextAt(index, text, true);
        }

        internal ITextRun InsertTextAfter(RichTextRun run, string text)
        {
            int index = runs.IndexOf(run);
            return InsertTextAt(index, text, false);
        }

        internal ITextRun InsertTextAt(int index, string text, bool before)
        {
            // An index outside the list returns null and writes nothing.
            if (index < 0 || index >= runs.Count)
            {
                return null;
            }
            RichTextRun run = CreateRun(text);
            if (before)
            {
                // A "before" insert takes the run's index and pushes the run one place to the
                // right.
                runs.Insert(index, run);
            }
            else if (index == runs.Count - 1)
            {
                runs.Insert(index + 1, run);
            }
            else
            {
                runs.Insert(index + 1, run);
            }
            ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
            return new TextRun(this, worksheet.Book, run);
        }

        internal void RemoveRun(RichTextRun run)
        {
            // A run that is not in the list leaves the list unchanged, but the list is still
            // written back.
            runs.Remove(run);
            ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
        }

        /// <summary>
        /// Writes the list back after a run has been changed in place, for example by the
        /// TextRun.Text setter.
        /// </summary>
        internal void Commit()
        {
            ((Worksheet3)(object)worksheet.Core).CellData.SetRichText(row, column, runs);
        }
    }

    // 富文本节点操作单元
    internal class TextRun : ITextRun
    {
        private readonly RichTextRuns owner; // 节点父级中间处理层
        private readonly Workbook workbook; // 注册全局 Excel 工作簿会话
        private readonly RichTextRun run; // 当前操作节点实体指针

        public TextRun(RichTextRuns owner, Workbook workbook, RichTextRun run)
        {
            this.owner = owner;
            this.workbook = workbook;
            this.run = run;
        }

        /// <summary>
        /// A run whose font is null or has no parts flagged reports the cell's default font
        /// instead. That font is a copy from DefaultFormat and is stored on the run.
        /// </summary>
        public IFont Font
        {
            get
            {
                FontStyle2 font;
                if (run.Font == null || run.Font.Flags == FontParts.None)
                {
                    run.Font = owner.DefaultFormat();
                    font = run.Font;
                }
                else
                {
                    font = run.Font;
                }
                // The RunFont wraps the run's own FontStyle2 object, so its setters change this
                // run directly. No Commit is called on this path.
                return new RunFont(workbook, font);
            }
        }

        public string Text
        {
            get
            {
                return run.Text;
            }
            set
            {
                // Changes the shared run object in place. Commit then pushes the whole run list
                // back to the cell.
                run.Text = value;
                owner.Commit();
            }
        }

        public ITextRun Split(int start, int length)
        {
            // Offsets are relative to this run's text. A run that holds several pieces comes back
            // as one composite.
            return owner.SplitRunAt(run, start, length);
        }

        public void Delete()
        {
            // After removal this wrapper still refers to the run object, which is no longer in the
            // list.
            owner.RemoveRun(run);
        }

        public ITextRun InsertAfter(string text)
        {
            return owner.InsertTextAfter(run, text);
        }

        public ITextRun InsertBefore(string text)
        {
            return owner.InsertTextBefore(run, text);
        }
    }

    // 富文本节点字体属性装饰器
    internal class RunFont : IFont
    {
        /// <summary>
        /// Setters write to every style in this list, while getters read a merged copy of them.
        /// With one style the two views match.
        /// </summary>
        private readonly List<FontStyle2> styles; // 多重字体格式树链式集合
        private readonly Workbook workbook; // 全局 Excel 工作簿环境参照物
        private readonly IThemeColorProvider themeProvider;

        public RunFont(Workbook workbook, FontStyle2 style) : this(workbook, new List<FontStyle2>(new FontStyle2[]
        {
            style
        }))
        {
        }

        public RunFont(Workbook workbook, List<FontStyle2> styles)
        {
            this.workbook = workbook;
            // The theme style provider, used only by the ThemeFont setter to turn a theme font
            // into a font name.
            themeProvider = workbook.WorkbookModel.RenderContext.Styles;
            this.styles = styles;
        }

        public bool Bold
        {
            get
            {
                return GetMergedStyle().Bold;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Bold = value; // 注入加粗标记
                    // Each setter also raises its FontParts flag. TextRun.Font uses these flags: a
                    // font with no flags set is replaced by the cell's default.
                    current.Flags |= FontParts.Bold;
                }
            }
        }

        public System.Drawing.Color Color
        {
            get
            {
                // The merged colour goes through workbook.GetFontInfo, and the result is cast to
                // System.Drawing.Color.
                return (System.Drawing.Color)workbook.GetFontInfo(GetMergedStyle().Color);
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    // Each style gets a new RGB colour built from the given value, with all colour
                    // parts marked as set.
                    current.Color = new ExcelColor
                    {
                        Kind = ColorKind.RGB,
                        Value = ((Color2)value).fl,
                        Flags = ColorParts.All
                    };
                }
            }
        }

        public int ColorIndex
        {
            get
            {
                ExcelColor color = GetMergedStyle().Color;
                // An automatic colour reads as -4105, an indexed colour as its stored value minus
                // 7, and any other kind as -2. For example, a stored index of 10 reads as 3.
                if (color.Kind == ColorKind.Auto)
                {
                    return -4105;
                }
                if (color.Kind == ColorKind.Index)
                {
                    return color.Value - 7;
                }
                return -2;
            }
            set
            {
                // The values -1 and -4142 are ignored and change nothing. This check comes before
                // the range check, so -1 never throws.
                if (value == -1 || value == -4142)
                {
                    return;
                }
                // Accepted values are 0 to 56 and -4105. Anything else throws
                // ArgumentOutOfRangeException.
                if ((value < -1 || value > 56) && value != -4105)
                {
                    throw new ArgumentOutOfRangeException();
                }
                foreach (FontStyle2 current in styles)
                {
                    var color = default(ExcelColor);
                    color.Kind = ColorKind.Index;
                    // 0 and -4105 both store an automatic colour with value 0. Any other value is
                    // stored plus 7, so setting 3 stores 10 and reads back as 3.
                    if (value == -4105 || value == 0)
                    {
                        color.Kind = ColorKind.Auto;
                        color.Value = 0;
                    }
                    else
                    {
                        color.Value = value + 7;
                    }
                    color.Flags = ColorParts.All;
                    current.Color = color;
                }
            }
        }

        public bool Italic
        {
            get
            {
                return GetMergedStyle().Italic;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Italic = value;
                    current.Flags |= FontParts.Italic;
                }
            }
        }

        public string Name
        {
            get
            {
                return GetMergedStyle().Name;
            }
            set
            {
                // A null, empty or whitespace name is ignored.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    foreach (FontStyle2 current in styles)
                    {
                        current.Name = value;
                        current.Flags |= FontParts.Name;
                        current.Flags |= FontParts.Scheme;
                    }
                    // After the explicit name is set, the theme font is cleared through the
                    // ThemeFont setter. That setter marks Scheme as None and leaves the new name
                    // in place.
                    ThemeFont = ThemeFont.None;
                }
            }
        }

        public bool Outline
        {
            get
            {
                return GetMergedStyle().Outline;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Outline = value;
                    current.Flags |= FontParts.Outline;
                }
            }
        }

        public bool Shadow
        {
            get
            {
                return GetMergedStyle().Shadow;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Shadow = value;
                    current.Flags |= FontParts.Shadow;
                }
            }
        }

        public double Size
        {
            get
            {
                return GetMergedStyle().Size;
            }
            set
            {
                // There is no range check, so any double is stored as the size.
                foreach (FontStyle2 current in styles)
                {
                    current.Size = value;
                    current.Flags |= FontParts.Size;
                }
            }
        }

        public bool Strikethrough
        {
            get
            {
                return GetMergedStyle().Strike;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Strike = value;
                    current.Flags |= FontParts.Strike;
                }
            }
        }

        public bool Subscript
        {
            get
            {
                return GetMergedStyle().VertAlign == ScriptPosition.Subscript;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    // Setting false writes Baseline to every style. This clears a superscript too,
                    // not only a subscript.
                    if (!value)
                    {
                        current.VertAlign = ScriptPosition.Baseline;
                    }
                    else
                    {
                        current.VertAlign = ScriptPosition.Subscript;
                    }
                    current.Flags |= FontParts.VertAlign;
                }
            }
        }

        public bool Superscript
        {
            get
            {
                return GetMergedStyle().VertAlign == ScriptPosition.Superscript;
            }
            set
            {
                // When the merged style is subscript, the setter returns without any change, for
                // both true and false. Subscript has to be cleared before Superscript can be set.
                if (!Superscript && Subscript)
                {
                    return;
                }
                foreach (FontStyle2 current in styles)
                {
                    if (!value)
                    {
                        current.VertAlign = ScriptPosition.Baseline;
                    }
                    else
                    {
                        current.VertAlign = ScriptPosition.Superscript;
                    }
                    current.Flags |= FontParts.VertAlign;
                }
            }
        }

        public ThemeColor ThemeColor
        {
            get
            {
                // A colour that is not a theme colour reads as ThemeColor.None.
                if (GetMergedStyle().Color.Kind != ColorKind.Theme)
                {
                    return ThemeColor.None;
                }
                return (ThemeColor)GetMergedStyle().Color.Value;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    // The whole colour is replaced and Tint is not set, so any earlier tint is
                    // dropped.
                    current.Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Value = (int)value,
                        Flags = ColorParts.All
                    };
                }
            }
        }

        public double TintAndShade
        {
            get
            {
                if (GetMergedStyle().Color.Kind != ColorKind.Theme)
                {
                    return 0.0;
                }
                return GetMergedStyle().Color.Tint;
            }
            set
            {
                // Accepts -1.0 to 1.0 inclusive; values outside this throw
                // ArgumentOutOfRangeException.
                if (value < -1.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                foreach (FontStyle2 current in styles)
                {
                    // The theme colour is read from the merged style before the loop. A style
                    // whose colour is not a theme colour ends up with ThemeColor.None cast as its
                    // value, alongside the new tint.
                    current.Color = new ExcelColor
                    {
                        Kind = ColorKind.Theme,
                        Tint = value,
                        Flags = ColorParts.All,
                        Value = (int)ThemeColor
                    };
                }
            }
        }

        public UnderlineType Underline
        {
            get
            {
                return GetMergedStyle().Underline;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Underline = value;
                    current.Flags |= FontParts.Underline;
                }
            }
        }

        public ThemeFont ThemeFont
        {
            get
            {
                return GetMergedStyle().Scheme;
            }
            set
            {
                foreach (FontStyle2 current in styles)
                {
                    current.Scheme = value;
                    // A non-None theme font replaces Name with the font the workbook's theme
                    // scheme gives for it. None changes only Scheme and keeps the current name.
                    if (value != ThemeFont.None)
                    {
                        current.Name = themeProvider.ThemeSettings.FontScheme[value, workbook];
                        current.Flags |= FontParts.Name;
                    }
                    current.Flags |= FontParts.Scheme;
                }
            }
        }

        /// <summary>
        /// Merges all styles into a copy of styles[0], not into styles[0] itself, through Subsumes in list
        /// order. A null first entry is replaced by a new style. A null entry after that is
        /// skipped.
        /// </summary>
        private FontStyle2 GetMergedStyle()
        {
            FontStyle2 style = styles[0] != null ? (FontStyle2)styles[0].Clone() : null;
            if (style == null)
            {
                style = new FontStyle2();
            }
            if (styles.Count > 1)
            {
                for (int i = 1; i < styles.Count; i++)
                {
                    if (styles[i] != null)
                    {
                        style.Subsumes(styles[i]); // 嵌套格式平铺覆盖融合
                    }
                }
            }
            return style;
        }
    }

    // 多区块贯通包裹器
    internal class CompositeTextRun : ITextRun
    {
        private readonly RichTextRuns owner; // 富文本处理引擎引用
        private readonly Workbook workbook; // 全局环境指针
        /// <summary>
        /// The selected pieces from a slice. They are the same objects as in the owner's run list
        /// at the time of the slice.
        /// </summary>
        private readonly List<RichTextRun> runs;

        public CompositeTextRun(RichTextRuns owner, Workbook workbook, List<RichTextRun> runs)
        {
            this.owner = owner;
            this.workbook = workbook;
            this.runs = runs;
        }

        public IFont Font
        {
            get
            {
                // Collects each run's own font object without copying it, so RunFont setters
                // restyle every run, while getters read the merged result with the first run's
                // font as the base.
                List<FontStyle2> list = new List<FontStyle2>();
                foreach (RichTextRun current in runs)
                {
                    list.Add(current.Font);
                }
                return new RunFont(workbook, list);
            }
        }

        public string Text
        {
            get
            {
                // The text is the pieces joined in order, with no separator.
                string text = "";
                foreach (RichTextRun current in runs)
                {
                    text += current.Text; // 累加各段落纯文本
                }
                return text;
            }
            set
            {
                // A composite supports only Font and reading Text. Every edit of its text or
                // structure throws InvalidOperationException.
                throw new InvalidOperationException(Resources.ResourceStrings.ExceptionDataCanNotOperateOnMultipleRuns2);
            }
        }

        public ITextRun Split(int start, int length)
        {
            throw new InvalidOperationException(Resources.ResourceStrings.ExceptionDataCanNotOperateOnMultipleRuns2);
        }

        public void Delete()
        {
            throw new InvalidOperationException(Resources.ResourceStrings.ExceptionDataCanNotOperateOnMultipleRuns2);
        }

        public ITextRun InsertAfter(string text)
        {
            throw new InvalidOperationException(Resources.ResourceStrings.ExceptionDataCanNotOperateOnMultipleRuns2);
        }

        public ITextRun InsertBefore(string text)
        {
            throw new InvalidOperationException(Resources.ResourceStrings.ExceptionDataCanNotOperateOnMultipleRuns2);
        }
    }

    // 切片器全局缓存索引池
    internal class SlicerCacheCollection : ISlicerCaches, IEnumerable
    {
        private readonly ShapeHostBase host;
        private readonly IWorkbook workbook; // 主 Excel 工作簿会话

        public SlicerCacheCollection(IWorkbook workbook, ShapeHostBase host)
        {
            this.workbook = workbook;
            this.host = host;
        }

        public int Count
        {
            get
            {
                // Counts every shape in the host collection, without filtering by type.
                return host.Shapes.Count;
            }
        }

        public ISlicerCache this[int index]
        {
            get
            {
                // The as cast gives null for a shape that is not a SlicerCache3, and a wrapper is
                // still built around it.
                return new SlicerCache2(workbook, ((IList<ShapeItem>)host.Shapes)[index] as SlicerCache3);
            }
        }

        public ISlicerCache this[string name]
        {
            get
            {
                return new SlicerCache2(workbook, host.Shapes[name] as SlicerCache3);
            }
        }

        public ISlicerCache Add(object source, string sourceField, string name = null)
        {
            // A table is checked before a pivot table. The hard casts throw InvalidCastException
            // when the object is of another type that implements the interface.
            if (source is ITable)
            {
                var table = (ExcelTable)(ITable)source;
                return new SlicerCache2(workbook, ((SlicerCacheCollection2)(object)host.Shapes).Add(table.CoreTable, sourceField, name) as SlicerCache3);
            }
            if (source is IPivotTable)
            {
                var pivotTable = (PivotTable3)(IPivotTable)source;
                return new SlicerCache2(workbook, ((SlicerCacheCollection2)(object)host.Shapes).Add(pivotTable.Data, sourceField, name) as SlicerCache3);
            }
            throw new ArgumentException(Resources.ResourceStrings.ExceptionSlicerInvalidSource2);
        }

        public IEnumerator GetEnumerator()
        {
            // Count is read again on each step, through the same index path as the int indexer.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }

    // 切片器状态动态单元
    internal class SlicerCache2 : ISlicerCache
    {
        private readonly IWorkbook workbook; // 全局工作簿指针
        private readonly SlicerCache3 cache; // 切片模型对象参考
        private SlicerPivotTableCollection pivotTables; // 透视面板容器
        private SlicerItemCollection items; // 过滤单元容器
        private SlicerCollection slicers;

        public SlicerCache2(IWorkbook workbook, SlicerCache3 cache)
        {
            this.workbook = workbook;
            this.cache = cache;
        }

        public bool FilterCleared
        {
            get
            {
                // True only when every item is selected. An empty item list also gives true.
                bool result = true;
                foreach (SlicerItem2 item in cache.Items)
                {
                    if (!item.Selected)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
        }

        public bool List
        {
            get
            {
                // True when the cache has table state. SortItems uses the same check to choose
                // between tableState and sortState.
                return cache.tableState != null;
            }
        }

        public ITable Table
        {
            get
            {
                return ((Workbook)workbook).FindTableById(cache.LinkedTable.UniqueId);
            }
        }

        public string Name
        {
            get
            {
                return cache.Name;
            }
            set
            {
                // Scans every shape in the workbook's drawing container, including this cache, so
                // setting the current name again throws too. The foreach casts each shape to
                // SlicerCache3.
                foreach (SlicerCache3 other in ((SheetShapeContainer)(object)cache.workbook.DrawingObjects).Shapes)
                {
                    if (other.Name == value)
                    {
                        throw new InvalidOperationException(Resources.ResourceStrings.ExceptionSlicerDuplicateNameCache2 + other.Name); // 提示名称冲突
                    }
                }
                cache.Name = value;
            }
        }

        public ISlicerPivotTables PivotTables
        {
            get
            {
                // A new collection is built on each access, so it reflects the cache's sources as
                // they are at that moment.
                pivotTables = new SlicerPivotTableCollection(cache, workbook);
                return pivotTables;
            }
        }

        public ISlicerItems SlicerItems
        {
            get
            {
                // The items and slicers wrappers are created once and cached, but the pending sheet
                // updates are flushed on every access.
                if (items == null)
                {
                    items = new SlicerItemCollection(cache);
                }
                ((Workbook)workbook).WorkbookModel.RefreshFonts();
                return items;
            }
        }

        public ISlicers Slicers
        {
            get
            {
                if (slicers == null)
                {
                    slicers = new SlicerCollection(workbook, cache);
                }
                ((Workbook)workbook).WorkbookModel.RefreshFonts();
                return slicers;
            }
        }

        public SlicerSortOrder SortItems
        {
            get
            {
                // The sort order comes from table state when it is present, and otherwise from
                // sort state.
                if (cache.tableState != null)
                {
                    return cache.tableState.SortOrder;
                }
                return cache.sortState.SortOrder;
            }
            // A change of order first calls Items.ReverseItems(). For a pivot source the stored sortState.ItemStates
            // list is also reversed, so flipping the order flips that list. Setting the same order
            // does nothing.
            set
            {
                if (cache.tableState != null)
                {
                    if (cache.tableState.SortOrder != value)
                    {
                        cache.Items.ReverseItems();
                        cache.tableState.SortOrder = value;
                        return;
                    }
                }
                else if (cache.sortState.SortOrder != value)
                {
                    cache.Items.ReverseItems();
                    cache.sortState.ItemStates.Reverse();
                    cache.sortState.SortOrder = value;
                }
            }
        }

        public string SourceName
        {
            get
            {
                return cache.SourceName;
            }
        }

        public void ClearAllFilters()
        {
            cache.DeselectAll();
        }

        public void Delete()
        {
            if (Slicers.Count > 0)
            {
                // Walks from last to first, so indices that have not been visited yet are
                // unaffected if each Delete removes its slicer. Each Slicers access also calls
                // RefreshFonts.
                for (int i = Slicers.Count - 1; i >= 0; i--)
                {
                    Slicers[i].Delete(); // 级联清除已注册的渲染切片层
                }
            }
            ((Workbook)workbook).WorkbookModel.DrawingObjects.Shapes.Remove(cache);
        }
    }

    internal class SlicerPivotTableCollection : ISlicerPivotTables, IEnumerable
    {
        private readonly List<IPivotTable> pivotTables;
        private readonly SlicerCache3 cache; // 所属切片器端点

        public SlicerPivotTableCollection(SlicerCache3 cache, IWorkbook workbook)
        {
            pivotTables = new List<IPivotTable>();
            this.cache = cache;
            // Each source is resolved to a pivot table once, at construction. Later changes to
            // cache.Sources are not seen by this instance.
            foreach (SlicerSourceRef source in cache.Sources)
            {
                var item = ((Workbook)workbook).FindPivotTable(source.SheetIndex, source.TableName);
                pivotTables.Add(item);
            }
        }

        public IPivotTable this[int index]
        {
            get
            {
                return pivotTables[index];
            }
        }

        public int Count
        {
            get
            {
                return pivotTables.Count;
            }
        }

        public void AddPivotTable(IPivotTable pivotTable)
        {
            // Only the cache's sources change here, not this collection's list. A fresh
            // PivotTables access shows the new table.
            cache.AddSource(((PivotTable3)(object)pivotTable).Data);
        }

        public IEnumerator GetEnumerator()
        {
            return (IEnumerator)pivotTables.GetEnumerator();
        }

        public void RemovePivotTable(IPivotTable pivotTable)
        {
            pivotTables.Remove(pivotTable);
            var reference = new SlicerSourceRef();
            // A reference is rebuilt from the sheet's Scale value and the table name. Removal from
            // Sources depends on SlicerSourceRef equality against the stored entries.
            reference.SheetIndex = ((PivotTable3)(object)pivotTable).Data.Sheet.Scale;
            reference.TableName = pivotTable.Name;
            cache.Sources.Remove(reference); // 解除贯通绑定
        }
    }

    // 筛选项分片集
    internal class SlicerItemCollection : ISlicerItems, IEnumerable
    {
        private readonly SlicerCache3 cache; // 基础切片模型端

        public SlicerItemCollection(SlicerCache3 cache)
        {
            this.cache = cache;
        }

        public int Count
        {
            get
            {
                return cache.Items.Count;
            }
        }

        public ISlicerItem this[int index]
        {
            get
            {
                // An index outside the items throws IndexOutOfRangeException rather than returning
                // null.
                if (index < 0 || index >= cache.Items.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return new SlicerItem(cache, cache.Items[index]);
            }
        }

        public ISlicerItem this[string name]
        {
            get
            {
                SlicerItem2 item = cache.Items[name];
                if (item == null)
                {
                    // A name that is not found throws IndexOutOfRangeException as well.
                    throw new IndexOutOfRangeException();
                }
                return new SlicerItem(cache, item);
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (SlicerItem2 item in cache.Items)
            {
                // A new wrapper is built for each item; the wrappers share the underlying items.
                yield return new SlicerItem(cache, item);
            }
        }
    }

    // 切片按钮独立对象
    internal class SlicerItem : ISlicerItem
    {
        private readonly SlicerCache3 cache; // 所属全局切片器
        private readonly SlicerItem2 item; // 值条项目载体

        public SlicerItem(SlicerCache3 cache, SlicerItem2 item)
        {
            this.cache = cache;
            this.item = item;
        }

        public bool Selected
        {
            get
            {
                return item.Selected; // 返回逻辑筛选框选中状态
            }
            set
            {
                // Selection is changed through the cache by the item's label. A null label is
                // passed on as null.
                if (item.Label != null)
                {
                    cache.SetItemSelected(item.Label, value);
                    return;
                }
                cache.SetItemSelected(null, value);
            }
        }

        public string Value
        {
            get
            {
                if (item.Label != null)
                {
                    return item.Label;
                }
                return null;
            }
        }
    }
}
