/*
 * A metadata entry that is also a collection of entries grouped by ID, where several entries may
 * share one ID. Adding appends to that ID's list, the indexer reads the first entry for an ID, and
 * enumeration flattens all lists. Setting LayoutArea also pushes the area to every entry held at
 * that moment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal sealed class MetadataDictionary : LayoutAreaEntry, IMetadataDictionary, IMetadataDictionaryEntry, IMetadataEntry, IEnumerable<IMetadataDictionaryEntry>, IEnumerable
	{
		public const string TOC = ".TOC";

		public const string BookmarksMap = ".Bookmarks";

		public const string TooltipMap = ".Tooltips";

		public const string InteractivityMap = ".Interactivity";

		public const string Root = ".Root";

		public const string BeginSection = ".BeginSection";

		public const string EndSection = ".EndSection";

		/// <summary>
		/// Each ID maps to its entries in insertion order.
		/// </summary>
		private readonly IDictionary<string, IList<IMetadataDictionaryEntry>> _dictionary = new Dictionary<string, IList<IMetadataDictionaryEntry>>();

		internal MetadataDictionary(string id, string name, ILayoutArea layoutArea)
			: base(id, name, layoutArea)
		{
		}

		/// <summary>
		/// Uses the id as the name as well.
		/// </summary>
		internal MetadataDictionary(string id, ILayoutArea layoutArea)
			: base(id, id, layoutArea)
		{
		}

		public void Add(IMetadataDictionaryEntry entry)
		{
			if (entry == null)
			{
				throw new System.ArgumentNullException("entry");
			}
			AddEntry(entry);
		}

		public IMetadataDictionaryEntry this[string id]
		{
			get
			{
				if (id == null)
				{
					throw new System.ArgumentNullException("id");
				}
				if (!_dictionary.TryGetValue(id, out IList<IMetadataDictionaryEntry> value))
				{
					return null;
				}
				// An unknown id gives null rather than throwing.
				return value.FirstOrDefault();
			}
			set
			{
				if (value == null)
				{
					// Assigning null removes every entry stored under that id.
					_dictionary.Remove(id);
					return;
				}
				// The entry's own ID must match the index, since AddEntry files it under entry.ID.
				if (id != value.ID)
				{
					throw new System.InvalidOperationException();
				}
				// Assignment appends rather than replaces, so earlier entries under the ID stay
				// and the getter still returns the first one.
				AddEntry(value);
			}
		}

		public int Count
		{
			get
			{
				// Counts distinct IDs, not entries: two entries under ".Root" plus one under
				// ".TOC" give 2.
				return _dictionary.Count;
			}
		}

		public IEnumerator<IMetadataDictionaryEntry> GetEnumerator()
		{
			return GetEntries().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private IEnumerable<IMetadataDictionaryEntry> GetEntries()
		{
			return _dictionary.Values.SelectMany((IList<IMetadataDictionaryEntry> list) => list, (IList<IMetadataDictionaryEntry> list, IMetadataDictionaryEntry entry) => entry);
		}

		public override ILayoutArea LayoutArea
		{
			get
			{
				return base.LayoutArea;
			}
			set
			{
				base.LayoutArea = value;
				// Only entries held now receive the area; AddEntry does not set it on entries
				// added later.
				foreach (IMetadataDictionaryEntry entry in GetEntries())
				{
					entry.LayoutArea = value;
				}
			}
		}

		private void AddEntry(IMetadataDictionaryEntry entry)
		{
			if (_dictionary.TryGetValue(entry.ID, out IList<IMetadataDictionaryEntry> value))
			{
				value.Add(entry);
			}
			else
			{
				_dictionary.Add(entry.ID, new List<IMetadataDictionaryEntry> { entry });
			}
		}
	}
}
