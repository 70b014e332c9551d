using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Implements a dictionary of expression values evaluated in a data scope.
    /// </summary>
    internal class ExpressionValueDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// This is the data scope the values were evaluated in, kept so callers can evaluate more
        /// expressions in it.
        /// </summary>
        public readonly IDataScopeInternal DataScope;

        /// <summary>
        /// Initializes a new instance of <see cref="ExpressionValueDictionary"/> using data scope and expressions collection.
        /// </summary>
        /// <param name="data">Data layer instance.</param>
        /// <param name="expressions">Expressions to compute.</param>
        public ExpressionValueDictionary(IDataScopeInternal data, IEnumerable<ExpressionInfo> expressions)
        {
            DataScope = data;

            // Every expression is evaluated, even one with no display name, before its name is
            // checked.
            foreach (var ex in expressions)
            {
                var name = ex.GetDisplayName();
                var value = data.Evaluate(ex);
                // A value whose display name is null or empty is dropped.
                if (string.IsNullOrEmpty(name))
                    continue;

                // Add throws ArgumentException when two expressions share a display name. A
                // repeated name therefore stops construction rather than overwriting the earlier
                // value.
                Add(name, value);
            }
        }
    }
}
