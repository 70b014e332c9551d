/*
 * Three Ctrl-key effects, with None as the default zero value.
 */
namespace GrapeCity.Win.Views
{
    internal enum CtrlKeyEffect
    {
        None,
        ToReserve,
        ToDelete
    }
}
