/*
 * Helpers for editing XML documents from Visual Studio. AsXmlDescription turns an
 * HttpHandlerDescription into an IXmlNodeDescription for an "add" element. Matches tests an
 * existing XmlNode against such a description, and CreateFromDescription builds a new, unattached
 * element from one. The other helpers read EnvDTE project properties while turning failures into
 * fallback values, and show errors in a message box with a fixed caption.
 */
namespace GrapeCity.QuaveRen.Web.Design
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using EnvDTE;

    internal static class Extensions
    {
        /// <summary>
        /// Element names compare case-insensitively, but attribute values compare with case. For
        /// example, an &lt;ADD name="x"&gt; node matches a description named "add" with name="x",
        /// while name="X" does not. Attributes on the node that the description does not list are
        /// ignored.
        /// </summary>
        public static bool Matches(this XmlNode node, IXmlNodeDescription description)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            return description.Name.Equals(node.Name, StringComparison.InvariantCultureIgnoreCase) && AttributesMatch(node.Attributes, description.Attributes);
        }

        /// <summary>
        /// Maps the handler's three fields onto the name, type and path attributes of an add
        /// element. The HttpHandlerDescription constructor guarantees all three are non-empty, so
        /// this non-empty dictionary passes XmlNodeDescription's checks.
        /// </summary>
        public static IXmlNodeDescription AsXmlDescription(this HttpHandlerDescription handler)
        {
            var attributes = new Dictionary<string, string>
            {
                { "name", handler.HandlerName },
                { "type", handler.TypeName },
                { "path", handler.Extension }
            };
            return new XmlNodeDescription("add", attributes);
        }

        /// <summary>
        /// Nothing is shown when SuppressUI is set. Otherwise, the box uses a fixed caption and an
        /// owner looked up from the IDE main window's handle.
        /// </summary>
        public static void ReportError(this Project project, string message)
        {
            if (!project.DTE.SuppressUI)
            {
                IWin32Window owner = Control.FromHandle(new IntPtr(project.DTE.MainWindow.HWnd));
                MessageBox.Show(owner, message, "QuaveRen Web Design", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each expected key must exist on the node with an equal value. An empty expectation would
        /// match anything, but XmlNodeDescription refuses empty dictionaries.
        /// </summary>
        private static bool AttributesMatch(XmlAttributeCollection nodeAttributes, IDictionary<string, string> expectedAttributes)
        {
            foreach (KeyValuePair<string, string> expected in expectedAttributes)
            {
                // The string indexer looks up by qualified name, so an attribute written as
                // "x:name" is not found under "name".
                XmlAttribute attribute = nodeAttributes[expected.Key];
                if (attribute == null)
                {
                    return false;
                }
                // Ordinal, case-sensitive value comparison.
                if (!expected.Value.Equals(attribute.Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The element gets no prefix and the given namespace. It is created but not inserted, so
        /// the caller must append it to the document. Passing the parent's namespace keeps the
        /// element in the same default namespace.
        /// </summary>
        public static XmlNode CreateFromDescription(this XmlDocument xmlDocument, IXmlNodeDescription description, string nameSpace)
        {
            if (xmlDocument == null)
            {
                throw new ArgumentNullException("xmlDocument");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            XmlElement element = xmlDocument.CreateElement(string.Empty, description.Name, nameSpace);
            foreach (KeyValuePair<string, string> attribute in description.Attributes)
            {
                // Attributes are added in the dictionary's enumeration order, with no namespace.
                element.Attributes.Append(CreateAttributeSimple(xmlDocument, attribute.Key, attribute.Value));
            }
            return element;
        }

        public static XmlAttribute CreateAttributeSimple(this XmlDocument owner, string name, string value)
        {
            XmlAttribute attribute = owner.CreateAttribute(name);
            attribute.Value = value;
            return attribute;
        }

        /// <summary>
        /// Any failure, such as a missing property, a null value or a COM error, yields an empty
        /// string. Callers therefore cannot tell a missing property from one that is set to an
        /// empty value.
        /// </summary>
        public static string GetPropertyValueSafe(this Properties props, string name)
        {
            try
            {
                return props.Item(name).Value.ToString();
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Three outcomes: the RootNamespace text, null when no such property exists, or the
        /// project's Name when reading fails. A RootNamespace whose Value is null also ends in the
        /// catch and returns Name.
        /// </summary>
        public static string GetLocalNamespace(this Project project)
        {
            try
            {
                Property rootNamespace = project.Properties.Cast<Property>().FirstOrDefault(prop => prop.Name == "RootNamespace");
                return rootNamespace == null ? null : rootNamespace.Value.ToString();
            }
            catch (Exception)
            {
                return project.Name;
            }
        }
    }
}
