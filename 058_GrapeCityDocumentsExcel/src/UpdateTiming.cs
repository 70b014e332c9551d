/*
 * Update timing: Always is 0 (the default) and OnCall is 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum UpdateTiming
    {
        Always,
        OnCall = 1,
    }
}
