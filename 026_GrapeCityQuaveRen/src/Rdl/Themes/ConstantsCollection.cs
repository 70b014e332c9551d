using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Themes
{
    /// <summary>
    /// Collection of theme constants.
    /// </summary>
    public sealed class ConstantsCollection
    {
        private readonly Dictionary<string, ThemeConstant> _constants;

        internal ConstantsCollection(Dictionary<string, ThemeConstant> constants)
        {
            // Keeps the dictionary passed in, so later changes to it show through this collection.
            this._constants = constants;
        }

        /// <summary>
        /// Gets the value for the specified theme constant.
        /// </summary>
        public object this[string key] => !_constants.TryGetValue(key, out var constValue) ? string.Empty : constValue.Value.EvalConst(false);
    }
}
