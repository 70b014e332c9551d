using GrapeCity.Documents.Excel;

/// <summary>
/// The workbook's workbookPr settings (date system, object display, link updates, code name,
/// theme version ...) and the JSON-only ones kept beside them. Global, as IWorkbook2 names its
/// type. Written from WorkbookLoader.ReadWorkbookPr, WorkbookXmlWriter.WriteWorkbookProperties,
/// the JSON workbook reader/writer and CDataWorkbookView; the defaults are the values the xlsx
/// writer leaves out.
/// </summary>
internal class WorkbookProperties
{
    public bool Date1904;
    public ShapeDisplayMode ShowObjects = ShapeDisplayMode.All;
    public bool ShowBorderUnselectedTables = true;
    public bool FilterPrivacy;
    public bool PromptedSolutions;
    public bool ShowInkAnnotation = true;
    public bool BackupFile;
    public bool SaveExternalLinkValues = true;
    public AutoExtendMode UpdateLinks = AutoExtendMode.UserSet;
    public string CodeName;
    public bool HidePivotFieldList;
    public bool ShowPivotChartFilter;
    public bool AllowRefreshQuery;
    public bool PublishItems;
    public bool CheckCompatibility;
    public bool AutoCompressPictures = true;
    public bool RefreshAllConnections;

    /// <summary>
    /// The theme version: -1 for a new workbook (the writer then writes the current version),
    /// 0 after a load without one, else the version read.
    /// </summary>
    public int DefaultThemeVersion = -1;

    /// <summary>The JSON "formatStringNames" value, kept as its JSON text.</summary>
    public string FormatStringNames;

    /// <summary>SpreadJS: copy and paste keep Excel's styles.</summary>
    public bool AllowCopy = true;
}
