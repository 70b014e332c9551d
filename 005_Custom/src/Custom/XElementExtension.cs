/*
 * Small XElement helpers: one reads a required attribute or throws, one returns a child and adds
 * it if missing, and one tests whether an attribute exists.
 */
using System;
using System.Xml.Linq;

namespace Custom
{
    internal static class XElementExtension
    {
        public static string GetAttribute(this XElement element, string name)
        {
            var attribute = element.Attribute(name);
            if (attribute == null)
                throw new Exception(string.Format("Expected attribute '{0}' was not found.", name));

            return attribute.Value;
        }

        /// <summary>
        /// A missing child is created empty and appended, so the call can change the tree and never
        /// returns null.
        /// </summary>
        public static XElement GetElement(this XElement element, string name)
        {
            var child = element.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                element.Add(child);
            }

            return child;
        }

        public static bool CheckAttribute(this XElement element, string name)
        {
            return element.Attribute(name) != null;
        }
    }
}
