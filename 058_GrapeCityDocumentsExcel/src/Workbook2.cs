/*
 * Workbook2 is the workbook reached from a Worksheet4 or handed to a WorkbookTaskBase, and through
 * WorkbookContext3 it also supplies a culture. It exposes the model, the sheets (as a
 * WorksheetCollection2, or through GetSheets with or without hidden ones), data sources, font
 * names by index and several services typed as object. It also offers BeginUpdate and EndUpdate,
 * layout resume and refresh, and object registration.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface Workbook2 :WorkbookContext3
    {
        ISheetViewState CalculationEngine { get; }
        IWorkbookModel Model { get; }
        object ObjectHelper { get; }
        object DrawingObjects { get; }
        WorksheetCollection2 Worksheets { get; }
        object GetSheetObject(int index);
        int MaxTableId();
        object RenderContext { get; }
        void ReleaseSheets();
        object Services { get; }
        /// <summary>The name of the font at the index in the workbook's font list (0: the default font).</summary>
        string GetFontName(int index);
        IDataSourceRegistry DataSources { get; }
        void BeginUpdate();
        void EndUpdate();
        int RegisterObject(int index, object value);
        object Extensions { get; }
        IEnumerable<Worksheet4> GetSheets(bool includeHidden);
        void ResumeLayout();
        void RefreshLayout();
        object CurrentRenderObject { get; set; }
        FlagState Flags { get; set; }
    }

    /// <summary>
    /// Worksheet4 sheets, indexed by position or by name, and enumerable.
    /// </summary>
    internal interface WorksheetCollection2 : IEnumerable<Worksheet4> 
    {
        int Count { get; }
        Worksheet4 this[int index] { get; }
        Worksheet4 this[string worksheetName] { get; }
        int IndexOf(Worksheet4 worksheet);
        bool Contains(Worksheet4 worksheet);
    }
}
