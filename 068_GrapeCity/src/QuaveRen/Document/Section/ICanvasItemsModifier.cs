/*
 * Declares how a canvas item is inserted at a given index.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    public interface ICanvasItemsModifier
    {
        void InsertCanvasItem(int index, CanvasItem item);
    }
}
