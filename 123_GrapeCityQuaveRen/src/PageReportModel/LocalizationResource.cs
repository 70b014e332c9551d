using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Localization resource for culture</summary>
	public sealed class LocalizationResource
	{
		private readonly Dictionary<string, string> _values = new();
		private readonly object syncRoot = new();

		internal LocalizationResource() {
		}

		/// <summary>Adds a value for key to resource</summary>
		public void AddResourceValue(string key, string value) {
			// The lock guards writes, but Count and Data read the dictionary without locking.
			lock (syncRoot) {
				_values[key] = value;
			}
		}

		public string GetResourceValue(string key) {
			lock (syncRoot) {
				return _values.TryGetValue(key, out string value) ? value : null;
			}
		}

		/// <summary>
		/// Key format. E.g.: {0}.{1}
		/// </summary>
		public static readonly string KeyFormat = "{0}.{1}";

		/// <summary>Get list of values marked with name of some element</summary>
		public IEnumerable<KeyValuePair<string,string>> GetResourcesByItemName(string itemName) {
			lock (syncRoot) {
				// The matches are copied while the lock is held, so enumeration does not read
				// the dictionary. The prefix is itemName followed by a dot, e.g. "Text1." matches
				// "Text1.Value".
				return _values.Where(x => x.Key.StartsWith(string.Format(LocalizationResource.KeyFormat, itemName, string.Empty), StringComparison.InvariantCulture)).ToList();
			}
		}

		/// <summary>Removes resource with key specified</summary>
		public void RemoveResourceValue(string key) {
			lock (syncRoot) {
				_values.Remove(key);
			}
		}

		internal int Count {
			get { return _values.Count; }
		}

		internal IEnumerable<KeyValuePair<string, string>> Data {
			get { return _values; }
		}
	}

	/// <summary>
	/// Localization resource collection for all cultures
	/// </summary>
	public sealed class LocalizationResourceCollection : IEnumerable<KeyValuePair<string, LocalizationResource>>
	{
		private readonly Dictionary<string, LocalizationResource> _resources = new();
		private readonly object syncRoot = new();

		internal LocalizationResourceCollection() {
		}

		/// <summary>
		/// Gets collection of LocalizationResource for culture
		/// </summary>
		public LocalizationResource this[string culture] {
			// Reading a culture that does not exist creates and stores an empty resource, so
			// lookups grow the collection.
			get {
				LocalizationResource value;
				lock (syncRoot) {
					if (!_resources.TryGetValue(culture, out value))  {
						value = new();
						_resources.Add(culture, value);
					}
				}
				return value;
			}
		}

		/// <summary>Gets count of cultures in collecion</summary>
		internal int Count {
			get { return _resources.Count; }
		}

		IEnumerator<KeyValuePair<string, LocalizationResource>> IEnumerable<KeyValuePair<string, LocalizationResource>>.GetEnumerator() {
			return _resources.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return ((IEnumerable<KeyValuePair<string, LocalizationResource>>)this).GetEnumerator();
		}

		internal void RemoveResource(string key) {
			lock (syncRoot) {
				_resources.Remove(key);
			}
		}
	}

	public struct MasterContentCode
	{
		private readonly string _childCode;
		private readonly string _masterCode;
		public MasterContentCode(string masterCode, string childCode) {
			_masterCode = masterCode;
			_childCode = childCode;
		}

		public string MasterCode => _masterCode;
		public string ChildCode => _childCode;
	}
}
