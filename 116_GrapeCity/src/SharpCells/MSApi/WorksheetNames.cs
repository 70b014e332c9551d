/*
 * Presents the names scoped to one worksheet as a filtered view over the workbook's name
 * collection. Its enumerator walks the workbook list and skips entries whose SheetName differs
 * from the worksheet's name. Count, the indexers, IndexOf and Contains are all built on that walk,
 * so each is a linear scan. Adds prefix the name with the sheet name and an exclamation mark and
 * store it in the workbook collection, while Remove passes its argument through unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal class WorksheetNames : Names
	{
		WorkbookNames wbn;
		WorksheetData ws;

		public WorksheetNames(WorksheetData ws, WorkbookNames names)
			: base(ws.Workbook)
		{
			this.ws = ws;
			this.wbn = names;
		}

		public override int Count
		{
			get
			{
				int count = 0;
				// Counted by enumerating, since this sheet's names are not stored separately.
				IEnumerator it = GetEnumerator();
				while (it.MoveNext())
					count++;
				return count;
			}
		}

		public override Name this[int index]
		{
			get
			{
				foreach (DictionaryEntry entry in this)
				{
					// Counts down through this sheet's entries only; e.g. index 2 returns the
					// third name for this sheet, not the third in the workbook.
					if (index-- == 0)
					{
						return entry.Value as Name;
					}
				}
				throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Name", index));
			}
		}

		public override Name this[string name]
		{
			get
			{
				Name i = FindName(name);
				if (i == null)
					throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Name", name));
				return i;
			}
		}

		Name FindName(string name)
		{
			foreach (DictionaryEntry entry in this)
			{
				Name tmp = entry.Value as Name;
				// && binds tighter than ||, so this is (name and sheet match) or (local name
				// matches); every entry reaching here already belongs to this sheet, so the sheet
				// test always holds.
				if (tmp.TheName.ToLower(Workbook.CultureInfo) == name.ToLower(Workbook.CultureInfo) && tmp.SheetName == ws.Name || tmp.NameLocal.ToLower(Workbook.CultureInfo) == name.ToLower(Workbook.CultureInfo))
				{
					return tmp;
				}
			}
			return null;
		}

		public override Name Add(string name, string formula)
		{
			// The workbook collection receives e.g. Sheet1!Total for sheet Sheet1 and name Total,
			// and checks for duplicates there.
			return wbn.Add(ws.Name + "!" + name, formula);
		}

		public override Name Add(string name, Range range)
		{
			return wbn.Add(ws.Name + "!" + name, range);
		}

		internal override Name Add(string name, Formula formula)
		{
			return wbn.Add(ws.Name + "!" + name, formula);
		}

		public override int IndexOf(Name name)
		{
			int index = 0;
			foreach (DictionaryEntry entry in this)
			{
				Name tmp = entry.Value as Name;
				// Wrappers are created anew on each enumeration, so besides reference equality a
				// match on both name and sheet counts.
				if (tmp == name || (tmp != null && name != null && tmp.TheName == name.TheName && tmp.SheetName == name.SheetName))
				{
					return index;
				}
				++index;
			}
			return -1;
		}

		internal class Enumerator : IEnumerator, IDictionaryEnumerator
		{
			WorkbookNames names;
			string sheetName;
			IDictionaryEnumerator wbnEnumerator;

			public Enumerator(WorkbookNames names, string sheetName)
			{
				this.names = names;
				this.wbnEnumerator = (IDictionaryEnumerator)names.GetEnumerator();
				this.sheetName = sheetName;
			}

			#region IDictionaryEnumerator Members

			public object Key
			{
				get { return wbnEnumerator.Key; }
			}

			public object Value
			{
				get { return wbnEnumerator.Value; }
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Key, Value); }
			}

			#endregion

			#region IEnumerator Members

			public void Reset()
			{
				wbnEnumerator.Reset();
			}

			public object Current
			{
				// Returns the workbook enumerator's boxed DictionaryEntry.
				get { return wbnEnumerator.Current; }
			}

			public bool MoveNext()
			{
				if (wbnEnumerator.MoveNext())
				{
					// Skips entries for other sheets; true is returned only when positioned on an
					// entry for this sheet.
					while (((Name)wbnEnumerator.Entry.Value).SheetName != sheetName)
					{
						if (!wbnEnumerator.MoveNext())
						{
							return false;
						}
					}
					return true;
				}
				return false;
			}
			#endregion
		}
		public override IEnumerator GetEnumerator()
		{
			return new Enumerator(wbn, ws.Name);
		}

		internal class LinearEnumerator : IEnumerator
		{
			System.Collections.IDictionaryEnumerator enumerator;

			public LinearEnumerator(System.Collections.IDictionaryEnumerator enumerator)
			{
				this.enumerator = enumerator;
			}

			#region IEnumerator Members

			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				// Returns the Name value rather than the entry, so linear enumeration yields names
				// directly.
				get { return enumerator.Value; }
			}

			#endregion

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
		}

		public override IEnumerator GetLinearEnumerator()
		{
			return new LinearEnumerator((IDictionaryEnumerator)this.GetEnumerator());
		}

		public override void Remove(string name)
		{
			// The argument is matched exactly against workbook keys with no sheet prefix added, so
			// removal is not limited to this sheet's names.
			wbn.Remove(name);
		}

		public override bool Contains(string name)
		{
			return FindName(name) != null;
		}
	}
}
