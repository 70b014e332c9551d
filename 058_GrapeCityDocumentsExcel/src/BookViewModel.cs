using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core.Style;

/// <summary>
/// One workbookView of the workbook (bookViews): window place and size, scroll bars, sheet tabs,
/// active and first tab, and the SpreadJS tab strip settings. Global, as IWorkbook2 names it.
/// Written from the readers and writers of the views (WorkbookViewsReader, BookViewsWriter,
/// WorkbookViewWriter, the JSON workbook reader/writer, CDataWorkbookView); the defaults are the
/// values those writers leave out.
/// </summary>
internal class BookViewModel
{
    public Visibility Visibility = Visibility.Visible;
    public bool Minimized;
    public bool ShowHorizontalScroll = true;
    public bool ShowVerticalScroll = true;
    public bool ShowSheetTabs = true;
    public int XWindow;
    public int YWindow;
    public uint WindowWidth;
    public uint WindowHeight;
    public int TabRatio = 600;
    public uint FirstSheet;
    public int ActiveTab;
    public bool AutoFilterDateGrouping = true;
    public StylePropertyList Extensions;
    public TabStripSettings TabStrip = new TabStripSettings();
}

/// <summary>The workbook views in file order; the last is the current one.</summary>
internal class BookViewCollection
{
    public List<BookViewModel> Items = new List<BookViewModel>();

    /// <summary>The "dumy" flag element the view reader reads beside the views.</summary>
    public bool Dumy;
}

/// <summary>SpreadJS sheet tab strip options of a workbook view (JSON tab* settings).</summary>
internal class TabStripSettings
{
    public bool NavigationVisible = true;
    public bool Editable = true;
    public bool AllowSheetReorder = true;
    public bool NewTabVisible = true;
    public VisibilityMode AllSheetsListVisible = VisibilityMode.Auto;
    public SpreadJSTabStripPosition Position = SpreadJSTabStripPosition.Bottom;
    public int Width = 80;
}
