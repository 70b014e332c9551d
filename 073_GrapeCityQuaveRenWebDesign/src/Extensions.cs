using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// These are XML matching and creation helpers for configuration entries, plus Visual Studio
	/// project helpers.
	/// </summary>
	internal static class Extensions
	{
		/// <summary>
		/// Determines if node matches a given node with defined attributes.
		/// </summary>
		/// <param name="node">The node to match.</param>
		/// <param name="description">The description of node and attributes, which we will match with node.</param>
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

			// Element names compare without regard to case, but attribute values compare exactly
			// (ordinal, case-sensitive) in AttributesMatch.
			if (!description.Name.Equals(node.Name, StringComparison.InvariantCultureIgnoreCase))
				return false;

			// Attributes on the node that are not in the description are ignored, so the
			// description matches any node that has at least its attributes. An empty attribute
			// set matches every node with the right name.
			return AttributesMatch(node.Attributes, description.Attributes);
		}

		public static IXmlNodeDescription AsXmlDescription(this HttpHandlerDescription handler)
		{
			// This maps the handler to an "add" element. Its Extension is stored as the "path"
			// attribute.
			var attributes = new Dictionary<string, string>
						   {
							{"name", handler.HandlerName},
							{"type", handler.TypeName},
							{"path", handler.Extension}
						   };
			return new XmlNodeDescription("add", attributes);
		}

		public static void ReportError(this Project project, string message)
		{
			// When Visual Studio runs without UI, for example in automation, the message is
			// dropped silently instead of blocking on a dialog.
			if (!project.DTE.SuppressUI)
			{
				// The main window handle is used as the owner so the dialog stays modal to the
				// IDE.
				MessageBox.Show(Control.FromHandle(project.DTE.MainWindow.HWnd), message, "QuaveRen Web Design", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private static bool AttributesMatch(XmlAttributeCollection nodeAttribs, IDictionary<string, string> expectedAttributes)
		{
			foreach (var pair in expectedAttributes)
			{
				var attribute = nodeAttribs[pair.Key];
				if (attribute == null)
					return false;
				if (!pair.Value.Equals(attribute.Value))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Creates the XmlNode from the <c>IXmlNodeDescription</c> description using namespace.
		/// </summary>
		/// <param name="xmlDocument">The xml document which will be owner of the node.</param>
		/// <param name="description">The description, which contains node name and node attributes.</param>
		/// <param name="nameSpace">The namespace.</param>
		/// <returns>xml element with defined name and attributes.</returns>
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
			// The prefix is empty and the namespace is given explicitly, so the new element sits
			// in the same namespace as the document's elements. Otherwise it would be written with
			// an empty xmlns.
			var element = xmlDocument.CreateElement(string.Empty, description.Name, nameSpace);

			foreach (var attribute in description.Attributes)
			{
				element.Attributes.Append(CreateAttributeSimple(xmlDocument, attribute.Key, attribute.Value));
			}
			return element;
		}

		/// <summary>
		/// Creates the attribute simple.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public static XmlAttribute CreateAttributeSimple(this XmlDocument owner, string name, string value)
		{
			var attribute = owner.CreateAttribute(name);
			attribute.Value = value;
			return attribute;
		}

		/// <summary>
		/// Gets property value of the object as string or <c>string.Empty</c>, if there is no property named in <c>name</c>.
		/// </summary>
		public static string GetPropertyValueSafe(this Properties props, string name)
		{
			// Any failure, whether a missing property, a null value or a COM error, gives
			// string.Empty and never throws.
			try
			{
				return props.Item(name).Value.ToString();
			}
			catch
			{
				return string.Empty;
			}
		}

		public static string GetLocalNamespace(this Project project)
		{
			try
			{
				// This returns null when no RootNamespace property exists. It falls back to the
				// project name only when reading the properties throws.
				var prop = project.Properties
					.Cast<Property>()
					.FirstOrDefault(p => p.Name == "RootNamespace");

				return prop?.Value.ToString();
			}
			catch (Exception)
			{
				return project.Name;
			}
		}
	}
}
