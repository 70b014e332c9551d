using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Extensions methods for internal classes
	/// </summary>
	internal static class Extensions
	{
		/// <summary>
		/// Checks if node matches the pattern described in <paramref name="description"/>
		/// </summary>
		/// <param name="node"></param>
		/// <param name="description"></param>
		/// <returns>true if node tag name and attributes match those defined in description</returns>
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
			// The element name is compared case-insensitively, but attribute values are compared
			// case-sensitively in AttributesMatch.
			return description.Name.Equals(node.Name, StringComparison.InvariantCultureIgnoreCase)
				&& AttributesMatch(node.Attributes, description.Attributes);
		}

		/// <summary>
		/// Converts Handler description to IXmlNodeDescription
		/// </summary>
		/// <param name="handler"></param>
		/// <returns>IXmlNodeDescription with node name equal to "add" and attributes defined by handler properties</returns>
		public static IXmlNodeDescription AsXmlDescription(this HttpHandlerDescription handler)
		{
			// The dictionary initializer throws if two keys repeat; these three are distinct, so
			// each description always carries exactly name, type and path.
			var attributes = new Dictionary<string, string>()
			{
				{ "name", handler.HandlerName },
				{ "type", handler.TypeName },
				{ "path", handler.Extension },
			};
			IXmlNodeDescription description = new XmlNodeDescription("add", attributes);
			return description;
		}

		/// <summary>
		/// Dispays Error message box with specified <paramref name="message"/>
		/// It can be used from Add-in
		/// </summary>
		/// <param name="project">Project to display message box relatively to</param>
		/// <param name="message">Message text</param>
		public static void ReportError(this Project project, string message)
		{
			// With UI suppressed, for example during automation, the error is dropped silently
			// rather than shown.
			if (project.DTE.SuppressUI)
			{
				return;
			}
			IntPtr winPtr = new IntPtr(project.DTE.MainWindow.HWnd);
			// Control.FromHandle returns null when the main window is not a managed control, and
			// the box is then shown without an owner.
			IWin32Window window = Control.FromHandle(winPtr);
			MessageBox.Show(window, message, "QuaveRen Web Design", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Checks if XmlNode contains all the attributes specified in expectedAttributes dictionary.
		/// If each attribute's name is in <paramref name="nodeAttribs"/> and its value is equal to corresponding specified in dictionary, return true.
		/// Return false otherwise.
		/// </summary>
		/// <param name="nodeAttribs"></param>
		/// <param name="expectedAttributes"></param>
		/// <returns>true if each attribute's name is in <paramref name="nodeAttribs"/> and its value is equal to corresponding specified in dictionary</returns>
		private static bool AttributesMatch(XmlAttributeCollection nodeAttribs, IDictionary<string, string> expectedAttributes)
		{
			// An empty expectation matches every node, so a description with no attributes matches
			// on the name alone.
			foreach (KeyValuePair<string, string> attrib in expectedAttributes)
			{
				// The attribute lookup is by exact name; a node with no attributes at all has a
				// null collection and would throw here.
				XmlAttribute check = nodeAttribs[attrib.Key];
				if (check == null)
				{
					return false;
				}
				if (!attrib.Value.Equals(check.Value))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates an XmlNode with specified <paramref name="description"/> for <paramref name="xmlDocument"/>
		/// </summary>
		/// <param name="xmlDocument">XmlDocument to create node for</param>
		/// <param name="description">Node name and attribtues</param>
		/// <param name="nameSpace">nameSpace to create XmlElement in</param>
		/// <returns></returns>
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

			// An empty prefix places the element in the given namespace without a prefix, so it
			// fits a default-namespaced document such as a web.config.
			XmlElement element = xmlDocument.CreateElement(string.Empty, description.Name, nameSpace);

			foreach (KeyValuePair<string, string> attrib in description.Attributes)
			{
				element.Attributes.Append(CreateAttributeSimple(xmlDocument, attrib.Key, attrib.Value));
			}
			return element;
		}

		public static XmlAttribute CreateAttributeSimple(this XmlDocument owner, string name, string value)
		{
			// The attributes are created without a namespace, matching how the name, type and path
			// attributes are looked up by plain name.
			XmlAttribute attrib = owner.CreateAttribute(name);
			attrib.Value = value;
			return attrib;
		}

		/// <summary>
		/// Gets the property and value as string
		/// </summary>
		/// <param name="props"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string GetPropertyValueSafe(this Properties props, string name)
		{
			// Any failure, whether a missing property, a null value or a COM error, is turned into
			// an empty string.
			try
			{
				return props.Item(name).Value.ToString();
			}
			catch
			{
			}
			return string.Empty;
		}
	}
}
