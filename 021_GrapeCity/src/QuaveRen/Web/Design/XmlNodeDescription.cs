/*
 * Holds an element name and its attribute values as an immutable description. WebConfigEditor uses
 * it both to look up existing nodes and to create new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Web.Design
{
	internal class XmlNodeDescription : IXmlNodeDescription
	{
		/// <summary>
		/// Rejects an empty name, and a null or empty attribute dictionary.
		/// </summary>
		public XmlNodeDescription(string name, IDictionary< string, string > attributes)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("xml node name can't be null or empty");
			if (attributes == null) throw new ArgumentNullException("attributes");
			if (attributes.Count < 1) throw new ArgumentException("attributes dictionary is empty");
			Name = name;
			Attributes = attributes;
		}

		public string Name { get; private set; }

		public IDictionary< string, string > Attributes { get; private set; }

		/// <summary>
		/// Renders attributes in dictionary order. For example, add with verb "*" and path "*.rpx"
		/// gives &lt;add verb="*" path="*.rpx" /&gt;.
		/// </summary>
		public override string ToString()
		{
			Func< KeyValuePair< string, string >, string > keyPairToString = kvp => string.Format( "{0}=\"{1}\" ", kvp.Key, kvp.Value );
			Func<StringBuilder, KeyValuePair<string, string>, StringBuilder> aggregator =
				(bld, pair) => bld.Append(keyPairToString(pair)); 
			return string.Format("<{0} {1}/>", Name,
													Attributes.Aggregate(new StringBuilder(), aggregator));
		}
	}
}
