using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Represents localization resource - a collection of localized values for particular CultureInfo.</summary>
	public sealed class LocalizationResource
	{
		/// <summary>
		/// Keys are full resource names built with KeyFormat, such as "Title.Value" for item
		/// "Title" and property "Value". Adding a key that already exists replaces its value.
		/// </summary>
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
		private readonly object syncRoot = new object();

		/// <summary>
		/// Joins an item name and a property name with a dot. With an empty property it gives the
		/// item prefix, such as "Title.", and the trailing dot stops "Title2.Value" from matching
		/// item "Title".
		/// </summary>
		public static readonly string KeyFormat = "{0}.{1}";

		#region Resource storage

		internal LocalizationResource()
		{
		}

		/// <summary>Gets resource that corresponds to localization parameter.</summary>
		/// <param name="key">Resource name is collection of parameters divided with ".". Parameters set up by client.</param>
		public string GetResourceValue(string key)
		{
			lock ( syncRoot )
			{
				string value;
				// A missing key gives null instead of throwing.
				return _values.TryGetValue(key, out value) ? value : null;
			}
		}

		/// <summary>Adds new resource to the culture's resource collection.</summary>
		/// <param name="key">Resource name is collection of parameters divided with ".". Parameters set up by client.</param>
		/// <param name="value">Localized string value.</param>
		public void AddResourceValue(string key, string value)
		{
			lock ( syncRoot )
			{
				_values[key] = value;
			}
		}

		#endregion

		/// <summary>Gets resources by prefix. An item's prefix is ItemName.ItemProperty.</summary>
		/// <param name="itemName">Report item name.</param>
		/// <returns>Resources that correspond to this report item and its properties.</returns>
		public IEnumerable<KeyValuePair<string, string>> GetResourcesByItemName( string itemName )
		{
			// The prefix match is case-sensitive, so item names must match exactly.
			lock ( syncRoot )
				return _values.Where(
					x => x.Key.StartsWith( string.Format( KeyFormat, itemName, string.Empty ), StringComparison.InvariantCulture ) ).ToList();
		}

		/// <summary>Removes resource.</summary>
		/// <param name="key">Resource name is collection of parameters divided with ".". Parameters set up by client.</param>
		public void RemoveResourceValue( string key )
		{
			// Removing a key that is not present does nothing.
			lock ( syncRoot )
				_values.Remove( key );
		}

		internal int Count
		{
			get
			{
				return _values.Count;
			}
		}

		internal IEnumerable<KeyValuePair<string, string>> Data
		{
			get { return _values; }
		}
	}
}
