using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    ///  Represents a collection of name-and-value pairs of document variables.
    /// </summary>
    public class VariableCollection : IReadOnlyList<Variable>
    {
        private List<Variable> _variables = new List<Variable>();

        internal VariableCollection()
        {
        }

        /// <summary>
        /// Gets the number of items in a collection.
        /// </summary>
        public int Count => _variables.Count;

        /// <summary>
        /// Creates a new document variable with the specified name and value.
        /// </summary>
        /// <param name="name">Name of the document variable.</param>
        /// <param name="value">Value of the document variable.</param>
        /// <returns>A <see cref="Variable"/> instance.</returns>
        public Variable Add(string name, string value)
        {
            // Names are unique without regard to case: once "Foo" exists, adding "FOO" throws.
            if (Contains(name))
            {
                throw new ArgumentException(string.Format(LocalizedMessages.Message011, name));
            }
            var variable = new Variable(name, value);
            _variables.Add(variable);
            return variable;
        }

        /// <summary>
        /// Determines whether the <see cref="VariableCollection"/> contains the specified item.
        /// </summary>
        /// <param name="name">The name to locate in the <see cref="VariableCollection"/>.</param>
        /// <returns>true if the name is found in the <see cref="VariableCollection"/>; otherwise false.</returns>
        public bool Contains(string name)
        {
            return TryGetValue(name, out _);
        }

        /// <summary>
        /// Removes document variable indentified by 'name'.
        /// </summary>
        /// <param name="name">Name (key) of the document variable to remove.</param>
        public void Remove(string name)
        {
            if (TryGetValue(name, out Variable variable))
            {
                _variables.Remove(variable);
            }
        }

        /// <summary>
        /// Removes an item at the specified index from the collection.
        /// </summary>
        /// <param name="index">Zero-based index of the variable to remove.</param>
        public void Remove(int index)
        {
            // This throws ArgumentOutOfRangeException when the index is outside 0..Count-1.
            _variables.RemoveAt(index);
        }

        /// <summary>
        /// Clears all elements from the collection.
        /// </summary>
        public void Clear()
        {
            _variables.Clear();
        }

        /// <summary>
        /// Returns the document variable with the specified name.
        /// </summary>
        /// <param name="name">The name of the document variable.</param>
        /// <returns>The document variable with the specified name.</returns>
        public Variable this[string name] => _variables.First(variable => string.Equals(variable.Name, name, StringComparison.InvariantCultureIgnoreCase));

        /// <summary>
        /// Returns the document variable with the specified index.
        /// </summary>
        /// <param name="index">Zero-based index of the variable to return.</param>
        /// <returns>The document variable with the specified index.</returns>
        public Variable this[int index] => _variables[index];

        /// <summary>
        /// Gets the value associated with the specified name.
        /// </summary>
        /// <param name="name">Name of the document variable.</param>
        /// <param name="variable">When this method returns, contains the document variable with the specified name, if the name is found; otherwise, null.</param>
        /// <returns>true if the <see cref="VariableCollection"/> contains a variable with the specified name; otherwise, false.</returns>
        public bool TryGetValue(string name, out Variable variable)
        {
            // Add prevents duplicate names, so at most one item can match.
            variable = _variables.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.InvariantCultureIgnoreCase));
            return variable != null;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _variables.GetEnumerator();
        }

        IEnumerator<Variable> IEnumerable<Variable>.GetEnumerator()
        {
            return _variables.GetEnumerator();
        }
    }
}
