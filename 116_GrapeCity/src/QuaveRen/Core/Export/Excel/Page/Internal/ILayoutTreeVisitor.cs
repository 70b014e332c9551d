namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Visitor for layout area tree items
    /// </summary>
    internal interface ILayoutTreeVisitor
    {
        /// <summary>
        /// Returning true skips the item; the two visit calls come before and after its children.
        /// </summary>
        bool SkipVisiting(ILayoutTreeItem item);
        void VisitBeforeChildren(ILayoutTreeItem item);
        void VisitAfterChildren(ILayoutTreeItem item);
    }
}
