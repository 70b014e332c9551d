/*
 * Declares a node wrapping one ILayoutArea, with child items and an Accept method taking an
 * ILayoutTreeVisitor.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Layout area tree item.
    /// </summary>
    internal interface ILayoutTreeItem
    {
        ILayoutArea Area { get; }
        void Accept(ILayoutTreeVisitor visitor);
        IEnumerable<ILayoutTreeItem> Items { get; }
    }
}
