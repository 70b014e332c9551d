/*
 * Presents the workbook's window records as an enumerable collection, creating a new
 * WorkbookWindow wrapper on each index access or enumeration step. Wrappers share the underlying
 * record, so edits through any of them reach the workbook, and each carries this collection so
 * that it can reach the workbook's window and sheet lists.
 */
namespace GrapeCity.SharpCells.MSApi
{
	using Impl = GrapeCity.SharpCells.Implementation;

	#region WorkbookWindows

	internal class WorkbookWindows : System.Collections.IEnumerable
	{
		private readonly Impl.WorkbookData workbook;

		public WorkbookWindows(Impl.WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		#region Array operations

		public int Count
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return workbook.Windows.Count; }
		}

		public WorkbookWindow this[int index]
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return new WorkbookWindow((Impl.Window1Data)workbook.Windows[index], this); }
		}

		#endregion

		public Impl.WorkbookData Workbook
		{
			get { return this.workbook; }
		}

		#region IEnumerable interface

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : System.Collections.IEnumerator
		{
			private readonly WorkbookWindows windows;
			System.Collections.IEnumerator parent;

			public Enumerator(WorkbookWindows windows)
			{
				this.windows = windows;
				parent = windows.Workbook.Windows.GetEnumerator();
			}

			public void Reset()
			{
				parent.Reset();
			}

			public object Current
			{
				// Wraps the current record anew on every read of Current.
				get { return new WorkbookWindow((Impl.Window1Data)parent.Current, windows); }
			}

			public bool MoveNext()
			{
				return parent.MoveNext();
			}
		}

		#endregion
	}

	#endregion
}
