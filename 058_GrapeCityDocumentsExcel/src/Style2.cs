/*
 * Links style wrappers to the places where their formats are stored. Three IPivotCellSource
 * implementations each read a CellFormat3, merge a partial format back, write border edges and
 * resolve colors: one works on a named workbook style record, one on a standalone CellFormat3, and
 * one on a cell range. Style2 is built on the named-style target. Each of its format setters fills
 * in a fresh CellFormat3 with only the changed part flagged and passes it to ApplyFormat, which
 * merges it into the style record and republishes the style to the render context. Getters read
 * the record's format and return fixed defaults where the alignment or number format is absent.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Wraps one named style record, looked up at construction either by name or by index. The
    /// record reference is kept, so every later edit goes to that same record object.
    /// </summary>
    internal class WorkbookStyleTarget : IPivotCellSource
    {
        private readonly FormatRecord record;

        private readonly Workbook workbook;

        public FormatRecord StyleRecord => record;

        public Workbook OwnerWorkbook => workbook;

        public WorkbookContext3 Worksheet => workbook;

        public WorkbookStyleTarget(Workbook owner, string name)
        {
            workbook = owner;
            record = workbook.WorkbookModel.RenderContext.GetStyleByName(name);
        }

        public WorkbookStyleTarget(Workbook owner, int index)
        {
            workbook = owner;
            record = workbook.WorkbookModel.RenderContext.GetStyleByIndex(index);
        }

        /// <summary>
        /// ResetDefaults runs on the incoming partial format first; then a pattern fill may be
        /// adjusted before the merge.
        /// </summary>
        public void ApplyFormat(CellFormat3 format, bool autofit = true)
        {
            format.ResetDefaults();
            if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
            {
                PatternFillStyle fill = format.Fill as PatternFillStyle;
                // A pattern fill qualifies when its pattern type was not set explicitly, its
                // pattern is None and its background has a color kind. Such a fill becomes Solid,
                // and the pattern type is flagged as set. Example: a change that sets only a
                // background color, with pattern None and no pattern flag, is merged as a solid
                // fill.
                if (fill != null && (fill.Flags & FillParts.PatterType) != FillParts.PatterType && fill.PatternType == FillPattern.None && fill.Background.Kind != ColorKind.None)
                {
                    fill.PatternType = FillPattern.Solid;
                    fill.Flags |= FillParts.PatterType;
                }
            }
            record.Format.Merge(format, autofit);
            RefreshStyles();
        }

        /// <summary>
        /// Reads CellValues on each worksheet and discards the result, then re-registers the record
        /// under its name in the render context. Style2 calls this directly after changing the
        /// record's Apply flags, because those changes do not pass through ApplyFormat.
        /// </summary>
        public void RefreshStyles()
        {
            foreach (IWorksheet2 worksheet in workbook.WorkbookModel.Worksheets)
            {
                _ = worksheet.CellValues;
            }
            workbook.WorkbookModel.RenderContext.SetNamedStyle(record.Name, record);
        }

        public CellFormat3 GetFormat()
        {
            return record.Format;
        }

        public void SaveFormatTo(BorderEdges edges)
        {
            workbook.WorkbookModel.RenderContext.SetRangeFormat(edges, record.Format);
        }

        /// <summary>
        /// RGB colors convert directly. Any other kind is resolved by the workbook, and
        /// default(Color2) is returned when there is no workbook.
        /// </summary>
        public Color2 GetColor(ExcelColor color)
        {
            if (color.Kind == ColorKind.RGB)
            {
                return Color2.FromArgb(color.Value);
            }
            if (workbook != null)
            {
                return workbook.GetFontInfo(color);
            }
            return default(Color2);
        }
    }

    /// <summary>
    /// Wraps a standalone CellFormat3. Changes merge into that object only, and no named style is
    /// republished.
    /// </summary>
    internal class FormatRecordTarget : IPivotCellSource
    {
        private readonly WorkbookDocument document;

        private readonly CellFormat3 format;

        public FormatRecordTarget(CellFormat3 format, WorkbookDocument document)
        {
            this.document = document;
            this.format = format;
        }

        public WorkbookContext3 Worksheet => document;

        public void ApplyFormat(CellFormat3 format, bool autofit = true)
        {
            format.ResetDefaults();
            // The autofit argument is not used; the merge always passes true.
            this.format.Merge(format, true);
        }

        public CellFormat3 GetFormat()
        {
            return format;
        }

        public void SaveFormatTo(BorderEdges edges)
        {
            document.RenderContext.SetRangeFormat(edges, format);
        }

        /// <summary>
        /// Every color kind, RGB included, is resolved through the render context.
        /// </summary>
        public Color2 GetColor(ExcelColor color)
        {
            return document.RenderContext.GetCellFormat(color);
        }
    }

    /// <summary>
    /// Reads and writes the style of a cell range. The internal setter lets the range be swapped
    /// after construction.
    /// </summary>
    internal class RangeStyleTarget : IPivotCellSource
    {
        private CellRange range;

        internal CellRange Range
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
            }
        }

        public WorkbookContext3 Worksheet => Range.OwnerSheet.Book;

        internal RangeStyleTarget(CellRange cellRange)
        {
            Range = cellRange;
        }

        public void ApplyFormat(CellFormat3 format, bool autofit = true)
        {
            format.ResetDefaults();
            // With a null range, ApplyFormat does nothing.
            Range?.ApplyStyle(format, autofit);
        }

        public CellFormat3 GetFormat()
        {
            return Range.GetStyle();
        }

        public void SaveFormatTo(BorderEdges edges)
        {
            Range.ApplyBorders(edges);
        }

        public Color2 GetColor(ExcelColor color)
        {
            // A color with no parts flagged counts as no color and returns Color2.Empty before its
            // kind is checked.
            if (color.Flags == ColorParts.None)
            {
                return Color2.Empty;
            }
            if (color.Kind == ColorKind.RGB)
            {
                return Color2.FromArgb(color.Value);
            }
            if (Range != null)
            {
                return Range.OwnerSheet.Book.GetFontInfo(color);
            }
            return Color2.Empty;
        }
    }

    /// <summary>
    /// 配置したスタイル情報を保持するクラスです。
    /// </summary>
    internal class Style2 : IStyle
    {
        /// <summary>
        /// The Borders, Font and Interior wrappers are created on first access and then reused, and
        /// all of them write through the same target.
        /// </summary>
        private Borders borders;

        private FontFormat font;

        private InteriorFormat interior;

        private readonly WorkbookStyleTarget target;

        /// <summary>
        /// The live format object of the record; StyleCollection.Add clones it before basing a new
        /// style on it.
        /// </summary>
        internal CellFormat3 Format => target.GetFormat();

        /// <summary>
        /// 水平方向の配置に応じてインデントを追加するかどうかを取得または設定します。
        /// </summary>
        public bool AddIndent
        {
            // Reports true when there is no alignment and for Left or Right. Any other alignment
            // gives true only for Distributed. Example: Center reads as false.
            get
            {
                CellFormat3 format = target.GetFormat();
                if (format.Alignment == null)
                {
                    return true;
                }
                if (format.Alignment.HorizontalAlign != HorizontalAlignment.Left && format.Alignment.HorizontalAlign != HorizontalAlignment.Right)
                {
                    return format.Alignment.HorizontalAlign == HorizontalAlignment.Distributed;
                }
                return true;
            }
            set
            {
                // Setting false does nothing. Setting true forces Left alignment on the record's
                // own format object and passes that object to ApplyFormat, instead of building a
                // new partial format.
                if (value)
                {
                    CellFormat3 format = target.GetFormat();
                    if (format.Alignment == null)
                    {
                        format.Alignment = new CellAlignment2();
                    }
                    format.Alignment.HorizontalAlign = HorizontalAlignment.Left;
                    format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                    target.ApplyFormat(format);
                }
            }
        }

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IStyle" /> の罫線情報を取得します。
        /// </summary>
        public IBorders Borders
        {
            get
            {
                target.GetFormat();
                if (borders == null)
                {
                    borders = new Borders(target, null);
                }
                return borders;
            }
        }

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IStyle" /> が組み込みかどうかを取得します。
        /// </summary>
        public bool BuiltIn => target.StyleRecord.NumberFormatId >= 0;

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IStyle" /> のフォント情報を取得します
        /// </summary>
        public IFont Font
        {
            get
            {
                if (font == null)
                {
                    font = new FontFormat(target, target.OwnerWorkbook);
                }
                return font;
            }
        }

        /// <summary>
        /// 式を表示しないかどうかを取得または設定します。
        /// </summary>
        public bool FormulaHidden
        {
            get
            {
                return target.GetFormat().Protection.IsHidden;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Protection.IsHidden = value;
                format.Protection.Modified = ProtectionState.Hidden;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// 水平方向の配置の種類を取得または設定します。
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                CellFormat3 format = target.GetFormat();
                // A missing alignment reads as General.
                if (format.Alignment == null)
                {
                    return HorizontalAlignment.General;
                }
                return format.Alignment.HorizontalAlign;
            }
            set
            {
                // Like the other format setters below, starts from an empty CellFormat3 and flags
                // only the one alignment setting, so ApplyFormat merges just that value.
                CellFormat3 format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.HorizontalAlign = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.HAlignment;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// スタイルの配置属性を含めるかどうかを取得または設定します。
        /// </summary>
        public bool IncludeAlignment
        {
            get
            {
                return target.StyleRecord.ApplyNumberFormat;
            }
            set
            {
                // Each Include property reads or writes one Apply flag on the style record
                // directly. The write is followed by RefreshStyles, because these flags are not
                // part of the format that ApplyFormat merges.
                target.StyleRecord.ApplyNumberFormat = value;
                target.RefreshStyles();
            }
        }

        /// <summary>
        /// スタイルの罫線属性を含めるかどうかを取得または設定します。
        /// </summary>
        public bool IncludeBorder
        {
            get
            {
                return target.StyleRecord.ApplyFont;
            }
            set
            {
                target.StyleRecord.ApplyFont = value;
                target.RefreshStyles();
            }
        }

        /// <summary>
        /// スタイルのフォント属性を含めるかどうかを取得または設定します。
        /// </summary>
        public bool IncludeFont
        {
            get
            {
                return target.StyleRecord.ApplyFill;
            }
            set
            {
                target.StyleRecord.ApplyFill = value;
                target.RefreshStyles();
            }
        }

        /// <summary>
        /// スタイルの数値設定を含めるかどうかを取得または設定します。
        /// </summary>
        public bool IncludeNumber
        {
            get
            {
                return target.StyleRecord.ApplyBorder;
            }
            set
            {
                target.StyleRecord.ApplyBorder = value;
                target.RefreshStyles();
            }
        }

        /// <summary>
        /// スタイルのパターン属性を含めるかどうかを取得または設定します。
        /// </summary>
        public bool IncludePatterns
        {
            get
            {
                return target.StyleRecord.ApplyAlignment;
            }
            set
            {
                target.StyleRecord.ApplyAlignment = value;
                target.RefreshStyles();
            }
        }

        /// <summary>
        /// スタイルの保護属性を含めるかどうかを取得または設定します。
        /// </summary>
        public bool IncludeProtection
        {
            get
            {
                return target.StyleRecord.ApplyProtection;
            }
            set
            {
                target.StyleRecord.ApplyProtection = value;
                target.RefreshStyles();
            }
        }

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IRange" /> のインデントのレベルを取得または設定します。
        /// </summary>
        public int IndentLevel
        {
            get
            {
                // Reads the style record's format, the same object that GetFormat returns; a
                // missing alignment reads as level 0.
                if (target.StyleRecord.Format.Alignment == null)
                {
                    return 0;
                }
                return target.StyleRecord.Format.Alignment.IndentLevel;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.IndentLevel = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.Indent;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IRange" /> の背景領域を表す <see cref="T:GrapeCity.Documents.Excel.IInterior" /> オブジェクトを取得します。
        /// </summary>
        public IInterior Interior
        {
            get
            {
                if (interior == null)
                {
                    interior = new InteriorFormat(target, Color2.Automatic);
                }
                return interior;
            }
        }

        /// <summary>
        /// 対象の <see cref="T:GrapeCity.Documents.Excel.IRange" /> のロックの有無を取得または設定します。
        /// </summary>
        public bool Locked
        {
            get
            {
                return target.GetFormat().Protection.IsLocked;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Protection.IsLocked = value;
                format.Protection.Modified = ProtectionState.Locked;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IStyle" /> の名前を取得します。
        /// </summary>
        public string Name => target.StyleRecord.Name;

        /// <summary>
        /// <see cref="T:GrapeCity.Documents.Excel.IStyle" /> の表示形式を取得または設定します。
        /// </summary>
        public string NumberFormat
        {
            get
            {
                // A null format code reads as "General".
                CellFormat3 format = target.GetFormat();
                if (format.FormatCode != null)
                {
                    return format.FormatCode;
                }
                return "General";
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.FormatCode = value;
                format.AppliedFlags = StyleParts.FormatCode;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// テキストの角度を度単位 (0 〜 90 度、-1 〜 -90 度、あるいは
        /// Excel における特殊な数値) で取得または設定します。
        /// </summary>
        public int Orientation
        {
            get
            {
                CellFormat3 format = target.GetFormat();
                // A missing alignment reads as 0; otherwise the stored rotation is cast to int.
                if (format.Alignment == null)
                {
                    return 0;
                }
                return (int)format.Alignment.TextRotation;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.TextRotation = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.TextRotation;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// 縮小して全体を表示するかどうかを取得または設定します。
        /// </summary>
        public bool ShrinkToFit
        {
            get
            {
                CellFormat3 format = target.GetFormat();
                if (format.Alignment == null)
                {
                    return false;
                }
                return format.Alignment.ShrinkToFit;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.ShrinkToFit = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.ShrinkToFit;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// 垂直方向の配置の種類を取得または設定します。
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                CellFormat3 format = target.GetFormat();
                if (format.Alignment == null)
                {
                    // A missing alignment reads as Bottom.
                    return VerticalAlignment.Bottom;
                }
                return format.Alignment.VerticalAlign;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.VerticalAlign = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.VAlignment;
                target.ApplyFormat(format);
            }
        }

        /// <summary>
        /// 文字列を折り返して表示するかどうかを取得または設定します。
        /// </summary>
        public bool WrapText
        {
            get
            {
                CellFormat3 format = target.GetFormat();
                if (format.Alignment == null)
                {
                    return false;
                }
                return format.Alignment.WrapText;
            }
            set
            {
                CellFormat3 format = new CellFormat3();
                format.Alignment = new CellAlignment2();
                format.Alignment.WrapText = value;
                format.Alignment.AppliedFlags = CellAlignmentParts.WrapText;
                target.ApplyFormat(format);
            }
        }

        internal Style2(WorkbookStyleTarget styleTarget)
        {
            target = styleTarget;
        }

        /// <summary>
        /// <see cref="M:GrapeCity.Documents.Excel.IStyle.Delete" /> は、この <see cref="T:GrapeCity.Documents.Excel.IStyle" /> オブジェクトを削除します。
        /// </summary>
        public bool Delete()
        {
            // A record whose NumberFormatId is 0 cannot be removed. A false result from the render
            // context's RemoveStyle also throws, so the method returns true or throws.
            if (target.StyleRecord.NumberFormatId == 0)
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionStyleCannotRemove2);
            }
            bool flag = target.OwnerWorkbook.WorkbookModel.RenderContext.RemoveStyle(target.StyleRecord.Name);
            if (!flag)
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionStyleCannotRemove2);
            }
            return flag;
        }

        public void FromJson(string jsonText)
        {
            NamedStyle style = SheetSerializer2.ParseStyle(jsonText);
            // Takes workbook defined style 0, flags all its features and merges it into the parsed
            // style with autofit off. The parsed style is then flagged complete, so ApplyFormat
            // receives every part as applied.
            CellFormat3 format = target.OwnerWorkbook.GetDefinedStyle(0);
            format.SetAllFeatures();
            style.styleResult.Merge(format, false);
            style.styleResult.SetAllFeatures();
            target.ApplyFormat(style.styleResult);
            // The optional parsed parts go into the document's StyleValues and ColumnValues
            // stores, and the returned ids are kept in the record's BorderId and FillId. ToJson
            // reads them back with the same pairing.
            if (style.numberFormat != null)
            {
                target.StyleRecord.BorderId = ((WorkbookDocument)target.OwnerWorkbook.WorkbookModel).StyleValues.Add(style.numberFormat);
            }
            if (style.overrides != null)
            {
                target.StyleRecord.FillId = ((WorkbookDocument)target.OwnerWorkbook.WorkbookModel).ColumnValues.Add(style.overrides);
            }
        }

        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            ColumnSpec columnSpec = null;
            StyleOverride styleOverride = null;
            // A value of -1 in BorderId or FillId means no extra part was stored, and the writer
            // then receives null for that part.
            if (target.StyleRecord.BorderId != -1)
            {
                columnSpec = ((WorkbookDocument)target.OwnerWorkbook.WorkbookModel).StyleValues.GetItem(target.StyleRecord.BorderId);
            }
            if (target.StyleRecord.FillId != -1)
            {
                styleOverride = ((WorkbookDocument)target.OwnerWorkbook.WorkbookModel).ColumnValues.GetItem(target.StyleRecord.FillId);
            }
            StyleWriter.WriteStyleRecord(target.OwnerWorkbook.WorkbookModel as WorkbookDocument, target.StyleRecord, writer, columnSpec, styleOverride);
            return writer.ToString();
        }
    }
}
