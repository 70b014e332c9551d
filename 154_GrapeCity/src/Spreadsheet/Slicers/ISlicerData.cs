/*
 * Reports the SlicerItemState flags of the item at a given index.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicerData
    {
        SlicerItemState GetState(int index);
    }
}
