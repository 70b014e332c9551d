using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Exposes an implementation for accessing report fields by index or name (case insensitively).
    /// There is no guarantee of evaluation/index location order of fields in this collection.
    /// </summary>
    public sealed class Fields : MarshalByRefObject
    {
        /// <summary>
        /// The caller's array is kept by reference. Lookup is a linear scan, and the first
        /// case-insensitive match wins.
        /// </summary>
        private readonly Field[] _fields;

        /// <summary>
        /// ctor
        /// </summary>
        public Fields(Field[] fields)
        {
            _fields = fields;
        }

        /// <summary>
        /// Access a field in the collection by playing the name of the field.
        /// Name look up is case-insensitive.
        /// </summary>
        /// <param name="fieldName">The name of a field defined in the report.</param>
        /// <returns>The field value.</returns>
        public object this[string fieldName] 
            => _fields.FirstOrDefault(x => string.Equals(x.Name, fieldName, StringComparison.OrdinalIgnoreCase));
    }
}
