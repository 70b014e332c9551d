/*
 * Exposes the workbook's defined names, held in a SortedList keyed by name string, through the
 * Names API. Every read wraps the stored implementation Name in a new API Name bound to the same
 * list and workbook, so wrappers are never cached and IndexOf compares by name rather than by
 * reference. Adds either parse a formula or take one as given, then store the implementation
 * object under the wrapper's name and return the wrapper. Lookups by string scan the list
 * case-insensitively, while Remove and IndexOf match keys exactly, and both enumerators walk the
 * list in sorted key order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal class WorkbookNames : Names
	{
		/// <summary>
		/// The same list object as the workbook data's Names, so additions and removals here are
		/// seen by every other view of the workbook's names.
		/// </summary>
		SortedList names;

		public WorkbookNames(WorkbookData wb)
			: base(wb)
		{
			this.names = wb.Names;
		}

		#region Overrides
		public override int Count
		{
			get { return names.Count; }
		}

		public override Name this[int index]
		{
			// Position follows SortedList key order, so indexes shift when a name is added or
			// removed ahead of them.
			get { return new Name((GrapeCity.SharpCells.Implementation.Name)names.GetByIndex(index), names, Workbook); }
		}

		public override Name this[string name]
		{
			get
			{
				Name n = FindName(name);
				if (n == null)
					throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Name", name));
				return n;
			}
		}

		Name FindName(string name)
		{
			foreach (DictionaryEntry de in names)
			{
				Name tmp = new Name(de.Value as GrapeCity.SharpCells.Implementation.Name, names, Workbook);
				// Matches either the name or its local form, comparing both lowercased with the
				// workbook culture; the first hit in sorted key order wins.
				if (tmp.TheName.ToLower(Workbook.CultureInfo) == name.ToLower(Workbook.CultureInfo) || tmp.NameLocal.ToLower(Workbook.CultureInfo) == name.ToLower(Workbook.CultureInfo))
				{
					return tmp;
				}
			}
			return null;
		}

		public override Name Add(string name, string formula)
		{
			GrapeCity.SharpCells.Implementation.Name tmp = new GrapeCity.SharpCells.Implementation.Name(Workbook.Names);
			tmp.TheName = name;
			tmp.Formula = Formula.Parse(formula, Workbook, null, ReferenceStyle.A1, 0, 0);
			Name nm = new Name(tmp, names, Workbook);
			// SortedList.Add throws ArgumentException when the key already exists, so a duplicate
			// leaves the list unchanged; the key is taken from the wrapper's TheName, not directly
			// from the argument.
			names.Add(nm.TheName, tmp);
			return nm;
		}

		public override Name Add(string name, Range range)
		{
			GrapeCity.SharpCells.Implementation.Name tmp = new GrapeCity.SharpCells.Implementation.Name(Workbook.Names);
			tmp.TheName = name;
			// The range is turned into formula text by prefixing its address with "=", then parsed
			// in A1 style like the string overload.
			string f = "=" + range.Address(true, true, ReferenceStyle.A1, true, null);
			tmp.Formula = Formula.Parse(f, Workbook, null, ReferenceStyle.A1, 0, 0);
			Name nm = new Name(tmp, names, Workbook);
			names.Add(nm.TheName, tmp);
			return nm;
		}

		internal override Name Add(string name, Formula formula)
		{
			var tmp = new GrapeCity.SharpCells.Implementation.Name(Workbook.Names);
			tmp.TheName = name;
			// The formula object is stored without any parsing.
			tmp.Formula = formula;
			var nm = new Name(tmp, names, Workbook);
			names.Add(nm.TheName, tmp);
			return nm;
		}

		/// <summary>
		/// Compares stored keys against the passed wrapper's name, since the indexers hand out new
		/// wrappers over the stored implementation values.
		/// </summary>
		public override int IndexOf(Name name)
		{
			int index = 0;
			foreach (DictionaryEntry de in names)
			{
				// Ordinal, case-sensitive comparison against the stored key; a null argument walks
				// the whole list and ends with -1.
				if (name != null && string.Equals(de.Key as string, name.TheName))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Yields DictionaryEntry values whose Value is a fresh API Name; WorksheetNames casts
		/// GetEnumerator's result to IDictionaryEnumerator and reads these entries.
		/// </summary>
		class Enumerator : IDictionaryEnumerator
		{
			WorkbookNames wbn;
			IDictionaryEnumerator parent;

			public Enumerator(WorkbookNames wbn)
			{
				this.wbn = wbn;
				parent = wbn.names.GetEnumerator();
			}

			public void Reset()
			{
				parent.Reset();
			}

			public object Current
			{
				get { return Entry; }
			}

			public bool MoveNext()
			{
				return parent.MoveNext();
			}

			public object Key
			{
				get { return parent.Key; }
			}

			public object Value
			{
				get { return new Name((GrapeCity.SharpCells.Implementation.Name)parent.Value, wbn.names, wbn.Workbook); }
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Key, Value); }
			}
		}

		/// <summary>
		/// Get an enumerator that can be used to iterate through the collection.
		/// </summary>
		/// <returns> An System.Collections.IEnumerator interface that can be used to iterate through the collection.</returns>
		public override IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Yields the API Name wrappers alone, without keys, in the same sorted order.
		/// </summary>
		class WbnEnumerator : IEnumerator
		{
			WorkbookNames wbNames;
			IDictionaryEnumerator enumerator;

			public WbnEnumerator(WorkbookNames wbNames)
			{
				this.enumerator = wbNames.names.GetEnumerator();
				this.wbNames = wbNames;
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				get
				{
					return new Name((GrapeCity.SharpCells.Implementation.Name)enumerator.Value, wbNames.names, wbNames.Workbook);
				}
			}
		}

		/// <summary>
		/// Get an enumerator that can be used to iterate through the collection.
		/// </summary>
		/// <returns> An System.Collections.IEnumerator interface that can be used to iterate through the collection.</returns>
		public override IEnumerator GetLinearEnumerator()
		{
			return new WbnEnumerator(this);
		}

		public override void Remove(string name)
		{
			// Removes by exact key; SortedList leaves itself unchanged for a key it does not hold,
			// so an unmatched or differently cased name is a silent no-op.
			names.Remove(name);
		}

		public override bool Contains(string name)
		{
			// Uses the case-insensitive search, so Contains can be true for a name that Remove
			// would not match by key.
			return FindName(name) != null;
		}

		#endregion
	}
}
