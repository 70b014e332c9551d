/*
 * Combines a two-level sparse grid, whose rows are sparse arrays created on first non-null write
 * and dropped once emptied by a null write, with a structured object that always reports itself as
 * undefined. That object carries a name or id, an optional workbook name and up to two column
 * names, and returns fixed values for range, header and totals rows.
 */
using System;
namespace GrapeCity.CalcEngine
{
    internal sealed class SparseMatrix<T> : SparseArray<SparseArray<T>> where T : IEquatable<T>
    {
		public T this[int row, int column]
        {
            get
            {
				SparseArray<T> a = this[row];
				// A row that was never allocated reads as default(T) without creating it.
				return a == null ? default(T) : a[column];
            }
            set
            {
				SparseArray<T> sparseArray = this[row];
				if (sparseArray == null)
				{
					// Writing null into a missing row returns early, so clearing cells never
					// allocates rows.
					if (object.Equals(value, null))
						return;
					this[row] = (sparseArray = new SparseArray<T>());
				}
				sparseArray[column] = value;
				// After a null write, a row whose DataLength is zero is removed, so empty rows do
				// not linger.
				if ((object)value == null && sparseArray.DataLength == 0)
                {
					this[row] = null;
				}
            }
        }
	}
	internal class UndefinedStructuredObject : IStructuredObject, IEquatable<IStructuredObject>
    {
		public uint Id {
			get;
			set;
		}

		public string Column1 {
			get;
			set;
		}

		public string Column2 {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		public string WorkbookName {
			get;
			private set;
		}

		public RangeReference Range {
			get {
				return RangeReference.EmptyInternal;
			}
		}

		public int HeaderRowCount {
			get {
				return 1;
			}
		}

		public int TotalsRowCount {
			get {
				return 1;
			}
		}

		public IReferenceSource ReferenceSource {
			get {
				return null;
			}
		}

		public UndefinedStructuredObject(string name, string refSource = null)
		{
			Name = name;
			WorkbookName = refSource;
		}

		public UndefinedStructuredObject(uint id, string refSource = null)
		{
			Id = id;
			WorkbookName = refSource;
		}

        public IStructuredObject GetReplacedStructuredObj()
		{
			return null;
		}

        /// <summary>
        /// Name and both column names must match case-insensitively, and a null column only matches
        /// null; Id and WorkbookName are not compared.
        /// </summary>
        public bool Equals(IStructuredObject other)
		{
			UndefinedStructuredObject undefinedStructuredObject = other as UndefinedStructuredObject;
			if (undefinedStructuredObject != null && CoreRT.EqualsOrdinalIgnoreCase(Name, undefinedStructuredObject.Name))
			{
				string a = Column1;
				string b = undefinedStructuredObject.Column1;
				if (a == null && b == null || (a != null && b != null && CoreRT.EqualsOrdinalIgnoreCase(a, b)))
				{
					a = Column2;
					b = undefinedStructuredObject.Column2;
					if (a == null && b == null || (a != null && b != null && CoreRT.EqualsOrdinalIgnoreCase(a, b)))
						return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Column1 is checked first, so if both columns share a name the result is 0.
        /// </summary>
        public int GetColumnId(string columnName)
		{
			if (Column1 != null && CoreRT.EqualsOrdinalIgnoreCase(columnName, Column1))
				return 0;
			if (Column2 != null && CoreRT.EqualsOrdinalIgnoreCase(columnName, Column2))
				return 1;
			return -1;
		}

        public int GetColumnIndex(int id)
		{
			return id;
		}

        /// <summary>
        /// Any id other than 0, such as 1 or 5, returns Column2.
        /// </summary>
        public string GetColumnName(int id)
		{
			switch (id)
			{
				case 0:
					return Column1;
				default:
					return Column2;
			}
		}

        public bool IsUndefined()
		{
			return true;
		}

        /// <summary>
        /// As in GetColumnName, every index except 0 writes Column2.
        /// </summary>
        public void SetColumnName(int index, string columnName)
        {
			switch (index)
			{
				case 0:
					Column1 = columnName;
					break;
				default:
					Column2 = columnName;
					break;
			}
		}
	}
}
