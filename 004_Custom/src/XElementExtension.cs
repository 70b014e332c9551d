/*
 * Small XElement helpers: one reads a required attribute and throws when it is absent, one returns
 * a child element, creating an empty one if needed, and one tests whether an attribute exists.
 */
namespace Custom
{
    using System;
    using System.Xml.Linq;

    internal static class XElementExtension
    {
        public static string GetAttribute(this XElement element, string name)
        {
            var attr = element.Attribute(name);
            if (attr == null) throw new Exception(string.Format("Expected attribute '{0}' was not found.", name));
            return attr.Value;
        }

        public static XElement GetElement(this XElement element, string name)
        {
            var xElement = element.Element(name);
            if (xElement == null)
            {
                // The new element is appended to the tree, so a lookup through this method changes
                // the document.
                xElement = new XElement(name);
                element.Add(xElement);
            }
            return xElement;
        }

        public static bool CheckAttribute(this XElement element, string name)
        {
            return element.Attribute(name) != null;
        }
    }
}
