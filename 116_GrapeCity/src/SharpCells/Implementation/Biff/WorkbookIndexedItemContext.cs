using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Workbook context with the index of the item (font, format, xf, style, sheet, name)
	/// a record serializer reads or writes. Built over another one, it reads that one's index.
	/// </summary>
	internal class WorkbookIndexedItemContext : WorkbookContext
	{
		public WorkbookIndexedItemContext(Context context) : base(context)
		{
			WorkbookIndexedItemContext other = context as WorkbookIndexedItemContext;
			if (other != null)
			{
				state = new Proxy(other);
			}
			else
			{
				state = new Impl();
			}
		}

		public int Index
		{
			get { return state.Index; }
			set { state.Index = value; }
		}

		/// <summary>
		/// The second index of a nested item, such as an external name within its book.
		/// </summary>
		public int Index2 { get; set; }

		State state;

		private abstract class State
		{
			public abstract int Index { get; set; }
		}

		private class Impl : State
		{
			int index = -1;

			public override int Index
			{
				get { return index; }
				set { index = value; }
			}
		}

		private class Proxy : State
		{
			readonly WorkbookIndexedItemContext wiic;

			public Proxy(WorkbookIndexedItemContext wiic)
			{
				this.wiic = wiic;
			}

			public override int Index
			{
				get { return wiic.Index; }
				set { throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 113, "Invalid usage of Index property in proxy Workbook Indexed Item Context")); }
			}
		}
	}
}
