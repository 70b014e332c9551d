using System;
using System.Collections.Generic;
using System.Collections;


namespace Infragistics.Documents.Excel.CalcEngine
{
	// abstract array class. allows for calc engine to accomodate all sorts of array packaging techniques.
	public abstract class ArrayProxy : IEnumerable<ExcelCalcValue>
	{
		#region Member Variables
		private ExcelCalcValue owningValue;
		#endregion // Member Variables


		#region Abstract/base class members, overrides
		public abstract int GetLength(int dimension);
		internal abstract ExcelCalcValue GetValueHelper(ArrayValueContext valueContext);
		internal abstract ExcelCalcValue[,] ToArray();
		internal abstract ArrayProxy GetSubset(int firstRow, int firstColumn, int lastRow, int lastColumn);
		internal abstract IEnumerable<KeyValuePair<int, ExcelCalcValue>> GetIteratorHelper(int dimension, int index);
		internal abstract bool AreValuesReusable { get; }

		#endregion

		#region IEnumerable<ExcelCalcValue> implementation

		/// <summary>
		/// Yields column by column: all of x = 0 first, then x = 1. IterateValues walks row by row
		/// instead, so the two orders differ.
		/// </summary>
		IEnumerator<ExcelCalcValue> IEnumerable<ExcelCalcValue>.GetEnumerator()
		{
			// generator should yield all values
			int width = this.GetLength(0), height = this.GetLength(1);
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					yield return this[i, j];
				}
			}
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<ExcelCalcValue>)this).GetEnumerator();
		}

		#endregion

		#region Non-overridable, non-abstract members

		internal IEnumerable<KeyValuePair<int, ExcelCalcValue>> GetIterator(int dimension, int index)
		{
			IEnumerable<KeyValuePair<int, ExcelCalcValue>> enumerable = this.GetIteratorHelper(dimension, index);
			using (IEnumerator<KeyValuePair<int, ExcelCalcValue>> enumerator = enumerable.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// each worksheet row handles objecting to the reuse of value objects, by tracking references
					// this is a safeguard for all other slicing, by copying state.
					// In particular, this is for cached operand rows, which suffer because they don't have an associated cell.
					KeyValuePair<int, ExcelCalcValue> current = enumerator.Current;
					// Each yielded value gets the owner's calculation context before the caller
					// sees it, because values from cached operand rows have no cell to supply it.
					this.CopyStateToContainedValue(current.Value);
					yield return current;
				}
			}
			yield break;
		}

		/// <summary>
		/// Visits every cell row by row and passes its position. shouldIterateBlanks is not
		/// consulted here, so blanks are always visited.
		/// </summary>
		internal virtual void IterateValues(bool shouldIterateBlanks, Action<ExcelCalcValue, ArrayValueContext> valueCallback)
		{
			// common case uses the iterators specific to what kind of ArrayProxy we are dealing with.
			// specialized branches can be taken by subclasses like WorkheetColumn and WorksheetRow
			int width = this.GetLength(0);
			int height = this.GetLength(1);

			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					valueCallback(this[x, y], new ArrayValueContext(x, y));
		}

		internal void ThrowOutOfBoundsException()
		{
			throw new IndexOutOfRangeException(Utilities.GetString("LE_IndexOutOfRangeException_ArrayBounds"));
		}

		/// <summary>
		/// Does nothing while no owning value is set. Otherwise the value is changed in place, so
		/// shared value objects carry the latest owner's state.
		/// </summary>
		internal void CopyStateToContainedValue(ExcelCalcValue value)
		{
			if (this.owningValue == null)
				return;

			value.CalculationContext = this.owningValue.CalculationContext;

			// Only copy the IsDynamicReference if this area contains references.
			if (this.ContainsReferences)
				value.IsDynamicReference = this.owningValue.IsDynamicReference;
		}

		public ExcelCalcValue this[int x, int y]
		{
			get
			{
				return this.GetValue(new ArrayValueContext(x, y));
			}
		}

		/// <summary>
		/// Every indexed read goes through here so the owner's state is applied to the returned
		/// value.
		/// </summary>
		internal ExcelCalcValue GetValue(ArrayValueContext context)
		{
			ExcelCalcValue value = this.GetValueHelper(context);
			CopyStateToContainedValue(value);

			return value;
		}

		/// <summary>
		/// Decides whether IsDynamicReference is passed on to contained values. It is false unless
		/// a subclass overrides it.
		/// </summary>
		internal virtual bool ContainsReferences
		{
			get
			{
				return false;
			}
		}

		internal ExcelCalcValue OwningValue
		{
			get { return this.owningValue; }
			set { this.owningValue = value; }
		}
		#endregion // Non-overridable, non-abstract members
	}

	/// <summary>
	/// Position of a value within an array proxy. OwnerRow stays null unless the three-argument
	/// constructor is used.
	/// </summary>
	internal struct ArrayValueContext
	{
		public readonly WorksheetRow OwnerRow;
		public readonly int X;
		public readonly int Y;

		public ArrayValueContext(int x, int y)
		{
			this.OwnerRow = null;
			this.X = x;
			this.Y = y;
		}
		public ArrayValueContext(WorksheetRow ownerRow, int x, int y)
		{
			this.OwnerRow = ownerRow;
			this.X = x;
			this.Y = y;
		}
	}

	/// <summary>
	/// a CLR array containing cell values
	/// </summary>
	internal class CLRArrayProxy : ArrayProxy
	{
		#region Member Variables

		private ExcelCalcValue[,] array;

		#endregion // Member Variables

		#region Constructor
		/// <summary>
		/// Wraps one value as a 1 by 1 array.
		/// </summary>
		public CLRArrayProxy(ExcelCalcValue singleValue)
		{
			// ctor for single value arrays
			this.array = new ExcelCalcValue[,] { { singleValue } };
		}
		/// <summary>
		/// The array is kept as given and ToArray returns that same instance, so writes through
		/// either are visible to both.
		/// </summary>
		public CLRArrayProxy(ExcelCalcValue[,] array)
		{
			// ctor based on a c-style array
			this.array = array;
		}
		#endregion Constructor

		#region Base class overrides

		internal override bool AreValuesReusable
		{
			get { return false; }
		}

		/// <summary>
		/// Dimension 0 fixes the first index and walks the second, and dimension 1 does the
		/// reverse. The key is the position along the walked dimension. Any other dimension throws
		/// only when enumeration starts, not at the call.
		/// </summary>
		internal override IEnumerable<KeyValuePair<int, ExcelCalcValue>> GetIteratorHelper(int dimension, int index)
		{
			if (0 == dimension)
			{
				int count = this.array.GetLength(1); // length of the dimension we aren't slicing
				for (int i = 0; i < count; ++i) // iterate over one dimension
					yield return new KeyValuePair<int, ExcelCalcValue>(i, this.array[index, i]);
			}
			else if (1 == dimension)
			{
				int count = this.array.GetLength(0); // length of the dimension we aren't slicing
				for (int i = 0; i < count; ++i) // iterate over one dimension
					yield return new KeyValuePair<int, ExcelCalcValue>(i, this.array[i, index]);
			}
			else
			{
				this.ThrowOutOfBoundsException();
			}
			yield break;
		}

		public override int GetLength(int dimension)
		{
			return this.array.GetLength(dimension);
		}

		internal override ExcelCalcValue GetValueHelper(ArrayValueContext valueContext)
		{
			return this.array[valueContext.X, valueContext.Y];
		}
		internal override ExcelCalcValue[,] ToArray()
		{
			return this.array;
		}
		internal override ArrayProxy GetSubset(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			int subsetColumns = lastColumn - firstColumn + 1;
			int subsetRows = lastRow - firstRow + 1;

			ExcelCalcValue[,] subset = new ExcelCalcValue[subsetColumns, subsetRows];

			if (1 == subsetColumns)
			{
				for (int j = firstRow; j <= lastRow; j++)
					subset[0, j - firstRow] = this.array[firstColumn, j];
			}
			else if (1 == subsetRows)
			{
				for (int i = firstColumn; i <= lastColumn; i++)
					subset[i - firstColumn, 0] = this.array[i, firstRow];
			}
			else
			{
				for (int j = firstRow; j <= lastRow; j++)
					for (int i = firstColumn; i <= lastColumn; i++)
						subset[i - firstColumn, j - firstRow] = this.array[i, j];
			}

			return new CLRArrayProxy(subset);
		}
		#endregion // Base class overrides
	}
}
