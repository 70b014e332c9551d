/*
 * Parses the rendering extensions section into a RenderingExtensionInfoCollection, with one entry
 * per usable Extension child. Each Extension needs non-empty Name and Type attributes, and its
 * Type must resolve to a loadable type. Its nested Settings elements become PropertyElement
 * objects. Entries that fail are logged and skipped, so one bad entry does not stop the rest from
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Configuration
{
    using System.Diagnostics;

    internal sealed class RenderingExtensionsConfigurationHandler : IConfigurationSectionHandler
    {
        const string ExtensionNodeName = "Extension";
        const string SettingsNodeName = "Settings";
        const string NameAttributeName = "Name";
        const string TypeAttributeName = "Type";

        public object Create(object parent, object configContext, XmlNode section)
        {
            var extensions = new RenderingExtensionInfoCollection();

            // Only direct children named exactly "Extension" are read, compared case-sensitively,
            // and their document order is kept in the collection.
            var query = from n in section.ChildNodes.Cast<XmlNode>() where n.Name == ExtensionNodeName select n;
            foreach (var node in query)
            {
                XmlAttribute nameAttribute = node.Attributes[NameAttributeName];
                XmlAttribute typeAttribute = node.Attributes[TypeAttributeName];
                if (IsValidAttribute(nameAttribute) && IsValidAttribute(typeAttribute))
                {
                    string typeName = typeAttribute.Value;
                    string menuName = nameAttribute.Value;
                    try
                    {
                        if (!string.IsNullOrEmpty(typeName))
                        {
                            // Resolution ignores case and returns null instead of throwing when
                            // the type is not found. The resolved type's assembly and full names
                            // are stored, not the configured string.
                            Type type = Type.GetType(typeName, false, true);
                            if (type != null)
                            {
                                // Any child of a Settings element that has attributes counts as a
                                // setting, whatever its element name; text and comment nodes have
                                // null Attributes and are dropped. For example, <Settings><Item
                                // Name="Dpi" Value="96" Type="System.Int32"/></Settings> yields
                                // one PropertyElement(Dpi, 96, System.Int32). An item that lacks
                                // one of the three attributes, or has one empty, is skipped.
                                var settings = from child in node.ChildNodes.Cast<XmlNode>().Where(y => y.Name == SettingsNodeName)
                                            .SelectMany(y => y.ChildNodes.Cast<XmlNode>().Where(z => z.Attributes != null))
                                               select new
                                               {
                                                   Name = child.Attributes[NameAttributeName],
                                                   Value = child.Attributes["Value"],
                                                   Type = child.Attributes[TypeAttributeName]
                                               } into y
                                               where HasValue(y.Name) && HasValue(y.Value) && HasValue(y.Type)
                                               select
                                                   new PropertyElement(y.Name.Value, y.Value.Value, y.Type.Value);

                                // The query is deferred and only runs here, so an exception thrown
                                // while reading settings is also caught by the handler around it.
                                var settingList = new List<PropertyElement>();
                                foreach (var setting in settings)
                                    settingList.Add(setting);

                                var extensionInfo = new RenderingExtensionInfo(
                                    type.Assembly.FullName, type.FullName, menuName, settingList);

                                extensions.Add(extensionInfo);
                            }
                            else
                            {
                                Trace.TraceError("Could not load type for extension '{0}'.", menuName);
                            }
                        }
                        else
                        {
                            Trace.TraceError("Empty extension name.", menuName);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure for this entry, including a constructor rejection in
                        // RenderingExtensionInfo, is logged with the type name, and the loop moves
                        // on to the next Extension.
                        Trace.TraceError("Could not load {0} extension type ", typeName);
                    }
                }
            }

            return extensions;
        }

        private static bool IsValidAttribute(XmlAttribute attribute)
        {
            return (attribute != null) && !string.IsNullOrEmpty(attribute.Value);
        }

        private static bool HasValue(XmlNode node)
        {
            // For an attribute node, Value is the attribute's text, so this is true only for an
            // attribute that is present and non-empty.
            return node != null && !string.IsNullOrEmpty(node.Value);
        }
    }
}
