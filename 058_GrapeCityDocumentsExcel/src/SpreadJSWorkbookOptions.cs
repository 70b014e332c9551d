using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The workbook options that only the SpreadJS formats (the lossless block of the xlsx and the
  /// JSON workbook) carry. The defaults are the values the writers leave out.
  /// </summary>
  internal class SpreadJSWorkbookOptions
  {
    public bool AllowDynamicArray;
    public int ScrollbarAppearance;
    public bool EnableAccessibility;
    /// <summary>0 refers to pivot table areas by cell, 1 (the default) by range.</summary>
    public int PivotAreaReference = 1;
    public bool FormulaFormatHint = true;
    public bool AllowInvalidFormula;
    public ExcelColor BackColor;
    public bool HighlightInvalidData;
    public ExcelColor GrayAreaBackColor;
    public bool AllowUserDragDrop = true;
    public bool AllowUserDragFill = true;
    public bool AllowUserZoom = true;
    public bool AllowUserResize = true;
    public bool AllowUndo = true;
    public bool AllowContextMenu = true;
    public bool AllowUserDeselect = true;
    public FillOption DefaultDragFillType = FillOption.Auto;
    public bool ShowDragFillSmartTag = true;
    public bool ScrollbarShowMax = true;
    public bool ScrollbarMaxAlign;
    public bool CutCopyIndicatorVisible = true;
    public string CutCopyIndicatorBorderColor = "#217346";
    public HeaderAxes ShowResizeTip = HeaderAxes.None;
    public bool ShowDragDropTip = true;
    public bool ShowDragFillTip = true;
    public bool ScrollIgnoreHidden;
    public ResizeDirection ShowScrollTip = ResizeDirection.None;
    public ViewMode2 ColumnResizeMode = ViewMode2.Normal;
    public ViewMode2 RowResizeMode = ViewMode2.Normal;
    public bool UseTouchLayout;
    public bool HideSelection;
    public bool AllowUserEditFormula = true;
    public bool EnableFormulaTextbox = true;
    public RenderMode2 ResizeZeroIndicator = RenderMode2.Enhanced;
    public CopyTarget AutoFitType = CopyTarget.Cell;
    public bool CalcOnDemand;
    public bool DynamicReferences = true;
    public bool AllowCopyPasteExcelStyle = true;
    public bool AllowExtendPasteRange;
    public HeaderMode CopyPasteHeaderOptions = HeaderMode.AllHeaders;
    public bool AllowUserDragMerge;
    public bool ScrollByPixel;
    public double ScrollPixel = 5.0;
    public bool AllowAutoCreateHyperlink = true;
    public bool PasteSkipInvisibleRange;
    public bool AllowAutoExtendFilterRange;
    public bool SaveChangesForSheet;
    public List<List<string>> CustomLists = new List<List<string>>();
    public Dictionary<string, string> NamedPatterns = new Dictionary<string, string>();
    /// <summary>Registered sparkline types; null when the file names none.</summary>
    public List<SparklineEx> SparklineTypes;
    /// <summary>The producer version text of a JSON workbook.</summary>
    public string Version;
    /// <summary>The builtInFileIcons object as JSON text.</summary>
    public string BuiltInFileIcons;
    public bool IncrementalCalculation;
    public int AllowDragHeaderToMove;
    /// <summary>Lossless properties no reader knows, written back as they came.</summary>
    public Dictionary<string, object> Extras = new Dictionary<string, object>();
  }

  /// <summary>A sparkline type registered with the workbook (sparklineExs).</summary>
  internal class SparklineEx
  {
    public string TypeName;
  }
}
