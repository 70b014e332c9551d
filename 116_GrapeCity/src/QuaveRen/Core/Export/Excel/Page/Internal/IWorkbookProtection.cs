/*
 * Declares Password, WritePassword and ProtectedBy strings and a read-only-recommended flag.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    interface IWorkbookProtection
    {
        string Password { get; }
        string WritePassword { get; }
        string ProtectedBy { get; }
        bool ReadOnlyRecommended { get; }
    }
}
