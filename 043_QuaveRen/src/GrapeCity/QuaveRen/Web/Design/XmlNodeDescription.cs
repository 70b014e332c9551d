/*
 * Holds an element name and the attributes it must carry. Extensions uses this shape both to match
 * existing nodes and to create new elements. The constructor rejects an empty name and a null or
 * empty attribute set, so every description constrains at least one attribute.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class XmlNodeDescription : IXmlNodeDescription
    {
        public XmlNodeDescription(string name, IDictionary<string, string> attributes)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("xml node name can't be null or empty");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            if (attributes.Count < 1)
            {
                throw new ArgumentException("attributes dictionary is empty");
            }
            Name = name;
            // The caller's dictionary is kept by reference, so later changes to it show through
            // Attributes and affect matching.
            Attributes = attributes;
        }

        public string Name { get; private set; }

        public IDictionary<string, string> Attributes { get; private set; }

        /// <summary>
        /// Renders a self-closing tag for display. For example, name "add" with name=x gives
        /// &lt;add name="x" /&gt;. Values are written as they are, without XML escaping.
        /// </summary>
        public override string ToString()
        {
            Func<KeyValuePair<string, string>, string> keyPairToString = kvp => string.Format("{0}=\"{1}\" ", kvp.Key, kvp.Value);
            StringBuilder attributesText = Attributes.Aggregate(new StringBuilder(), (builder, pair) => builder.Append(keyPairToString(pair)));
            return string.Format("<{0} {1}/>", Name, attributesText);
        }
    }
}
