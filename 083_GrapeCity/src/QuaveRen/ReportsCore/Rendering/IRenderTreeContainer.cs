/*
 * A render tree item that can list its child items.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    internal interface IRenderTreeContainer : IRenderTreeItem
    {
        IEnumerable<IRenderTreeItem> GetChildren();
    }
}
