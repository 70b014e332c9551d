/*
 * Wraps a layout area as a tree node that has child items and accepts a visitor; the factory
 * builds such a node for an area.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal
{
    internal interface ILayoutTreeItem
    {
        ILayoutArea Area { get; }
        IEnumerable<ILayoutTreeItem> Items { get; }
        void Accept(ILayoutTreeVisitor visitor);
    }

    internal interface ILayoutTreeItemsFactory
    {
        ILayoutTreeItem GetLayoutTreeItem(ILayoutArea area);
    }
}
