namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// 提供 Page Setup 功能。
    /// </summary>
    public interface IPageSetup
    {
        /// <summary>
        /// 获取页中心脚的图片句柄。只读。
        /// </summary>
        IGraphic CenterFooterPicture { get; }

        /// <summary>
        /// 获取页中心头的图片句柄。只读。
        /// </summary>
        IGraphic CenterHeaderPicture { get; }

        /// <summary>
        /// 获取页左脚的图片句柄。只读。
        /// </summary>
        IGraphic LeftFooterPicture { get; }

        /// <summary>
        /// 获取页左头的图片句柄。只读。
        /// </summary>
        IGraphic LeftHeaderPicture { get; }

        /// <summary>
        /// 获取页右脚的图片句柄。只读。
        /// </summary>
        IGraphic RightFooterPicture { get; }

        /// <summary>
        /// 获取页右头的图片句柄。只读。
        /// </summary>
        IGraphic RightHeaderPicture { get; }

        /// <summary>
        /// 获取或设置页中心头的文本。
        /// </summary>
        string CenterHeader { get; set; }

        /// <summary>
        /// 获取或设置页中心脚的文本。
        /// </summary>
        string CenterFooter { get; set; }

        /// <summary>
        /// 获取或设置是否支持首页不同的页眉和页脚。
        /// </summary>
        bool DifferentFirstPageHeaderFooter { get; set; }

        /// <summary>
        /// 首页不同的页眉和页脚的设置句柄。
        /// </summary>
        IPageSetup FirstPage { get; }

        /// <summary>
        /// 偶数页不同的页眉和页脚的设置句柄。
        /// </summary>
        IPageSetup EvenPage { get; }

        /// <summary>
        /// 获取或设置一个零到四百的缩放因子。
        /// </summary>
        int Zoom { get; set; }

        /// <summary>
        /// 获取或设置是否调整打印输出的大小以适应页数。
        /// </summary>
        bool FitToPages { get; set; }

        /// <summary>
        /// 获取或设置水平打印输出将适应页的页数。仅在 <see cref="FitToPages"/> 为 <c>true</c> 时才能使用。
        /// </summary>
        int FitToPagesWide { get; set; }

        /// <summary>
        /// 获取或设置垂直打印输出将适应页的页数。
        /// 仅在 <see cref="FitToPages"/> 属性为 <c>true</c> 时才能使用。
        /// </summary>
        int FitToPagesTall { get; set; }

        /// <summary>
        /// 获取或设置页眉、页脚是否随打印缩放的设置。
        /// </summary>
        bool ScaleWithDocHeaderFooter { get; set; }

        /// <summary>
        /// 获取或设置是否打印在垂直方向上居中的数据。
        /// </summary>
        bool CenterVertically { get; set; }

        /// <summary>
        /// 获取或设置是否打印在水平方向上居中的数据。
        /// </summary>
        bool CenterHorizontally { get; set; }

        /// <summary>
        /// 获取或设置是否将页眉和页脚边距与左边距和右边距的设置对齐。
        /// </summary>
        bool AlignMarginsHeaderFooter { get; set; }

        /// <summary>
        /// 获取或设置是否以黑白方式打印数据。
        /// </summary>
        bool BlackAndWhite { get; set; }

        /// <summary>
        /// 获取或设置是否打印行号和列标。
        /// </summary>
        bool PrintHeadings { get; set; }

        /// <summary>
        /// 获取或设置是否为奇数页和偶数页提供不同的页眉和页脚。
        /// </summary>
        bool OddAndEvenPagesHeaderFooter { get; set; }

        /// <summary>
        /// 获取或设置是否在打印输出上显示工作表窗格中的网格线。
        /// </summary>
        bool PrintGridlines { get; set; }

        /// <summary>
        /// 获取或设置一些不出现在每个打印页上的左端排的区域。
        /// </summary>
        Reference PrintTitleColumns { get; set; }

        /// <summary>
        /// 获取或设置一些不出现在每个打印页上的顶端排的区域。
        /// </summary>
        Reference PrintTitleRows { get; set; }

        /// <summary>
        /// 获取或设置需要打印的区域的范围地址。
        /// </summary>
        Reference PrintArea { get; set; }

        /// <summary>
        /// 获取或设置是否草率打印。
        /// </summary>
        bool Draft { get; set; }

        /// <summary>
        /// 获取或设置打印页的方向。
        /// </summary>
        PageOrientation Orientation { get; set; }

        /// <summary>
        /// 获取或设置打印的纸张大小。
        /// </summary>
        PaperSize PaperSize { get; set; }

        /// <summary>
        /// 获取或设置页面在不适合显示单元格内容的情况下打印结果的顺序。
        /// </summary>
        Order Order { get; set; }

        /// <summary>
        /// 获取或设置单元格错误值的打印方式。
        /// Spread.NET 会自动将无效的 <see cref="PrintErrors"/> 值强制转换为 <see cref="PrintErrors.Displayed"/>。
        /// Spread.NET 在内部将设置写入文件时保存完整的值。
        /// 因此，可以转换为有效值，而不会丢失无效值中的任何信息。
        /// </summary>
        PrintErrors PrintErrors { get; set; }

        /// <summary>
        /// 获取或设置打印的第一页的页码。
        /// </summary>
        int FirstPageNumber { get; set; }

        /// <summary>
        /// 获取或设置顶边距的大小。
        /// </summary>
        double TopMargin { get; set; }

        /// <summary>
        /// 获取或设置右边距的大小。
        /// </summary>
        double RightMargin { get; set; }

        /// <summary>
        /// 获取或设置底边距的大小。
        /// </summary>
        double BottomMargin { get; set; }

        /// <summary>
        /// 获取或设置左边距的大小。
        /// </summary>
        double LeftMargin { get; set; }

        /// <summary>
        /// 获取或设置页眉边距的大小。
        /// </summary>
        double HeaderMargin { get; set; }

        /// <summary>
        /// 获取或设置页脚边距的大小。
        /// </summary>
        double FooterMargin { get; set; }

        /// <summary>
        /// 获取或设置页脚右边距区域上的文本。
        /// </summary>
        string RightFooter { get; set; }

        /// <summary>
        /// 获取或设置页眉右边距区域上的文本。
        /// </summary>
        string RightHeader { get; set; }

        /// <summary>
        /// 获取或设置页脚左边距区域上的文本。
        /// </summary>
        string LeftFooter { get; set; }

        /// <summary>
        /// 获取或设置页眉左边距区域上的文本。
        /// </summary>
        string LeftHeader { get; set; }

        /// <summary>
        /// 获取或设置打印时份数。
        /// </summary>
        int NumberOfCopies { get; set; }

        /// <summary>
        /// 获取或设置批注的显示和打印的方式。
        /// </summary>
        CellComments CellComments { get; set; }

        /// <summary>
        /// 获取或设置打印文档时，是否对其进行自动整理。
        /// </summary>
        /// <remarks>
        /// 由于只有由打印机设置控制的打印驱动程序支持对整理打印作业，因此在启动打印作业之前，无法确定整理打印是否可用。
        /// </remarks>
        bool Collated { get; set; }
    }
}
