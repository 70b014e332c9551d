/*
 * Gathers error messages as strings and joins them into one block of text on demand.
 */
namespace DataDynamics.EvviRio.Decoder
{
    using System.Collections.Specialized;
    using System.Text;

    internal class HTMLErrorCollection : StringCollection
    {
        internal HTMLErrorCollection()
        {
        }

        internal void Add(string error)
        {
            base.Add(error);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            int count = this.Count;
            for (int i = 0; i < count; i++)
            {
                // Each message gets a CRLF in front, so the text starts with a line break; with no
                // messages the result is empty.
                builder.Append("\r\n" + base[i]);
            }
            return builder.ToString();
        }
    }
}
