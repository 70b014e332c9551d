/*
 * Maps an integer index to the LabelBinding for that position.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IItemLookup {
        LabelBinding GetItem(int index);
    }
}
