using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Represents resources for different cultures.</summary>
	public sealed class LocalizationResourceCollection : IEnumerable<KeyValuePair<string, LocalizationResource>>
	{
		/// <summary>
		/// Holds one resource set per culture name.
		/// </summary>
		private readonly Dictionary<string, LocalizationResource> _resources =
			new Dictionary<string, LocalizationResource>();
		private readonly object syncRoot = new object();

		#region Resource storage

		internal LocalizationResourceCollection()
		{
		}

		/// <summary>
		/// Gets resources for specific CultureInfo.
		/// </summary>
		/// <param name="culture"></param>
		public LocalizationResource this[string culture]
		{
			// Reading an unknown culture creates and stores an empty resource set. The indexer
			// never returns null, and every read of a new culture raises Count, even a read made
			// only to check the culture.
			get
			{
				LocalizationResource resourcesPerCulture;
				lock (syncRoot)
				{
					if (!_resources.TryGetValue(culture, out resourcesPerCulture))
					{
						resourcesPerCulture = new LocalizationResource();
						_resources.Add(culture, resourcesPerCulture);
					}
				}
				return resourcesPerCulture;
			}
		}

		internal int Count
		{
			get
			{
				return _resources.Count;
			}
		}

		#endregion

		#region IEnumerable<KeyValuePair<string,LocalizationResource>> Members

		IEnumerator<KeyValuePair<string, LocalizationResource>> IEnumerable<KeyValuePair<string, LocalizationResource>>.GetEnumerator()
		{
			return _resources.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public IEnumerator GetEnumerator()
		{
			// Non-generic enumeration goes through the generic one, so both yield the same
			// culture/resource pairs.
			return ( (IEnumerable<KeyValuePair<string, LocalizationResource>>)this ).GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Removes specific localization resources
		/// </summary>
		/// <param name="key"></param>
		internal void RemoveResource( string key )
		{
			// Removing a culture that is not present does nothing.
			lock ( syncRoot )
				_resources.Remove( key );
		}
	}
}
