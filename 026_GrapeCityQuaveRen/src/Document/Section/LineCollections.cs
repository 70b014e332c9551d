/*
 * A List of reference-type lines whose ToString prints a tab-indented count line followed by each
 * line's own text, with no separator between them. The vertical and horizontal collections only
 * fix the element type.
 */
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.QuaveRen.Document.Section
{
    internal class LineCollection<T> : List<T>
        where T : class
    {
        public LineCollection(int capacity)
            : base(capacity) { }

        /// <summary>
        /// With no lines, the result is only the count line, Line Count: 0.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("\tLine Count: {0}\r\n", Count);
            this.ForEach(delegate(T line)
            {
                sb.AppendFormat("{0}", line.ToString());
            });
            return sb.ToString();
        }
    }

    internal class VerticalLineCollection : LineCollection<VerticalLine>
    {
        public VerticalLineCollection(int capacity)
            : base(capacity) { }
    
    }

    internal class HorizontalLineCollection : LineCollection<HorizontalLine>
    {
        public HorizontalLineCollection(int capacity)
            : base(capacity) { }
    }
}
