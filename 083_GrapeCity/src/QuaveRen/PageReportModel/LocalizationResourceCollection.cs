using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the collection of <see cref="LocalizationResource">LocalizationResources</see>. The key is a string containing the name of the culture.
	/// </summary>
	public sealed class LocalizationResourceCollection : IEnumerable<KeyValuePair<string, LocalizationResource>>
	{
		/// <summary>
		/// Collection of all resource to culture linkages contained within this object. The key is a string comprised of the localization name.
		/// </summary>
		private readonly Dictionary<string, LocalizationResource> _resources = new Dictionary<string, LocalizationResource>();
		/// <summary>
		/// Guards _resources so that the lookup and the add in the indexer happen as one step.
		/// </summary>
		private readonly object syncRoot = new object();

		internal LocalizationResourceCollection()
		{
		}

		/// <summary>
		/// Returns a <see cref="LocalizationResource"/> based on the culture provided.
		/// </summary>
		/// <remarks>If no resource exists for the culture yet, a new one is created and added to the collection.</remarks>
		public LocalizationResource this[string culture]
		{
			get
			{
				LocalizationResource resource;
				lock (syncRoot)
				{
					// A missing culture is created and stored on first read, so merely looking up
					// a culture grows the collection. A null culture throws from the dictionary.
					if (!_resources.TryGetValue(culture, out resource))
					{
						resource = new LocalizationResource();
						_resources.Add(culture, resource);
					}
				}
				// The returned resource is shared and locks itself, so it is used outside this
				// collection's lock.
				return resource;
			}
		}

		/// <summary>
		/// Gets the amount of records in the <see cref="LocalizationResourceCollection"/>.
		/// </summary>
		/// <value>The amount of records in the <see cref="LocalizationResourceCollection"/>.</value>
		internal int Count
		{
			get { return _resources.Count; }
		}

		IEnumerator<KeyValuePair<string, LocalizationResource>> IEnumerable<KeyValuePair<string, LocalizationResource>>.GetEnumerator()
		{
			// Enumerates the live dictionary without the lock, so an indexer call that creates a
			// culture during enumeration can invalidate the enumerator.
			return _resources.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator" /> object that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			// The non-generic enumerator forwards to the generic one, so both enumerate the same
			// dictionary.
			return ((IEnumerable<KeyValuePair<string, LocalizationResource>>)this).GetEnumerator();
		}

		internal void RemoveResource(string key)
		{
			lock (syncRoot)
			{
				_resources.Remove(key);
			}
		}
	}
}
