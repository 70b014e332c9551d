/*
 * A tree node that holds a name, an optional text value and an untyped list of child nodes; its
 * text representation flattens the whole tree into one string.
 */
using System.Collections;
using System.Text;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class SeriesNode
	{
		private string name;
		private string type;
		private ArrayList nodes;
		
		private SeriesNode()
		{
			nodes = new ArrayList();
		}
		public SeriesNode( string inName, string inType ) : this()
		{
			name = inName;
			type = inType;
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string Text
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		public ArrayList Children
		{
			get
			{
				return nodes;
			}
		}
		/// <summary>
		/// A non-null Text stands in for the whole subtree; otherwise the children's strings are
		/// joined depth-first, so children "a" and "b" give "ab".
		/// </summary>
		public override string ToString()
		{
			if( type != null )
				return type;
			StringBuilder sb = new StringBuilder();
			foreach( SeriesNode nd in nodes )
				sb.Append( nd.ToString() );
			return sb.ToString();
		}
	}
}
