/*
 * Provides a list of line objects whose text form is a count header followed by each line's own
 * text. The vertical and horizontal subclasses only fix the element type and pass the capacity
 * through.
 */
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.QuaveRen
{
	internal class LineCollection<T> : List<T>
		where T : class
	{
		public LineCollection(int capacity)
			: base( capacity )
		{
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.AppendFormat("\tLine Count: {0}\r\n", this.Count);
			// Appends each line with no separator, so any line breaks between entries must come
			// from the line's own ToString.
			base.ForEach(delegate(T line) { sb.AppendFormat("{0}", line.ToString()); });

			return sb.ToString();
		}
	}

	internal class VerticalLineCollection : LineCollection<VerticalLine>
	{
		public VerticalLineCollection(int capacity)
			: base( capacity )
		{
		}
	}

	internal class HorizontalLineCollection : LineCollection<HorizontalLine>
	{
		public HorizontalLineCollection(int capacity)
			: base( capacity )
		{
		}
	}
}
