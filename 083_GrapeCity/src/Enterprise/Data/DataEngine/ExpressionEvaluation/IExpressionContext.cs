/*
 * A dynamic object that also supplies the culture for evaluation.
 */
using System.Globalization;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    public interface IExpressionContext : IDynamicObject
    {
        CultureInfo Culture { get; }
    }
}
