using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    /// <summary>
    /// The context for which expressions are to be evaluated.
    /// Extends DynamicObject, so can access unknown properties
    /// at runtime
    /// </summary>
    public interface IExpressionContext : IDynamicObject
    {
        /// <summary>
        /// Read-only: the context supplies the culture, and callers cannot replace it through this
        /// interface.
        /// </summary>
        CultureInfo Culture
        {
            get;
        }
        }
}
