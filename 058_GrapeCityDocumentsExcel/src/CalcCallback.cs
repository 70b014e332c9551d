/*
 * Callback with an IsEnabled switch, a per-result OnCalculated hook and an OnCompleted hook.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface CalcCallback
    {
        bool IsEnabled { get; }
        void OnCalculated(CalcReferenceBase result);
        void OnCompleted();
    }
}
