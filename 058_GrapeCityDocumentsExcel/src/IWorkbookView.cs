namespace GrapeCity.Documents.Excel
{
    using System.Drawing;

    /// <summary>
    /// Represents the workbook's display options.
    /// </summary>
    public interface IWorkbookView
    {
        /// <summary>
        /// 指示水平滚动条是否可见。
        /// True if display horizontal scrollbar.
        /// </summary>
        bool DisplayHorizontalScrollBar { get; set; }
        /// <summary>
        /// 指示垂直滚动条是否可见。
        /// True if display vertical scrollbar.
        /// </summary>
        bool DisplayVerticalScrollBar { get; set; }
        /// <summary>
        /// 工作簿选项卡相对于水平滚动条的比率。
        /// The ratio of the workbook tabs to the horizontal scrollbar.
        /// </summary>
        double TabRatio { get; set; }
        /// <summary>
        /// 指示是否应显示工作表选项卡。
        /// True if the sheet tabs should be displayed.
        /// </summary>
        bool DisplayWorkbookTabs { get; set; }
        /// <summary>
        /// 工作簿的背景颜色。
        /// The workbook's back color.
        /// </summary>
        Color BackColor { get; set; }
        /// <summary>
        /// 工作簿的灰色背景颜色。
        /// The workbook's gray area back color.
        /// </summary>
        Color GrayAreaBackColor { get; set; }
        /// <summary>
        /// 指定工作簿选项卡左右两侧的箭头按钮是否可见。
        /// True if tab navigation by arrow keys is allowed.
        /// </summary>
        bool TabNavigationVisible { get; set; }
        /// <summary>
        /// 指定工作簿选项卡的工作表名是否可编辑。
        /// True if the tab is editable to allow renaming sheets via the UI.
        /// </summary>
        bool TabEditable { get; set; }
        /// <summary>
        /// 指定是否允许移动工作簿选项卡。
        /// True if tabs should be re-orderable via the UI.
        /// </summary>
        bool AllowSheetReorder { get; set; }
        /// <summary>
        /// 指定工作簿是否有新添加工作表按钮。
        /// True if a tab is displayed to allow inserting new sheets.
        /// </summary>
        bool NewTabVisible { get; set; }
        /// <summary>
        /// 工作簿选项卡在屏幕中所处的位置。
        /// The position of the tabs on the screen.
        /// </summary>
        SpreadJSTabStripPosition TabStripPosition { get; set; }
        /// <summary>
        /// 工作簿选项卡的宽度（以像素计）。
        /// The width of the sheet tabs in pixels.
        /// </summary>
        int TabStripWidth { get; set; }
        /// <summary>
        /// 指定超出工作表边界的数字是显示为“#######”还是被截断。
        /// How data that overflows the cell width should be displayed.
        /// </summary>
        NumbersFitMode NumbersFitMode { get; set; }
    }
}
