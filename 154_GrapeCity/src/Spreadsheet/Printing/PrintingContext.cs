/*
 * Provides the shared base for a printing or rendering backend. Derived classes supply the
 * drawing, text measuring, clipping, scaling and image primitives. This base keeps a stack of clip
 * states, a drawing context built lazily from the current page's zoom, and the cells whose text
 * spills into neighbouring columns. Merged-cell lookups fall back to those overflow spans, so an
 * overflowing run is treated like a merge. Row and column navigation defers to the worksheet's
 * layout manager. Workbook colors are turned into System.Drawing colors, with theme and indexed
 * colors first resolved through the workbook's color manager.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 描画コンテキストの機能を表すクラスです。
    /// </summary>
    public abstract class PrintingContext : IDisposable, IMergeCellSupport, IWorksheetNavigator
    {
        /// <summary>
        /// Stack of opaque states returned by PushClipCore. Each PushClip appends one and each Pop
        /// removes the last, so pushes and pops must pair in last-in, first-out order.
        /// </summary>
        private DynamicArray<object> _clipContext;

        /// <summary>
        /// Set through the Workbook property, which casts to the concrete Workbook type;
        /// ConvertToGdiPlus reads it for theme and indexed colors.
        /// </summary>
        internal Workbook _workbook;

        internal bool RightToLeft; //If a workbook is in RightToLeft mode, set this flag to true.

        /// <summary>
        /// Cells whose text runs across a range of columns in one row; GetOverflowCell scans this
        /// list in insertion order.
        /// </summary>
        internal List<OverflowCell> OverflowCells;
        /// <summary>
        /// Overflow cells tied to the next and previous pages, keyed by an int; both start empty in
        /// the constructor.
        /// </summary>
        internal Dictionary<int, OverflowCell> NextPageOverflowCells;
        internal Dictionary<int, OverflowCell> PreviousPageOverflowCells;

        /// <summary>
        /// Border layout helper, held here so that derived classes and callers can share it.
        /// </summary>
        internal BorderLayoutEngine BorderLayoutEngine;

        /// <summary>
        /// Only code in this assembly can derive from this class. All collections start empty
        /// rather than null, so adds and lookups work before any page is drawn.
        /// </summary>
        internal PrintingContext()
        {
            _clipContext = new DynamicArray<object>(0);
            OverflowCells = new List<OverflowCell>();
            NextPageOverflowCells = new Dictionary<int, OverflowCell>();
            PreviousPageOverflowCells = new Dictionary<int, OverflowCell>();
        }

        /// <summary>
        /// Abstract hooks that set up and tear down a measuring page from a paragraph; derived
        /// classes decide what that page holds.
        /// </summary>
        internal abstract void CreateTheMeasurePage(DocumentParagraph paragraph);
        internal abstract void ClearTheMeasurePage();

        internal abstract bool AllowCellOverflow { get; }

        internal abstract Document NewDocument();

        /// <summary>
        /// Cached drawing context; stays null until DrawingContext is first read, and
        /// ClearDrawingContext sets it back to null.
        /// </summary>
        IDrawingContext _drawingContext;

        /// <summary>
        /// ワークブックを表すオブジェクトを取得、または設定します。
        /// </summary>
        public IWorkbook Workbook
        {
            get
            {
                return _workbook;
            }

            set
            {
                // Assigns only when the reference changes; an IWorkbook that is not a Workbook
                // makes the cast throw InvalidCastException.
                if (_workbook != value)
                {
                    _workbook = (Workbook)value;
                }
            }
        }

        /// <summary>
        /// 描画コンテキストを取得します。
        /// </summary>
        public IDrawingContext DrawingContext
        {
            get
            {
                // Built from Page.Paragraph.ZoomScale on first use, so Page must be set
                // beforehand. After that the same context and zoom are reused until
                // ClearDrawingContext.
                if (_drawingContext == null)
                {
                    _drawingContext = CreateDrawingContext(Page.Paragraph.ZoomScale);
                }

                return _drawingContext;
            }
        }

        internal void ClearDrawingContext()
        {
            // Makes the next DrawingContext read build a new context with the then-current page's
            // zoom.
            _drawingContext = null;
        }

        DocumentPage _page;
        /// <summary>
        /// 要素が配置されているドキュメントページを取得します。
        /// </summary>
        public DocumentPage Page 
        {
            get
            {
                return _page;
            }

            // Only code inside the assembly can change the page being drawn.
            internal set
            {
                _page = value;
            }
        }

        /// <summary>
        /// 現在のクリップ領域の中で、指定した矩形と重なり合う部分の領域になるようにクリップ領域を設定し、古いクリップ領域をスタックに追加します。
        /// </summary>
        /// <param name="clipBounds">新しいクリップ領域を定義する矩形境界。</param>
        public void PushClip(Rectangle clipBounds)
        {
            // PushClipCore applies the clip and returns whatever it needs to undo it; storing that
            // object lets Pop hand it back later.
            var clipContext = PushClipCore(clipBounds);
            _clipContext.Add(clipContext);
        }

        abstract private protected object PushClipCore(Rectangle  rectangle);

        /// <summary>
        /// クリップ領域を、スタックの先頭にあったクリップ領域と置き換えます。
        /// </summary>
        public void Pop()
        {
            // _size is the count of stored clip states; calling Pop on an empty stack does
            // nothing.
            int item = _clipContext._size;
            if (item > 0)
            {
                // The object from the most recent PushClipCore goes to PopClipCore before it is
                // removed. After pushing A and then B, the first Pop passes B's object and the
                // second passes A's.
                PopClipCore(_clipContext._innerArray[item - 1]);
                _clipContext.RemoveAt(item - 1);
            }
        }

        abstract private protected void PopClipCore(object clipContext);

        internal abstract double GetPreferredRowHeight(IWorksheet worksheet, int row);
        internal abstract double GetPreferredColumnWidth(IWorksheet worksheet, int column);

        /// <summary>
        /// 指定された矩形の内部にテキストを描画します。
        /// </summary>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">テキストの描画に使用するフォント。</param>
        /// <param name="rect">テキストの描画領域の位置とサイズ。</param>
        /// <param name="padding">テキストの描画の位置とテキストの描画領域の位置の間隔。</param>
        /// <param name="horizontalAlignment">テキストの水平方向の位置をあらわす値。</param>
        /// <param name="verticalAlignment">テキストの垂直方向の位置をあらわす値。</param>
        /// <param name="wrapText">テキストの折り返しが有効であるかどうかの値。</param>
        /// <param name="rotation">テキストの回転角度。</param>
        /// <param name="shrinkToFit">テキストの縮小が有効であるかどうかの値。</param>
        public abstract void DrawText(string text, Font font, Rectangle rect, Rectangle padding, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, bool wrapText, int rotation = 0, bool shrinkToFit = false);
        
        /// <summary>
        /// This overload takes the format result by reference and returns a Rectangle, unlike the
        /// public string overload, which returns nothing.
        /// </summary>
        abstract internal Rectangle DrawText(
            ref FormatResult formatResult,
            Font font,
            Rectangle rect,
            Rectangle padding,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment,
            bool wrapText,
            int rotation = 0,
            bool shrinkToFit = false);

        abstract internal void DrawText(RichText richText, Font baseFont, Rectangle rect, Rectangle padding,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, bool wrapText);

        abstract internal void FillRectangle(Rectangle rect,Fill fill);

        /// <summary>
        /// 条件付き書式アイコンセットの指特定の定領域に描画を行います。
        /// </summary>
        /// <param name="icon">描画に使われるcfアイコン。</param>
        /// <param name="rect">描画領域の位置とサイズ。</param>
        abstract internal void DrawCfIcon(CfIcon icon, Rectangle rect);


        /// <summary>
        /// データバーの条件付き書式ルールに対応する棒グラフを描画します。
        /// </summary>
        /// <param name="dataBarCfRule">描画に使われるデータバールール。</param>
        /// <param name="dataBarLength">描画されるセルによるデータバーセルのフル長(幅)。</param>
        /// <param name="dataBarAxisPosition">データのバーの軸位置は、左または右をゼロとしたバーパーセントに基づいています。</param>
        /// <param name="rect">描画領域の位置とサイズ。</param>
        abstract internal void DrawDataBar(DatabarCfRule dataBarCfRule, double dataBarLength, double dataBarAxisPosition, Rectangle rect);
        /// <summary>
        /// Derived classes work out how large a conditional-format icon is for the given font, to
        /// go with DrawCfIcon.
        /// </summary>
        abstract internal double GetCfIconSize(Font font);

        abstract internal TextMeasurer CreateTextMeasurer(ref Font font);
        abstract internal IDrawingContext CreateDrawingContext(double zoomScale);
        abstract internal void DrawSparkline(Sparkline sparkline, Rectangle rect);
        abstract internal TextLayout CreateTextLayout(string text, Font font);
        abstract internal void DrawTextLayout(TextLayout textLayout, Point rect);
        abstract internal Size MeasureText(RichText text, Font baseFont);

        public abstract Size MeasureText(string text, Font font, Size limitSize = default, bool wrapText = false);

        /// <summary>
        /// 指定された矩形の内部にストリームから読み込んだ画像を描画します。
        /// </summary>
        /// <param name="imageStream">描画に使うストリーム。</param>
        /// <param name="clipBounds">新しいクリップ領域を定義する矩形境界。</param>
        /// <param name="bounds">描画に使う矩形境界。</param>
        /// <param name="sizingMode">画像サイズが図形のサイズと異なるときのサイズ変更方法。</param>
        /// <param name="rectAlignment">矩形が自分と親の間で整列する方法。</param>
        public abstract void DrawImage(System.IO.Stream imageStream, Rectangle bounds, SizingMode sizingMode, Rectangle? clipBounds = default, RectAlignment rectAlignment = RectAlignment.Unspecified);

        /// <summary>
        /// 指定された矩形の内部にファイルから読み込んだ画像を描画します。
        /// </summary>
        /// <param name="filePath">描画に使う画像ファイルのパス。</param>
        /// <param name="clipBounds">新しいクリップ領域を定義する矩形境界。</param>
        /// <param name="bounds">描画に使う矩形境界。</param>
        /// <param name="sizingMode">画像サイズが図形のサイズと異なるときのサイズ変更方法。</param>
        /// <param name="rectAlignment">矩形が自分と親の間で整列する方法。</param>
        public abstract void DrawImage(string filePath, Rectangle bounds, SizingMode sizingMode, Rectangle? clipBounds = default, RectAlignment rectAlignment = RectAlignment.Unspecified);

        abstract internal double GetFontSize(double fontSize, double zoomScale);
        abstract internal object ScaleTransform(float scale);
        abstract internal void RestoreTransform(object transform);

        #region color

        /// <summary>
        /// Turns a workbook color into a System.Drawing.Color. Each supported color type ends in
        /// the ARGB branch.
        /// </summary>
        internal System.Drawing.Color ConvertToGdiPlus(Color color)
        {
            switch (color._colorType)
            {
                case ColorType.ARGB:
                    // Known colors keep their KnownColor identity; any other color is built from
                    // its packed ARGB value.
                    if (!color.IsKnownColor())
                        return System.Drawing.Color.FromArgb(color.ToArgb());
                    else
                        return System.Drawing.Color.FromKnownColor((System.Drawing.KnownColor)color._knownColor);
                case ColorType.Theme:
                case ColorType.Index:
                    // Convert Indexed Color to Argb Color.
                    Workbook workbook = _workbook;
                    // Theme and indexed colors depend on the workbook, so they are resolved to
                    // ARGB here. The goto then runs that ARGB color through the same known-color
                    // check.
                    color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, color);
                    goto case ColorType.ARGB;
                // Any other color type becomes System.Drawing.Color.Empty.
                default:
                    return System.Drawing.Color.Empty;
            }
        }

        #endregion color

        private bool _isDisposed = false;
        /// <summary>
        /// The flag makes repeat calls, from Dispose or the finalizer, pass over the body.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, marking a cleanup that did not come through an explicit
        /// Dispose call.
        /// </summary>
        ~PrintingContext()
        {
            Dispose(false);
        }

        /// <summary>
        /// すべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has run, the finalizer is no longer needed, so the GC skips it.
            GC.SuppressFinalize(this);
        }

        internal void AddOverflowCell(OverflowCell overflowCell)
        {
            OverflowCells.Add(overflowCell);
        }

        /// <summary>
        /// Returns the first recorded cell whose row equals r and whose inclusive range
        /// Column1..Column2 contains c. For a cell at row 3 spanning columns 2 to 5, (3,4) matches,
        /// while (3,6) and (4,4) return null.
        /// </summary>
        internal OverflowCell GetOverflowCell(int r,int c)
        {
            List<OverflowCell> cellList = OverflowCells;
            if (cellList.Count > 0)
            {
                for(int i=0;i<cellList.Count;i++)
                {
                    OverflowCell oc = cellList[i];
                    if (oc.Row == r && oc.Column1 <= c && c <= oc.Column2)
                    {
                        return oc;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A real merge found by the layout manager wins over an overflow span. isOverflowCell is
        /// true only when an overflow cell matched; its reference then spans a single row from
        /// Column1 to Column2.
        /// </summary>
        bool IMergeCellSupport.FindMergedCell(Worksheet worksheet, Int32 rowIndex, Int32 columnIndex, out Reference reference, out bool isOverflowCell)
        {
            var layoutManager = worksheet.LayoutManager;
            isOverflowCell = false;
            if (layoutManager.FindMergedCell(rowIndex, columnIndex, out reference))
                return true;
            var overflowCell = GetOverflowCell(rowIndex, columnIndex);
            if (overflowCell != null)
            {
                reference = new Reference(overflowCell.Row, overflowCell.Column1, overflowCell.Row, overflowCell.Column2);
                isOverflowCell = true;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// 描画に使用する通常のセル描画オブジェクトを指定します。
        /// </summary>
        internal ICellRenderer DefaultCellRenderer { get; set; }

        /// <summary>
        /// Each navigation method casts to the concrete Worksheet, so other IWorksheet
        /// implementations throw. The index comes from the layout manager's matching visible-row or
        /// visible-column lookup.
        /// </summary>
        int IWorksheetNavigator.NextRow(IWorksheet worksheet, Int32 startRowIndex)
        {
            var layoutManager = ((Worksheet)worksheet).LayoutManager;
            return layoutManager.NextVisibleRow(startRowIndex);
        }

        int IWorksheetNavigator.NextColumn(IWorksheet worksheet, Int32 startColumnIndex)
        {
            var layoutManager = ((Worksheet)worksheet).LayoutManager;
            return layoutManager.NextVisibleColumn(startColumnIndex);
        }
        int IWorksheetNavigator.PreviousRow(IWorksheet worksheet, Int32 startRowIndex)
        {
            var layoutManager = ((Worksheet)worksheet).LayoutManager;
            return layoutManager.PreviousVisibleRow(startRowIndex);
        }

        int IWorksheetNavigator.PreviousColumn(IWorksheet worksheet, Int32 startColumnIndex)
        {
            var layoutManager = ((Worksheet)worksheet).LayoutManager;
            return layoutManager.PreviousVisibleColumn(startColumnIndex);
        }

        /// <summary>
        /// 文字幅の計測に関する機能を提供します。
        /// </summary>
        protected internal abstract class TextMeasurer
        {
            /// <summary>
            /// 指定した文字列の描画時の幅を計測します。
            /// </summary>
            /// <param name="text">計測する文字列。</param>
            /// <param name="index">計測する文字列の先頭の位置。</param>
            /// <param name="length">計測する文字数。</param>
            /// <returns>指定した文字列の幅を表す値。</returns>
            internal abstract int MeasureWidthCore(string text, int index, int length);

            /// <summary>
            /// 計測する文字列中の各文字の幅を計測します。
            /// </summary>
            /// <param name="text">計測する文字列。</param>
            /// <param name="index">計測する文字列の先頭の位置。</param>
            /// <param name="length">計測する文字数。</param>
            /// <returns>文字幅の配列と、改行の有無。</returns>
            internal abstract TupleCore<int[], bool> MeasureCharWidthsCore(string text, int index, int length);

            /// <summary>
            /// Keeps the owning context and font given at creation. Both setters are private, so
            /// they stay the same for the measurer's life.
            /// </summary>
            internal TextMeasurer(PrintingContext context, ref Font font)
            {
                Context = context;
                Font = font;
            }

            PrintingContext _context;
            Font _font;
            internal PrintingContext Context { get { return _context; } private set { _context = value; } }
            internal Font Font { get { return _font; } private set { _font = value; } }
        }        
    }

    /// <summary>
    /// Abstract text layout: derived classes expose the text, its lines and overall size, and
    /// compute them in PerformLayout. MaxWidth and MaxHeight are settable limits that derived
    /// classes read.
    /// </summary>
    internal abstract class TextLayout
    {
        public TextLayout(string text, Font font)
        {
        }
        public abstract string Text { get; }
        public abstract TextLine[] Lines { get; }
        public abstract Size Size { get; }
        public abstract void PerformLayout();

        public abstract double MaxWidth { get; set; }
        public abstract double MaxHeight { get; set; }
    }

    /// <summary>
    /// One laid-out line: Start and End are positions in the layout's text, and Rect is the line's
    /// bounds.
    /// </summary>
    internal struct TextLine
    {
        public Int32 Start;
        public Int32 End;
        public Rectangle Rect;
        public TextLine(Int32 start, Int32 end, Rectangle rect)
        {
            Start = start;
            End = end;
            Rect = rect;
        }
    }
}
