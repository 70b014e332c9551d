/*
 * Wraps one SpanChain as a single line of values and forwards each edit or read to that chain.
 * LineList uses each line as a column indexed by row.
 */
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class Line2
    {
        private SpanChain chain = new SpanChain();
        private LineList owner;

        public LineList Owner
        {
            get
            {
                return owner;
            }
            private set
            {
                owner = value;
            }
        }

        public Line2(LineList owner)
        {
            // Gives the chain its back-reference to this line before any value is stored.
            chain.Line = this;
            this.owner = owner;
            this.Owner = owner;
        }

        internal void Clear()
        {
            chain.Clear();
        }

        internal void DeleteRange(int start, int count)
        {
            chain.DeleteSpanRange(start, count);
        }

        internal void DeleteAndShift(int start, int count)
        {
            chain.DeleteAndShiftSpans(start, count);
        }

        internal object ReadValue(int index)
        {
            return chain.ReadItem(index);
        }

        internal void InsertGap(int start, int count)
        {
            chain.InsertSpanGap(start, count);
        }

        internal void WriteValue(int index, object value)
        {
            chain.WriteItem(index, value);
        }

        /// <summary>
        /// Returns the chain's exclusive end: 0 when empty, otherwise one past the highest index
        /// the last run covers.
        /// </summary>
        internal int GetLastIndex()
        {
            return chain.LastIndex();
        }
    }
}
