/*
 * Converts an XML element tree into JSON. A leaf with only text, or with no content, becomes a
 * string. Elements with no attributes whose first two children share a name, or whose own name
 * ends in "s", become arrays. Everything else becomes an object holding the non-namespaced
 * attributes and the child elements as properties.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace QuaveRen.Server.RestApi.Handlers
{
	internal static class XmlToJson
	{
		static readonly Func<XAttribute, bool> AttributeIsValid =
			attr =>
				string.IsNullOrEmpty(attr.Name.NamespaceName) &&
				attr.Name.LocalName != "xmlns";

		public static JToken ToJson(this XElement element)
		{
			// The terminal test runs first, so an empty <items/> becomes an empty string, not an
			// empty array.
			if(element.IsTerminal())
			{
				return JToken.FromObject(element.Value);
			}
			if(element.IsCollection())
			{
				return new JArray(element.Elements().Select(e => e.ToJson()));
			}
			var attributeValues =
				from a in element.Attributes()
				where AttributeIsValid(a)
				select new JProperty(a.Name.LocalName, a.Value);

			var childElementValues =
				from e in element.Elements()
				let value = e.ToJson()
				select new JProperty(e.Name.LocalName, value);

			return new JObject(attributeValues.Concat(childElementValues));
		}

		static bool IsCollection(this XElement element)
		{
			// Any attribute, even xmlns, rules out an array here, unlike IsTerminal, which ignores
			// namespace attributes.
			if(element.Attributes().Any())
			{
				return false;
			}
			var array = element.Elements().Take(2).ToArray();
			if(array.Length == 2)
			{
				return array[0].Name.LocalName == array[1].Name.LocalName;
			}
			// With zero or one child, only the plural-looking name decides, e.g.
			// <items><item/></items> gives an array of one element.
			return element.Name.LocalName.EndsWith("s");
		}

		static bool IsTerminal(this XElement element)
		{
			if(element.Attributes().Any(AttributeIsValid))
			{
				return false;
			}
			var first = element.FirstNode;
			if(first == null)
			{
				return true;
			}
			// Only the first node is checked, so an element starting with text is treated as a
			// leaf even if child elements follow.
			return first.NodeType == System.Xml.XmlNodeType.Text || first.NodeType == System.Xml.XmlNodeType.CDATA;
		}
	}
}
