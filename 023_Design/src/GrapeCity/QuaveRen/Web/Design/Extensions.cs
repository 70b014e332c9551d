/*
 * Helpers for matching and creating XML configuration elements from an IXmlNodeDescription, and
 * for calling the Visual Studio automation model. Matches and CreateFromDescription are the read
 * and write sides of the same description, and AsXmlDescription turns an HttpHandlerDescription
 * into the description of an 'add' element with name, type and path attributes. ReportError shows
 * a modal error box owned by the IDE window, GetPropertyValueSafe returns an empty string instead
 * of throwing, and LicensesLicxEditor relies on both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal static class Extensions
    {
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

            // Element names compare ignoring case and attribute values exactly; attributes on the
            // node that the description does not list are ignored.
            return description.Name.Equals(node.Name, StringComparison.InvariantCultureIgnoreCase) &&
                AttributesMatch(node.Attributes, description.Attributes);
        }
        public static IXmlNodeDescription AsXmlDescription(this HttpHandlerDescription handler)
        {
            // HttpHandlerDescription's constructor rejects null or empty fields, so all three
            // attribute values here are non-empty.
            Dictionary<string, string> dict = new Dictionary<string, string>
                                                  {
                                                     {"name" ,handler.HandlerName}, 
                                                     {"type" ,handler.TypeName}, 
                                                     {"path" ,handler.Extension}
                                                 };
            return new XmlNodeDescription("add", dict);
        }

        public static void ReportError(this EnvDTE.Project project, string message)
        {
            // When the IDE has its UI suppressed, the message is dropped and nothing is logged.
            if (project.DTE.SuppressUI)
            {
                return;
            }

            var dteHwnd = new IntPtr(project.DTE.MainWindow.HWnd);
            // Control.FromHandle yields null when no Windows Forms control wraps the handle.
            IWin32Window win = Control.FromHandle(dteHwnd);
            MessageBox.Show(win, message, "QuaveRen Web Design", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static bool AttributesMatch(XmlAttributeCollection nodeAttribs,
            IDictionary<string, string> expectedAttributes)
        {
            // An empty attribute set matches any node; otherwise the first attribute that is
            // missing or differs ends the check with false.
            foreach (var expectedAttrib in expectedAttributes)
            {
                XmlAttribute na = nodeAttribs[expectedAttrib.Key];
                if (na == null)
                {
                    return false;
                }
                if (!expectedAttrib.Value.Equals(na.Value))
                {
                    return false;
                }
            }
            return true;
        }

        public static XmlNode CreateFromDescription(this XmlDocument xmlDocument, IXmlNodeDescription description,
                                                    string nameSpace)
        {
            if (xmlDocument == null)
            {
                throw new ArgumentNullException("xmlDocument");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // Uses an empty prefix with the given namespace URI; the element is not inserted, so
            // the caller must append it where it belongs.
            XmlElement newNode = xmlDocument.CreateElement(string.Empty, description.Name, nameSpace);
            foreach (var attr in description.Attributes)
            {
                newNode.Attributes.Append(CreateAttributeSimple(xmlDocument, attr.Key, attr.Value));
            }
            return newNode;
        }

        public static XmlAttribute CreateAttributeSimple(this XmlDocument owner, string name, string value)
        {
            var attrib = owner.CreateAttribute(name);
            attrib.Value = value;
            return attrib;
        }


        public static string GetPropertyValueSafe(this EnvDTE.Properties props, string name)
        {
            try
            {
                // Any failure, such as an unknown property name or a null Value, is swallowed and
                // yields an empty string.
                return props.Item(name).Value.ToString();
            }
            catch
            {
            }
            return string.Empty;
        }

    }
}
