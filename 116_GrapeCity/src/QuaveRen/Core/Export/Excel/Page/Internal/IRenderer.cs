using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Object which performs actual excel rendering of layout area tree.
    /// </summary>
    internal interface IRenderer
    {
        /// <summary>
        /// Render handles an area itself; OnAfterChildrenRendered runs after its children are done.
        /// </summary>
        void Render(ExportContext context, PageMapState sheetContext, ILayoutArea layoutArea);
        void OnAfterChildrenRendered(ExportContext context, PageMapState sheetContext, ILayoutArea layoutArea);
    }
}
