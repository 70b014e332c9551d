/*
 * Names a choice of line-breaking rules: Unicode or Legacy; no behavior here.
 */
namespace GrapeCity.QuaveRen.Drawing.Core
{
    public enum LineBreakingAlgorithm
    {
        Unicode,
        Legacy,
    }
}
