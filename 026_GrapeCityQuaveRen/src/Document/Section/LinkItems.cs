using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// An item that occupies a rectangle area.
    /// </summary>
    public interface IBordered
    {
        /// <summary>
        /// Hidden from IntelliSense but still part of the public contract.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        RectangleF Bounds { get; }
    }

    /// <summary>
    /// An item that is marked as a hyperlink.
    /// </summary>
    public interface ILinkItem : IBordered
    {
        /// <summary>
        /// The link target and its display title, covering the area given by Bounds.
        /// </summary>
        string Link { get; }
        string Title { get; }
    }

    /// <summary>
    /// Allows inserting canvas items.
    /// </summary>
    public interface ICanvasItemsModifier
    {
        /// <summary>
        /// Inserts at the given position, so later items shift and keep their order.
        /// </summary>
        void InsertCanvasItem(int index, CanvasItem item);
    }

    /// <summary>
    /// Binary round trip; QuickLoad must read fields in exactly the order QuickSave wrote them.
    /// </summary>
    internal interface IQuickSaveAndLoad
    {
        void QuickSave(System.IO.BinaryWriter writer);
        void QuickLoad(System.IO.BinaryReader reader);
    }
}
