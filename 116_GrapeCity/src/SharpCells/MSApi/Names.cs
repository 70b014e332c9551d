/*
 * Abstract base for a workbook's defined-name collection. It keeps only the workbook passed to the
 * constructor and leaves lookup by index or name, adding from text, a range or a parsed formula,
 * removal and enumeration to subclasses.
 */
using System;
using System.Collections;

using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal abstract class Names : IEnumerable
	{
		private WorkbookData wb;
		public abstract int Count { get; }
		public abstract Name this[int index] { get; }
		public abstract Name this[string name] { get; }
		public abstract Name Add(string name, string formula);
		public abstract Name Add(string name, Range range);
		internal abstract Name Add(string name, Formula formula);

		public abstract int IndexOf(Name name);
		public abstract IEnumerator GetEnumerator();
		public abstract IEnumerator GetLinearEnumerator();
		public abstract void Remove(string name);
		public abstract bool Contains(string name);
		public Names(WorkbookData workbook)
		{
			wb = workbook;
		}

		public WorkbookData Workbook
		{
			get { return wb; }
		}
	}
}
