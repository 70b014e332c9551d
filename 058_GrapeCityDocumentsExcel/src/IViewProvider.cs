/*
 * Internal by default; it hands out the ISheetViewState calculation state.
 */
namespace GrapeCity.Documents.Excel
{
    interface IViewProvider
    {
        ISheetViewState GetViewState();
    }
}
