using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the page setup for a worksheet.
    /// </summary>
    public class PageSettings
    {
        /// <summary>
        /// Gets/sets if current worksheet will scale the header/footer with document.<br/>
        /// If <see langword="True"/>, header/footer will be scaled.<br/>
        /// If <see langword="False"/>, header or footer are not scaled.<br/>
        /// Note: Header and footer will not be scaled in XLSX.
        /// <para>
        /// 获取/设置当前工作表是否随文档缩放页眉/页脚。<br/>
        /// 如果为<see langword="True"/>，页眉/页脚将被缩放。<br/>
        /// 如果为<see langword="False"/>，页眉/页脚不被缩放。<br/>
        /// 注：XLSX格式下，页眉和页脚不会被缩放。
        /// </para>
        /// </summary>
        public bool ScaleWithDocHeaderFooter { get; set; }

        /// <summary>
        /// Get/set the center footer text.
        /// <para>获取/设置中间页脚文本。</para>
        /// </summary>
        public string CenterFooter { get; set; }

        /// <summary>
        /// Get/set the left footer text.
        /// <para>获取/设置左侧页脚文本。</para>
        /// </summary>
        public string LeftFooter { get; set; }

        /// <summary>
        /// Get/set the right footer text.
        /// <para>获取/设置右侧页脚文本。</para>
        /// </summary>
        public string RightFooter { get; set; }

        /// <summary>
        /// Get/set the left header text.
        /// <para>获取/设置左侧页眉文本。</para>
        /// </summary>
        public string LeftHeader { get; set; }

        /// <summary>
        /// Get/set the center header text.
        /// <para>获取/设置中间页眉文本。</para>
        /// </summary>
        public string CenterHeader { get; set; }

        /// <summary>
        /// Get/set the right header text.
        /// <para>获取/设置右侧页眉文本。</para>
        /// </summary>
        public string RightHeader { get; set; }

        /// <summary>
        /// Gets the center graphic of the footer.
        /// <para>
        /// 获取页脚的中间图形。
        /// </para>
        /// </summary>
        public IGraphic CenterFooterPicture { get; set; }

        /// <summary>
        /// Gets the left graphic of the footer.
        /// <para>
        /// 获取页脚的左侧图形。
        /// </para>
        /// </summary>
        public IGraphic LeftFooterPicture { get; set; }

        /// <summary>
        /// Gets the right graphic of the footer.
        /// <para>获取页脚的右侧图形。</para>
        /// </summary>
        public IGraphic RightFooterPicture { get; set; }

        /// <summary>
        /// Gets the left graphic of the header.
        /// <para>获取页眉的左侧图形。</para>
        /// </summary>
        public IGraphic LeftHeaderPicture { get; set; }

        /// <summary>
        /// Gets the center graphic of the header.
        /// <para>获取页眉的中间图形。</para>
        /// </summary>
        public IGraphic CenterHeaderPicture { get; set; }

        /// <summary>
        /// Gets the right graphic of the header.
        /// <para>获取页眉的右侧图形。</para>
        /// </summary>
        public IGraphic RightHeaderPicture { get; set; }

        /// <summary>
        /// Determine whether the print is black and white.
        /// <para>determines whether the print is black and white.</para>
        /// </summary>
        public bool BlackAndWhite { get; set; }

        /// <summary>
        /// Gets/sets whether "Draft Quality" printing is enabled.
        /// Turning this option on decreases print quality and may result in faster printing on some printers.<br/>
        /// <para>获取/设置是否启用了“草稿质量”打印。<br/>开启此选项会降低打印质量，并可能会使某些打印机打印得更快。</para>
        /// </summary>
        public bool Draft { get; set; }

        /// <summary>
        /// Gets/sets whether to gridlines are printed.
        /// 获取/设置是否打印网格线。
        /// </summary>
        public bool PrintGridlines { get; set; }

        /// <summary>
        /// Gets/sets how Excel prints cell errors.
        /// <para>获取/设置Excel如何打印单元格错误值。</para>
        /// </summary>
        public PrintErrors PrintErrors { get; set; }

        /// <summary>
        /// True - header and footer margins are equal to the left and right margins.<br/>
        /// False - header and footer margins can differ from the left and right margins.
        /// </summary>
        public bool AlignMarginsHeaderFooter { get; set; }

        /// <summary>
        /// Gets/sets how the content is horizontal aligned when printing.<br/>
        /// If <see langword="True"/>, the content is horizontally centered on the printed page.<br/>
        /// If <see langword="False"/>, the content is not centered on the printed page.
        /// <para>
        /// 获取/设置打印时内容的对齐方式。<br/>
        /// 如果为<see langword="True"/>，则内容在打印页面上居中水平对齐。<br/>
        /// 如果为<see langword="False"/>，则内容不居中对齐。
        /// </para>
        /// </summary>
        public bool CenterHorizontally { get; set; }

        /// <summary>
        /// Gets/sets how the content is vertically aligned when printing.<br/>
        /// If <see langword="True"/>, the content is vertically centered on the printed page.<br/>
        /// If <see langword="False"/>, the content is not centered on the printed page.
        /// <para>
        /// 获取/设置打印时内容的对齐方式。<br/>
        /// 如果为<see langword="True"/>，则该内容在打印页面上垂直居中。<br/>
        /// 如果为<see langword="False"/>，则内容不居中对齐。
        /// </para>
        /// </summary>
        public bool CenterVertically { get; set; }

        /// <summary>
        /// Gets/sets the left margin.
        /// <para>获取/设置左边距。</para>
        /// </summary>
        public double LeftMargin { get; set; }

        /// <summary>
        /// Gets/sets the top margin.
        /// <para>获取/设置上边距。</para>
        /// </summary>
        public double TopMargin { get; set; }

        /// <summary>
        /// Gets/sets the right margin.
        /// <para>获取/设置右边距。</para>
        /// </summary>
        public double RightMargin { get; set; }

        /// <summary>
        /// Gets/sets the bottom margin.
        /// <para>获取/设置底边距。</para>
        /// </summary>
        public double BottomMargin { get; set; }

        /// <summary>
        /// Gets/sets the header margin.
        /// <para>获取/设置页眉边距。</para>
        /// </summary>
        public double HeaderMargin { get; set; }

        /// <summary>
        /// Gets/sets the footer margin.
        /// <para>获取/设置页脚边距。</para>
        /// </summary>
        public double FooterMargin { get; set; }

        /// <summary>
        /// Gets/sets the paper width.
        /// <para>获取/设置纸张宽度。</para>
        /// </summary>
        public double PaperWidth { get; set; }

        /// <summary>
        /// Gets/sets the paper height.
        /// <para>获取/设置纸张高度。</para>
        /// </summary>
        public double PaperHeight { get; set; }

        /// <summary>
        /// Printable area inside the margins. Width is PaperWidth minus the left and right margins,
        /// and height works the same way. For example, 612 wide with margins of 54 and 54 gives x
        /// 54 and width 504. Nothing limits the result, so margins larger than the paper give a
        /// negative width or height.
        /// </summary>
        internal DoubleRect Margins
        {
            get
            {
                var r = new DoubleRect(LeftMargin, TopMargin, PaperWidth - LeftMargin - RightMargin, PaperHeight - TopMargin - BottomMargin);
                return r;
            }
        }

        /// <summary>
        /// Backing field for IsDirty. This class only stores and returns the flag; it never sets or
        /// clears it itself.
        /// </summary>
        private bool isDirty;
        internal bool IsDirty
        {
            get => isDirty;
            set => isDirty = value;
        }

        /// <summary>
        /// Member-by-member copy of every setting. Strings and enums copy as values. The six header
        /// and footer pictures copy only their references, so the clone and the source share the
        /// same IGraphic objects. A property added to the class must also be added here, or clones
        /// silently drop it.
        /// </summary>
        internal PageSettings Clone()
        {
            // An object initializer keeps the copy to a single expression. The order of
            // assignments does not matter because these setters have no side effects.
            var ps = new PageSettings
            {
                AlignMarginsHeaderFooter = AlignMarginsHeaderFooter,
                BlackAndWhite = BlackAndWhite,
                BottomMargin = BottomMargin,
                CenterFooter = CenterFooter,
                CenterHeader = CenterHeader,
                CenterHorizontally = CenterHorizontally,
                CenterVertically = CenterVertically,
                Draft = Draft,
                FooterMargin = FooterMargin,
                HeaderMargin = HeaderMargin,
                LeftFooter = LeftFooter,
                LeftHeader = LeftHeader,
                LeftMargin = LeftMargin,
                PaperHeight = PaperHeight,
                PaperWidth = PaperWidth,
                PrintErrors = this.PrintErrors,
                PrintGridlines = PrintGridlines,
                RightFooter = RightFooter,
                RightHeader = RightHeader,
                RightMargin = RightMargin,
                ScaleWithDocHeaderFooter = ScaleWithDocHeaderFooter,
                TopMargin = TopMargin,
                CenterFooterPicture = CenterFooterPicture,
                CenterHeaderPicture = CenterHeaderPicture,
                LeftFooterPicture = LeftFooterPicture,
                LeftHeaderPicture = LeftHeaderPicture,
                RightFooterPicture = RightFooterPicture,
                RightHeaderPicture = RightHeaderPicture
            };
            return ps;
        }
    }
}
