/*
 * Abstract base for a workbook's collection of defined names. Subclasses supply the count, lookup
 * by position or by name, adding from formula text, a range or a parsed expression, removal, and
 * two enumerators, while this class only keeps the workbook given at construction and returns it
 * through Workbook.
 */
using GrapeCity.SharpCells.MSApi;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal abstract class NameCollection : System.Collections.IEnumerable
	{
		private GrapeCity.SharpCells.Implementation.WorkbookData workbook;

		public abstract int Count{get;}
		public abstract Name this[int index]{get;}
		public abstract Name this[string name]{get;}
		public abstract Name Add(string name, string formula);
		public abstract Name Add(string name, Range range);
		internal abstract Name Add(string name, FormulaExpression formula);
		public abstract int IndexOf(Name name);
		public abstract System.Collections.IEnumerator GetEnumerator();
		public abstract System.Collections.IEnumerator GetLinearEnumerator();
		public abstract void Remove(string name);
		public abstract bool Contains(string name);

		public NameCollection(GrapeCity.SharpCells.Implementation.WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public GrapeCity.SharpCells.Implementation.WorkbookData Workbook
		{
			get
			{
				return workbook;
			}
		}
	}
}
