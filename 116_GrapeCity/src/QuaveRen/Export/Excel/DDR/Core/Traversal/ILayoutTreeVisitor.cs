namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal
{
    /// <summary>
    /// Interface for layout tree items visitor
    /// </summary>
    internal interface ILayoutTreeVisitor
    {
        /// <summary>
        /// Returning true skips the item, so neither visit method is called for it.
        /// </summary>
        bool SkipVisiting(ILayoutTreeItem item);
        void VisitBeforeChildren(ILayoutTreeItem item);
        void VisitAfterChildren(ILayoutTreeItem item);
    }

}
