using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Worksheet context with the index of the item (hyperlink, drawing object, format condition)
	/// a record serializer writes. Built over another one, it reads that one's index.
	/// </summary>
	internal class WorksheetIndexedItemContext : WorksheetContext
	{
		public WorksheetIndexedItemContext(Context context) : base(context)
		{
			WorksheetIndexedItemContext other = context as WorksheetIndexedItemContext;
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
			readonly WorksheetIndexedItemContext wiic;

			public Proxy(WorksheetIndexedItemContext wiic)
			{
				this.wiic = wiic;
			}

			public override int Index
			{
				get { return wiic.Index; }
				set { throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 113, "Invalid usage of Index property in proxy Worksheet Indexed Item Context")); }
			}
		}
	}
}
