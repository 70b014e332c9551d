/*
 * Wraps an item's Hidden expression so its visibility can be read and set.
 */
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    public interface IVisibilityWrapper
    {
        ExpressionInfo Hidden { get; set; }
    }
}
