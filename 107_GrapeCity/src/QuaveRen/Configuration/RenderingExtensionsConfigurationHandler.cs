/*
 * Builds a RenderingExtensionInfoCollection from the direct Extension children of a section. Each
 * Type attribute is resolved to a loaded type, and the Name/Value/Type triples found under the
 * extension's Settings children are attached. An extension is silently skipped if its name or type
 * is missing, its type cannot be resolved, or an exception is thrown inside the try block.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Configuration
{
	internal sealed class RenderingExtensionsConfigurationHandler : IConfigurationSectionHandler
	{
		private const string ExtensionNodeName = "Extension";
		private const string SettingsNodeName = "Settings";
		private const string NameAttributeName = "Name";
		private const string TypeAttributeName = "Type";

		public object Create(object parent, object configContext, XmlNode section)
		{
			var configuration = new RenderingExtensionInfoCollection();
			foreach (XmlNode node in section.ChildNodes)
			{
				if (node.Name != ExtensionNodeName)
				{
					continue;
				}

				XmlAttribute nameAttribute = node.Attributes[NameAttributeName];
				XmlAttribute typeAttribute = node.Attributes[TypeAttributeName];
				if (!IsValidAttribute(nameAttribute) || !IsValidAttribute(typeAttribute))
				{
					continue;
				}

				var type = typeAttribute.Value;
				var name = nameAttribute.Value;

				try
				{
					if (!string.IsNullOrEmpty(type))
					{
						// The lookup ignores case and returns null instead of throwing, so an
						// unknown type simply leaves the extension out.
						var info = Type.GetType(type, throwOnError: false, ignoreCase: true);
						if (info != null)
						{
							// Only Settings children with non-empty Name, Value and Type become
							// PropertyElements. The query is deferred, so it runs only when
							// properties is enumerated.
							var properties = node.ChildNodes
								.Cast<XmlNode>()
								.AsQueryable()
								.Where(y => y.Name == SettingsNodeName)
								.SelectMany(y => y.ChildNodes.Cast<XmlNode>().Where(z => z.Attributes != null))
								.Select(y => new
								{
									Name = y.Attributes[NameAttributeName],
									Value = y.Attributes["Value"],
									Type = y.Attributes[TypeAttributeName]
								})
								.Where(y => HasValue(y.Name) && HasValue(y.Value) && HasValue(y.Type))
								.Select(y => new PropertyElement(y.Name.Value, y.Value.Value, y.Type.Value));
							var value = new RenderingExtensionInfo(info.Assembly.FullName, info.FullName, name, properties);
							configuration.Add(value);
						}
					}
				}
				catch (Exception)
				{
				}
			}
			return configuration;
		}

		private static bool IsValidAttribute(XmlAttribute attribute)
		{
			return attribute != null && !string.IsNullOrEmpty(attribute.Value);
		}

		private static bool HasValue(XmlNode node)
		{
			return node != null && !string.IsNullOrEmpty(node.Value);
		}
	}
}
