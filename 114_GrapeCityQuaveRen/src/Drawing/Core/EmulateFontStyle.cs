/*
 * Names a two-way choice, Always or Never; no behavior is defined here.
 */
namespace GrapeCity.QuaveRen.Drawing.Core
{
    public enum EmulateFontStyle
    {
        Always,
        Never,
    }
}
