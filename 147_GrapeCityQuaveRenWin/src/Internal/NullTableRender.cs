using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Win.Internal
{
    /// <summary>
    /// Table render that leaves cell drawing to the default.
    /// </summary>
    internal sealed class NullTableRender : ITableRender
    {

        #region ITableRender 成员

        bool ITableRender.CellRender(ITableCell cell, IRenderContext context)
        {
            // Returning false draws nothing here and leaves the cell to the default rendering.
            return false;
        }

        #endregion
    }
}
