using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    /// <summary>
    /// The Data model behind the Report Explorer presentation.
    /// </summary>
    interface IReportExplorerModel
    {
        /// <summary>
        /// Gets the collection of root items.
        /// </summary>
        IEnumerable<IExplorerItem> Roots { get; }

        /// <summary>
        /// Gets or sets a currently selected item.
        /// </summary>
        IExplorerItem SelectedItem { get; set; }

        /// <summary>
        /// Occurs when the selected item is changed.
        /// </summary>
        event EventHandler SelectionChanged;

        /// <summary>
        /// Occurs when contents visible property changed
        /// </summary>
        event EventHandler ContentsVisibleChanged;

        /// <summary>
        /// Occurs when an item's Label is changed.
        /// </summary>
        event Action<IExplorerItem> ItemLabelChanged;

        /// <summary>
        /// Occurs when an item's Image is changed.
        /// </summary>
        event Action<IExplorerItem> ItemImageChanged;

        /// <summary>
        /// Occurs when an item's Children are changed.
        /// </summary>
        event Action<IExplorerItem> ItemChildrenChanged;

        /// <summary>
        /// Occurs when model has been modified in such a fashion that the attached UI also 
        /// have to be reset.
        /// </summary>
        event EventHandler Reset;

        /// <summary>
        /// Process double click in the ReportExplorer tree
        /// </summary>
        void ProcessDoubleClick(IExplorerItem item);

        /// <summary>
        /// Process mouse click in the ReportExplorer tree
        /// </summary>
        void ProcessMouseClick(IExplorerItem item);

        /// <summary>
        /// Process context menu in the ReportExplorer tree
        /// </summary>
        void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords);

        /// <summary>
        /// Process key down in the ReportExplorer tree
        /// </summary>
        void ProcessKeyDown(Keys key);

        /// <summary>
        /// Gets a value prepared for automatic drag'n'drop, usually a string.
        /// </summary>
        /// <param name="item">An item from which to get the value.</param>
        /// <returns>A value suitable to be passed to the <see cref="System.Windows.Forms.Control.DoDragDrop"/> method.</returns>
        object GetItemDragnDropValue(IExplorerItem item);
    }
}
