/*
 * Presents a PDF dictionary as a string-keyed dictionary of AttrCollection values. String keys
 * become PdfName on the way in and come back with AsString on the way out. Reads cast each stored
 * object with as, so an entry whose value is not an AttrCollection shows up as null rather than
 * throwing. The Values view and both enumerators wrap the underlying dictionary's own collections
 * instead of copying them, and every write goes straight to that same dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class AttrDictionary : PdfDictWrapper, IDictionary<string, AttrCollection>, ICollection<KeyValuePair<string, AttrCollection>>, IEnumerable<KeyValuePair<string, AttrCollection>>, IEnumerable
	{
		internal AttrDictionary(IPdfDict dict)
			: base(dict)
		{
		}

		/// <summary>
		/// Passes every entry of dict through AttrCollection.Wrap, discards the results and returns
		/// the outer wrapper; an empty dict skips the loop. The keys are copied into a list first,
		/// so the loop does not enumerate the live key collection while Wrap works on the same
		/// dict.
		/// </summary>
		internal static AttrDictionary Wrap(EldeRaDocument document, IPdfDict dict)
		{
			AttrDictionary attrDictionary = new AttrDictionary(dict);
			if (dict.Count() > 0)
			{
				IList<PdfName> list = dict.Dict.Keys.ToList();
				foreach (PdfName item in list)
				{
					AttrCollection.Wrap(document, dict, item);
				}
			}
			return attrDictionary;
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			// A merge copy starts as a wrapper around a null dictionary.
			return new AttrDictionary(null);
		}

		AttrCollection IDictionary<string, AttrCollection>.this[string key]
		{
			get
			{
				// A stored value that is not an AttrCollection reads back as null.
				return (object)m_PdfObject.Get<IPdfObject>(PdfName.GetOrCreate(key), true) as AttrCollection;
			}
			set
			{
				m_PdfObject.Set(PdfName.GetOrCreate(key), (IPdfObject)value);
			}
		}

		ICollection<string> IDictionary<string, AttrCollection>.Keys => new PdfNameStringCollection(m_PdfObject.Dict.Keys);

		ICollection<AttrCollection> IDictionary<string, AttrCollection>.Values => new ValueCollection2(m_PdfObject.Dict.Values);

		int ICollection<KeyValuePair<string, AttrCollection>>.Count => m_PdfObject.Count();

		bool ICollection<KeyValuePair<string, AttrCollection>>.IsReadOnly => false;

		void IDictionary<string, AttrCollection>.Add(string key, AttrCollection value)
		{
			// Unlike the indexer setter, which goes through Set, this writes to Dict directly and
			// then raises the Changed flag itself.
			m_PdfObject.Dict.Add(PdfName.GetOrCreate(key), (IPdfObject)value);
			m_PdfObject.Changed = true;
		}

		void ICollection<KeyValuePair<string, AttrCollection>>.Add(KeyValuePair<string, AttrCollection> item)
		{
			m_PdfObject.Dict.Add(PdfName.GetOrCreate(item.Key), (IPdfObject)item.Value);
			m_PdfObject.Changed = true;
		}

		void ICollection<KeyValuePair<string, AttrCollection>>.Clear()
		{
			m_PdfObject.Clear();
		}

		bool ICollection<KeyValuePair<string, AttrCollection>>.Contains(KeyValuePair<string, AttrCollection> item)
		{
			// Whole-pair comparison is not offered; only key lookups through ContainsKey are.
			throw new NotSupportedException();
		}

		bool IDictionary<string, AttrCollection>.ContainsKey(string key)
		{
			return m_PdfObject.Dict.ContainsKey(PdfName.GetOrCreate(key));
		}

		void ICollection<KeyValuePair<string, AttrCollection>>.CopyTo(KeyValuePair<string, AttrCollection>[] array, int index)
		{
			// There is no bounds check, so the array must have room for every entry starting at
			// index, or the write throws IndexOutOfRangeException. Values that are not
			// AttrCollection are copied as null.
			foreach (KeyValuePair<PdfName, IPdfObject> item in m_PdfObject.Dict)
			{
				array[index] = new KeyValuePair<string, AttrCollection>(item.Key.AsString(), (object)item.Value as AttrCollection);
				index++;
			}
		}

		bool IDictionary<string, AttrCollection>.Remove(string key)
		{
			return m_PdfObject.Remove(PdfName.GetOrCreate(key));
		}

		bool ICollection<KeyValuePair<string, AttrCollection>>.Remove(KeyValuePair<string, AttrCollection> item)
		{
			throw new NotSupportedException();
		}

		bool IDictionary<string, AttrCollection>.TryGetValue(string key, out AttrCollection value)
		{
			// Looks the key up through AttrCollection.Wrap with no document, and reports success
			// only when that call returned a non-null collection.
			value = AttrCollection.Wrap(null, m_PdfObject, PdfName.GetOrCreate(key));
			return value != null;
		}

		IEnumerator<KeyValuePair<string, AttrCollection>> IEnumerable<KeyValuePair<string, AttrCollection>>.GetEnumerator()
		{
			return new PairEnumerator(m_PdfObject.Dict.GetEnumerator());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new PairEnumerator(m_PdfObject.Dict.GetEnumerator());
		}

		/// <summary>
		/// Live view over the dictionary's values: every operation forwards to the wrapped
		/// collection, casting AttrCollection to IPdfObject on the way in.
		/// </summary>
		private class ValueCollection2 : ICollection<AttrCollection>, IEnumerable<AttrCollection>, IEnumerable
		{
			public readonly ICollection<IPdfObject> items;

			public ValueCollection2(ICollection<IPdfObject> items)
			{
				this.items = items;
			}

			public int Count => this.items.Count;

			public bool IsReadOnly => this.items.IsReadOnly;

			public void Add(AttrCollection item)
			{
				this.items.Add((IPdfObject)item);
			}

			public void Clear()
			{
				this.items.Clear();
			}

			public bool Contains(AttrCollection item)
			{
				return this.items.Contains((IPdfObject)item);
			}

			public void CopyTo(AttrCollection[] array, int index)
			{
				foreach (IPdfObject item in this.items)
				{
					// Entries that are not AttrCollection still take a slot, as null, so positions
					// in the array match the source order and count.
					if ((object)item is AttrCollection attrCollection)
					{
						array[index] = attrCollection;
					}
					else
					{
						array[index] = null;
					}
					index++;
				}
			}

			public bool Remove(AttrCollection item)
			{
				return this.items.Remove((IPdfObject)item);
			}

			public IEnumerator<AttrCollection> GetEnumerator()
			{
				return new ValueEnumerator(this.items.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new ValueEnumerator(this.items.GetEnumerator());
			}

			private class ValueEnumerator : IDisposable, IEnumerator<AttrCollection>, IEnumerator
			{
				public readonly IEnumerator<IPdfObject> source;

				private AttrCollection current;

				public ValueEnumerator(IEnumerator<IPdfObject> source)
				{
					this.source = source;
				}

				public AttrCollection Current => this.current;

				object IEnumerator.Current => this.current;

				public void Dispose()
				{
				}

				/// <summary>
				/// The cast result is stored for values of any type, so a value that is not an
				/// AttrCollection becomes null.
				/// </summary>
				public bool MoveNext()
				{
					bool result = this.source.MoveNext();
					this.current = ((object)this.source.Current as AttrCollection);
					return result;
				}

				public void Reset()
				{
					this.source.Reset();
					this.current = null;
				}
			}
		}

		/// <summary>
		/// Converts each PdfName/IPdfObject pair into a string/AttrCollection pair only as it is
		/// reached, so nothing is converted ahead of enumeration.
		/// </summary>
		private class PairEnumerator : IDisposable, IEnumerator<KeyValuePair<string, AttrCollection>>, IEnumerator
		{
			public IEnumerator<KeyValuePair<PdfName, IPdfObject>> source;

			private KeyValuePair<string, AttrCollection> current;

			public PairEnumerator(IEnumerator<KeyValuePair<PdfName, IPdfObject>> source)
			{
				this.source = source;
			}

			public KeyValuePair<string, AttrCollection> Current => this.current;

			object IEnumerator.Current => this.current;

			public void Dispose()
			{
			}

			public bool MoveNext()
			{
				bool result = this.source.MoveNext();
				// The source's Current is read only when MoveNext has just returned true. Past the
				// end, a dictionary enumerator would yield a default pair with a null key.
				if (result)
				{
					KeyValuePair<PdfName, IPdfObject> current = this.source.Current;
					this.current = new KeyValuePair<string, AttrCollection>(current.Key.AsString(), (object)current.Value as AttrCollection);
				}
				return result;
			}

			public void Reset()
			{
				this.source.Reset();
				// Clearing the cached pair stops Current from still showing the last element after
				// a reset.
				this.current = default(KeyValuePair<string, AttrCollection>);
			}
		}
	}
}
