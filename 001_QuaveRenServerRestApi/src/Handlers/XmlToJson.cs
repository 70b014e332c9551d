/*
 * Converts an XElement tree to JSON. Text-only elements become strings, and elements that look
 * like lists become arrays. All others become objects whose properties are the plain attributes
 * followed by the child elements.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaveRen.Server.RestApi.Handlers
{
	internal static class XmlToJson
	{
		/// <summary>
		/// Namespaced attributes, including xmlns: declarations, and a plain xmlns are left out of
		/// the JSON.
		/// </summary>
		private static readonly Func<XAttribute, bool> AttributeIsValid = attr => string.IsNullOrEmpty(attr.Name.NamespaceName)
																					  && attr.Name.LocalName != "xmlns";

		public static JToken ToJson(this XElement element)
		{
			// This is checked before the collection test, so an empty element such as <Items/>
			// becomes "" rather than [].
			if (element.IsTerminal())
				return JToken.FromObject(element.Value);

			if (element.IsCollection())
				return new JArray(element.Elements().Select(e => e.ToJson()));

			var attrs = element.Attributes()
							   .Where(a => AttributeIsValid(a))
							   .Select(a => new JProperty(a.Name.LocalName, a.Value));
			var elements = element.Elements().Select(e => new { e, value = e.ToJson() })
						   .Select(a => new JProperty(a.e.Name.LocalName, a.value));
			return new JObject(attrs.Concat(elements));
		}

		private static bool IsCollection(this XElement element)
		{
			var any = element.Attributes().Any();
			if (any) return false;
			var elements = element.Elements().Take(2).ToArray();
			// Two children with the same name make a list; with fewer than two children, a name
			// ending in "s" decides.
			if(elements.Length == 2)
				return elements[0].Name.LocalName == elements[1].Name.LocalName; //items are singular, node is plural					   
			return element.Name.LocalName.EndsWith("s"); //one element and is in plural
		}

		private static bool IsTerminal(this XElement element)
		{
			if (element.Attributes().Any(AttributeIsValid))
				return false;
			var firstNode = element.FirstNode;
			if (firstNode == null) return true;
			return firstNode.NodeType == XmlNodeType.Text || firstNode.NodeType == XmlNodeType.CDATA;
		}
	}
}
