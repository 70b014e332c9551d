using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    /// <summary>
    /// IExplorerItem is intended to represent a node in the report explorer tree.
    /// </summary>
    interface IExplorerItem
    {
        /// <summary>
        /// Gets a value indicating whether or not the <see cref="IExplorerItem"/> can be dragged.
        /// </summary>
        bool Draggable { get; }

        /// <summary>
        /// Gets a string representation of the <see cref="IExplorerItem"/> to be displayed in the tree.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Gets an enumerable with child nodes of this <see cref="IExplorerItem"/>.
        /// </summary>
        IEnumerable<IExplorerItem> Children { get; }

        /// <summary>
        /// Gets the parent node of this <see cref="IExplorerItem"/>.
        /// </summary>
        IExplorerItem Parent { get; }

        /// <summary>
        /// Gets any user data associated with the <see cref="IExplorerItem"/>.
        /// </summary>
        object Tag { get; }

        /// <summary>
        /// Gets an image associated with the <see cref="IExplorerItem"/>.
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Every member here is read-only and the item raises no events; changes to Label, Image
        /// and Children are reported through the ItemLabelChanged, ItemImageChanged and
        /// ItemChildrenChanged events of IReportExplorerModel.
        /// </summary>
        bool ShowBusyIndicator { get; }

        /// <summary>
        /// Gets a value indicating whether or not the <see cref="IExplorerItem"/> should be expanded when added to tree.
        /// </summary>
        bool AutoExpand { get; }

        /// <summary>
        /// Gets a value indicating whether or not this <see cref="IExplorerItem"/> has valid state.
        /// </summary>
        bool Valid { get; }
    }
}
