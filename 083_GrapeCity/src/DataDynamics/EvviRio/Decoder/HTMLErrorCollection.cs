/*
 * Collects error message strings. ToString puts "\r\n" before each message, so the joined text
 * starts with a line break and is empty when the collection is empty.
 */
using System.Text;
using System.Collections.Specialized;

namespace DataDynamics.EvviRio.Decoder
{
	internal class HTMLErrorCollection : StringCollection
	{
		internal HTMLErrorCollection()
		{
		}
		internal new void Add(string error)
		{
			base.Add(error);
		}

		public override string ToString()
		{
			StringBuilder strBuilder = new StringBuilder();

			//
			// Make a list of error messages.
			//
			int count = this.Count;
			for( int i=0; i<count; i++ )
			{
				strBuilder.Append( "\r\n"+this[ i ] );
			}
			return strBuilder.ToString();
		}
	}
}
