using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word.Templates 
{
	/// <summary>
	/// A dictionary-like collection of data sources to be associated with the template. Each data source may be associated with an alias.
	/// </summary>
    public class DataSourceDictionary : IDictionary<string, object>
	{
		private readonly Dictionary<string, object> _sources = new Dictionary<string, object>();
	    private readonly bool _onlyOneDataSourceAllowed;

	    /// <summary>
	    /// When true, Add and the indexer setter refuse a second source, even under a new alias.
	    /// </summary>
	    public DataSourceDictionary(bool onlyOneDataSourceAllowed)
		{
            _onlyOneDataSourceAllowed = onlyOneDataSourceAllowed;
		}

        /// <summary>
        /// Gets or sets the data source with the specified alias.
        /// </summary>
        /// <param name="key">The alias of the data source.</param>
        public object this[string key]
	    {
	        get
	        {
                // Throws KeyNotFoundException for an unknown alias; use TryGetValue to probe.
                return _sources[key];
	        }
            // The setter adds rather than replaces, so assigning to an existing alias throws;
            // Remove the alias first to replace its source.
            set
            {
                DataSourceFactory.AddSource(_sources, key, value, _onlyOneDataSourceAllowed);
            }
	    }

        /// <summary>
        /// Returns collection of keys in this collection.
        /// </summary>
		public ICollection<string> Keys
		{
			// The stored values are wrapped source objects, not the objects that were originally
			// passed in.
			get { return _sources.Keys; }
		}

        /// <summary>
        /// Returns collection of values in this collection.
        /// </summary>
		public ICollection<object> Values
		{
			get { return _sources.Values; }
		}

        /// <summary>
        /// Returns total number of items in this collection
        /// </summary>
		public int Count
		{
			get { return _sources.Count; }
		}

        /// <summary>
        /// Returns false.
        /// </summary>
        public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
        /// Adds a new data source with the specified alias.
        /// </summary>
        /// <param name="key">The alias for the new data source</param>
        /// <param name="value">The data source</param>
		public void Add(string key, object value)
        {
            // All add paths go through the factory, which validates the alias and wraps the value.
            DataSourceFactory.AddSource(_sources, key, value, _onlyOneDataSourceAllowed);
        }

        /// <summary>
        /// Adds a new data source with the specified alias and culture options
        /// </summary>
        /// <param name="key">The alias for the new data source</param>
        /// <param name="value">The data source</param>
        /// <param name="culture">Culture options</param>
        public void Add(string key, object value, CultureInfo culture) 
        { 
            // The culture is stored on the wrapped source; when null, processing falls back to the
            // culture given at processing time.
            DataSourceFactory.AddSource(_sources, key, value, _onlyOneDataSourceAllowed, culture);
        }

	    /// <summary>
	    /// Adds a new data source with the specified alias.
	    /// </summary>
	    /// <param name="item">Key/Value pair</param>
	    public void Add(KeyValuePair<string, object> item)
	    {
            DataSourceFactory.AddSource(_sources, item.Key, item.Value, _onlyOneDataSourceAllowed);
	    }

	    /// <summary>
	    /// Clears the collection.
	    /// </summary>
	    public void Clear()
		{
			_sources.Clear();
		}

		/// <summary>
		/// Determines whether there is a data source in the collection that matches the specified <paramref name="item"/>. Note, that item.Key is still used to identify the <see cref="KeyValuePair{TKey, TValue}"/>, and item.Value is simply compared to the values in the collection.
		/// </summary>
		/// <param name="item">The item to check against the collection.</param>
        /// <returns>true if item is found in the <see cref="ICollection{T}"/>; otherwise, false.</returns>
		public bool Contains(KeyValuePair<string, object> item)
		{
			// Values hold the wrapper objects, so a pair with the raw data object passed to Add
			// will not match.
			return _sources.Contains(item);
		}

 		/// <summary>
 		/// Determines whether there is a data source with the specified alias in the collection.
 		/// </summary>
		/// <param name="key">The alias to search the collection for.</param>
        /// <returns>true if the collection contains an element with the key; otherwise, false.</returns>
		public bool ContainsKey(string key)
		{
			return _sources.ContainsKey(key);
		}

		/// <summary>
		/// Copies elements of this collection to the specified <paramref name="array"/>, starting at <paramref name="arrayIndex"/>.
		/// </summary>
        /// <param name="array">The array to copy the elements to.</param>
        /// <param name="arrayIndex">The index that the elements of this collection should be copied to in the array.</param>
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            // Copies through a temporary list, so the array must have room for Count items
            // starting at arrayIndex.
            _sources.ToList().CopyTo(array, arrayIndex);
        }

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _sources.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that sequentially iterates the collection.
		/// </summary>
		/// <returns>Enumerator for this collection</returns>
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return _sources.GetEnumerator();
		}

		/// <summary>
		/// Removes the data source with the specified alias from the <see cref="ICollection{T}"/>.
		/// </summary>
        /// <param name="key">The alias of the data source to remove from the collection.</param>
        /// <returns>true if item was successfully removed from the collection; otherwise, false. This method also returns false if item is not found in the original collection.</returns>
		public bool Remove(string key)
		{
			return _sources.Remove(key);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="ICollection{T}"/>
		/// </summary>
        /// <param name="item">The data source to remove from the collection</param>
        /// <returns>true if item was successfully removed from the collection; otherwise, false. This method also returns false if item is not found in the original collection.</returns>
		public bool Remove(KeyValuePair<string, object> item)
		{
			// The value must equal the stored wrapper, not the original data, for the removal to
			// succeed.
			return ((ICollection<KeyValuePair<string, object>>)_sources).Remove(item);
		}

	    /// <summary>
		/// Gets the data source at the specified alias.
		/// </summary>
		/// <param name="key">The alias of the object to get.</param>
        /// <param name="value">The object with the specified alias.</param>
        /// <returns>true if the collection contains an element with the specified alias; otherwise, false.</returns>
		public bool TryGetValue(string key, out object value)
		{
			return _sources.TryGetValue(key, out value);
		}
	}
}
