/*
 * Two options valued 0 and 1 without the Flags attribute, so OR-ing them yields 1,
 * allowNoLineOverride, and cannot express both.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum BackgroundOverrideOption
    {
        allowNoFillOverride,
        allowNoLineOverride
    }
}
