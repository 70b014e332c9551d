/*
 * Declares a lookup from an ILayoutArea to its ILayoutTreeItem.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ILayoutTreeBuilder
    {
        ILayoutTreeItem GetLayoutTreeItem(ILayoutArea area);
    }
}
