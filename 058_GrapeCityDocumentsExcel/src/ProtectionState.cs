/*
 * Hidden 1 and Locked 2 sum to All 3, although the enum has no Flags attribute.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ProtectionState
    {
        None = 0,
        Hidden = 1,
        Locked = 2,
        All = 3
    }
}
