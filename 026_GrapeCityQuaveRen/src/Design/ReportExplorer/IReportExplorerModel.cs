/*
 * Describes a tree of explorer items and the model behind a view of that tree. The model exposes
 * the root items, and each item lists its children and points back to its parent. The view
 * forwards clicks, double-clicks, context-menu requests and key presses to the model. It listens
 * for selection, label, image, children and reset events to refresh itself.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using System.ComponentModel.Design;
using System;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal interface IExplorerItem
    {
        bool Draggable { get; }
        string Label { get; }
        IEnumerable<IExplorerItem> Children { get; }
        IExplorerItem Parent { get; }
        object Tag { get; }
        Image Image { get; }
        bool ShowBusyIndicator { get;  }
        bool AutoExpand { get; }
        bool Valid { get; }
    }
    /// <summary>
    /// The per-item change events carry the affected IExplorerItem, while SelectionChanged,
    /// ContentsVisibleChanged and Reset are plain EventHandler events that carry no item.
    /// </summary>
    internal interface IReportExplorerModel
    {
        IEnumerable<IExplorerItem> Roots { get; }
        IExplorerItem SelectedItem { get; set; }
        event EventHandler SelectionChanged;

        event EventHandler ContentsVisibleChanged;
        event Action<IExplorerItem> ItemLabelChanged;
        event Action<IExplorerItem> ItemImageChanged;
        event Action<IExplorerItem> ItemChildrenChanged;
        event EventHandler Reset;

        void ProcessDoubleClick(IExplorerItem item);
        void ProcessMouseClick(IExplorerItem item);
        void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords);
        void ProcessKeyDown(Keys key);

        object GetItemDragnDropValue(IExplorerItem item);
    }
}
