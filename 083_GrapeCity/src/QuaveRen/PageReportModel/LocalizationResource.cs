using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Contains localization data of all the items in the report for single culture.
	/// </summary>
	public sealed class LocalizationResource
	{
		/// <summary>
		/// <c>{0}</c> is a target item common name, <c>{1}</c> is a property name.
		/// </summary>
		public static readonly string KeyFormat = "{0}.{1}";
		/// <summary>
		/// All resources for the report attributed with the single culture.
		/// The key of the record holds the name of the item attributed with localized property-value.
		/// </summary>
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
		private readonly object syncRoot = new object();

		internal LocalizationResource()
		{
		}

		/// <summary>
		/// Adds the localized value.
		/// </summary>
		/// <param name="key">The value to serve as the primary key, in order to find the localized property-value.</param>
		/// <param name="value">The localized property-value itself.</param>
		public void AddResourceValue(string key, string value)
		{
			lock (syncRoot)
			{
				// The indexer overwrites an existing key instead of throwing, so adding the same
				// key twice keeps the last value.
				_values[key] = value;
			}
		}

		/// <summary>
		/// Gets the localized value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>Localized property-value</returns>
		public string GetResourceValue(string key)
		{
			lock (syncRoot)
			{
				string value;
				// A missing key returns null, not an exception, so callers can tell an absent
				// entry from an empty localized text.
				return _values.TryGetValue(key, out value) ? value : null;
			}
		}

		/// <summary>
		/// Gets the records from resource concerning the specified item. 
		/// The record's Key is the property name, and the record's Record is the localized value itself.
		/// </summary>
		/// <param name="itemName">The value to serve as the primary key, in order that all the records found would concern the same target item.</param>
		/// <returns>An IEnumerable collection of system</returns>
		public IEnumerable<KeyValuePair<string, string>> GetResourcesByItemName(string itemName)
		{
			lock (syncRoot)
			{
				// With an empty property name, KeyFormat gives the prefix "itemName.", so item
				// "Text1" matches "Text1.Value" but not "Text10.Value". The matches are copied
				// while the lock is held.
				return _values.Where(x => x.Key.StartsWith(String.Format(KeyFormat, itemName, string.Empty), StringComparison.InvariantCulture)).ToList();
			}
		}

		/// <summary>
		/// Removes localized record of defined item and property from this localization resource.
		/// </summary>
		/// <param name="key">The primary key, in order to remove the localized property-value.</param>
		public void RemoveResourceValue(string key)
		{
			lock (syncRoot)
			{
				_values.Remove(key);
			}
		}

		/// <summary>
		/// Gets the amount of records in the <see cref="LocalizationResource"/>.
		/// </summary>
		/// <value>The amount of records in the <see cref="LocalizationResource"/>.</value>
		internal int Count
		{
			// Read without the lock, so the count may be stale while another thread is writing.
			get { return _values.Count; }
		}

		/// <summary>
		/// Gets all records contained within this <see cref="LocalizationResource"/>.
		/// </summary>
		/// <value>All the records contained within this <see cref="LocalizationResource"/>.</value>
		internal IEnumerable<KeyValuePair<string, string>> Data
		{
			// Hands out the live dictionary without locking, so enumerating it while another
			// thread adds or removes entries can fail.
			get { return _values; }
		}
	}
}
