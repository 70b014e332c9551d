using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Provides access to Parameter values that can be accessed from a standard dot-notation 
    /// expression.
    /// </summary>
    [Serializable]
    public sealed class Parameters : ICollection<Parameter>
    {
        private readonly ParameterCollection _parameters;

        private readonly HybridDictionary _emptyParameterValues;

        public Parameters(ParameterCollection parameters)
        {
            _parameters = parameters;
            // Initial capacity equals the parameter count, since at most one empty placeholder is
            // cached per name.
            _emptyParameterValues = new HybridDictionary(_parameters != null ? _parameters.Count : 0);
        }

        /// <summary>
        /// Indexer that takes a report parameter name and returns a corresponding report parameter value.
        /// </summary>
        /// <param name="key">The name of a report parameter.</param>
        /// <returns>A value for a parameter matching name (key).</returns>
        public Parameter this[object key]
        {
            get
            {
                // The direct cast throws InvalidCastException for a key that is not a string; a
                // null key gives null.
                string name = (string)key;
                return name != null ? ConvertParameter(_parameters[name]) : null;
            }
        }

        private Parameter ConvertParameter(ExpressionObjectModel.Parameter p)
        {
            if (p == null) return null;
            // Multi-value parameters are rebuilt on every access, so each call returns a new
            // instance.
            if (p.MultiValue) return new MultiValueParameter(p.Name, p.ValuesArray, p.LabelsArray, p.Prompt);
            // A parameter with a current value is also wrapped anew on every access.
            if (p.CurrentValue != null) return new Parameter(p.Name, p.CurrentValue, p.HasLabel ? p.Label : null, p.Prompt);

            // Parameters without a value reuse one cached placeholder per name, so repeated
            // lookups return the same object.
            Parameter param = _emptyParameterValues[p.Name] as Parameter;
            if (param != null) return param;

            _emptyParameterValues[p.Name] = param = new Parameter(p.Name, null, null, p.Prompt);
            return param;
        }

        private IList<Parameter> ToList()
        {
            // Every call builds fresh wrappers, so Contains succeeds by reference only for cached
            // placeholders.
            IList<Parameter> res = new List<Parameter>(_parameters.Count);

            foreach (ExpressionObjectModel.Parameter item in _parameters)
                res.Add(ConvertParameter(item));
            return res;
        }

        #region ICollection<Parameter> Members

        /// <summary>
        /// The collection is read-only; Add, Clear and Remove always throw NotSupportedException.
        /// </summary>
        public void Add(Parameter item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(Parameter item)
        {
            return ToList().Contains(item);
        }

        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. 
        /// The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(Parameter[] array, int arrayIndex)
        {
            ToList().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of elements contained in the ICollection
        /// </summary>
        public int Count => _parameters.Count;

        /// <summary>
        /// Gets a value indicating whether the ICollection is read-only.
        /// </summary>
        public bool IsReadOnly => true;

        /// <summary>
        /// Removes a specific item from the ICollection.
        /// </summary>
        public bool Remove(Parameter item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<Parameter> Members

        IEnumerator<Parameter> IEnumerable<Parameter>.GetEnumerator()
        {
            return ToList().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<Parameter>)this).GetEnumerator();
        }

        #endregion
    }
}
