/*
 * Represents a multi-value report parameter by keeping its values and labels as two arrays and
 * returning the arrays themselves from Value and Label, where the base class returns single items.
 */
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Exposes an object representing inputs from a report MultiValue parameter. 
    /// </summary>
    public sealed class MultiValueParameter : Parameter
    {
        private readonly string[] _labels;
        private readonly object[] _values;

        internal MultiValueParameter(string name, object[] values, string[] labels, string prompt)
            : base(name, prompt)
        {
            DiagContext.Designer.Assert(values != null, "Values cannot be null.");
            DiagContext.Designer.Assert(labels != null, "Labels cannot be null.");

            _labels = labels;
            _values = values;
        }

        /// <summary>
        /// Count comes from the values array alone; the labels array length is not consulted.
        /// </summary>
        public override int Count => _values.Length;

        public override bool IsMultiValue => true;

        public override object Label => _labels;

        public override object Value => _values;
    }
}
