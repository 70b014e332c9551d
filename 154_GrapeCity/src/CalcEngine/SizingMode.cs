/*
 * Four sizing choices: fit, fill, keep the original size, or custom.
 */
namespace GrapeCity.CalcEngine
{
    public enum SizingMode 
    {
        Fit,
        Fill,
        Original,
        Custom
    }
}
