namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary>
    /// Represents a collection of ExpressionObjectModel.Parameter objects.
    /// </summary>
    public sealed class ParameterCollection : Collection<Parameter>
    {
        public ParameterCollection()
        {
        }

        private readonly HybridDictionary _values = new HybridDictionary(true);

        /// <summary>
        /// Keeps the name lookup in sync with the list; the dictionary ignores case, so names
        /// differing only in case share one entry.
        /// </summary>
        protected override void InsertItem(int index, Parameter item)
        {
            base.InsertItem(index, item);
            _values[item.Name] = item;
        }

        protected override void SetItem(int index, Parameter item)
        {
            var oldItem = this[index];
            base.SetItem(index, item);
            if (ReferenceEquals(_values[oldItem.Name], oldItem))
                _values.Remove(oldItem.Name);
            _values[item.Name] = item;
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            // Removes by name, so removing one of two same-named items also drops the lookup for
            // the remaining one.
            _values.Remove(item.Name);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _values.Clear();
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public Parameter this[string name] => (Parameter) _values[name];

        /// <summary>
        /// The method indicates whether a specified ExpressionObjectModel.Parameter exists in the collection.
        /// </summary>
        /// <param name="name">System.String The unique name of the value.</param>
        /// <returns><b>True</b> if name exists in the dictionary, otherwise - <b>false</b>.</returns>
        public bool Contains(string name)
        {
            return _values.Contains(name);
        }

        public bool IsReadOnly => false;
    }
}
